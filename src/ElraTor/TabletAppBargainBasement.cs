/*
 * Tablet app wrapper for the Bargain Basement shop: it shows its home-screen icon only once story
 * progression unlocks the shop or a debug setting forces it, tells the shop when it opens and
 * closes, saves the shop's stock on close and reports the shop's notification count. The icon
 * starts hidden in Awake and is refreshed whenever progression loads or unlock data changes,
 * through handlers subscribed only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class TabletAppBargainBasement : MobilePhoneAppBase
	{
        [SerializeField]
        private TabletShopBargainBasement m_bargainBasementShop;

		[SerializeField]
		private Button m_iconRoot;

		public TabletAppBargainBasement()
		{
		}
        private void Awake()
		{
			ShowIcon(false);
		}

        public void OnEnable()
		{
			ITSupportStoryDLC.TriggerProgressionLoadedEvent += UpdateUnlockedStatus;
			ITSupportStoryDLC.ITSupportProgression.UnlockData.UnlockDataUpdated += UpdateUnlockedStatus;
		}

        public void OnDisable()
		{
			// Unsubscribing here balances the OnEnable subscriptions, so the static events stop
			// calling into a disabled or destroyed app.
			ITSupportStoryDLC.TriggerProgressionLoadedEvent -= UpdateUnlockedStatus;
			ITSupportStoryDLC.ITSupportProgression.UnlockData.UnlockDataUpdated -= UpdateUnlockedStatus;
		}

        public override void OnStartShowing()
		{
			base.OnStartShowing();
			this.m_bargainBasementShop.OnAppOpened();
		}

        public override bool ShouldShowBackButton()
		{
			return base.ShouldShowBackButton();
		}

        public override int GetNumNewNotifications()
		{
			return this.m_bargainBasementShop.GetNumNotificationsToShow();
		}

        public override void OnBackButtonPressed()
		{
			base.OnBackButtonPressed();
			this.m_mobilePhone.OnHomeButtonPressed();
		}

        public override void OnClosed()
		{
			base.OnClosed();
			this.m_bargainBasementShop.OnAppClosed();
			this.m_bargainBasementShop.SaveStock();
		}

		private void UpdateUnlockedStatus()
		{
			ShowIcon(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().BargainBasementUnlocked);
		}

		public void ShowIcon(bool _show)
		{
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked)
			{
                _show = true;
			}
            m_iconRoot.gameObject.SetActive(_show);
        }

        public override void Tick()
		{
			base.Tick();
		}
    }
}
