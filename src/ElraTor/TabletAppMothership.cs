/*
 * Phone app wrapper for the mothership shop that forwards open, close and notification queries to
 * the shop and saves the shop's stock whenever the app closes. It also shows or hides its
 * home-screen icon from the DLC unlock data. The icon starts hidden and is refreshed each time
 * progression loads or unlock data changes while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class TabletAppMothership : MobilePhoneAppBase
    {
        [SerializeField] private TabletShopMothership m_mothershipShop;
        [SerializeField] private Button m_iconRoot;

        /// <summary>
        /// Hidden until an unlock event says otherwise.
        /// </summary>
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
            // Unsubscribing mirrors OnEnable, so a disabled app stops reacting to unlock changes.
            ITSupportStoryDLC.TriggerProgressionLoadedEvent -= UpdateUnlockedStatus;
            ITSupportStoryDLC.ITSupportProgression.UnlockData.UnlockDataUpdated -= UpdateUnlockedStatus;
        }

        public override void OnStartShowing()
        {
            base.OnStartShowing();
            m_mothershipShop.OnAppOpened();
        }

        public override bool ShouldShowBackButton()
        {
            return base.ShouldShowBackButton();
        }

        public override int GetNumNewNotifications()
        {
            return m_mothershipShop.GetNumNotificationsToShow();
        }

        public override void OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            m_mobilePhone.OnHomeButtonPressed();
        }

        public override void OnClosed()
        {
            base.OnClosed();
            m_mothershipShop.OnAppClosed();

            // Stock is written back to progression data on every close, so changes made while
            // shopping persist.
            m_mothershipShop.SaveStock();
        }

        void UpdateUnlockedStatus()
        {
            bool unlocked = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().MothershipUnlocked;
            ShowIcon(unlocked);
        }

        public void ShowIcon(bool _show)
        {
            // The debug scene setting forces the icon visible whatever state was requested.
            if(SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked)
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
