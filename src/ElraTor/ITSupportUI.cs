/*
 * Central IT Support DLC UI component that exposes its serialized child UIs and email sprites to
 * other code and tracks whether the customisation viewer is on. Each frame, Update lets an input
 * toggle the viewer when AllowedToSeeCustomisation passes, forces it off while offsite, and
 * mirrors the flag onto an indicator object. The placement queue slots show the first entries of a
 * given list, with CurrentlyPlacing set to the list's head. Start registers the object with
 * GameController and hides every slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
	public class ITSupportUI : MonoBehaviour
	{
		[SerializeField]
		private ITSupportMothershipCustomisationPickerUI m_customisationPicker;
		[SerializeField]
		private GameObject m_customisationModeIndicator;
		[SerializeField]
		private ITSupportMothershipCustomisationPickerUI m_mothershipManifest;
		[SerializeField]
		private ITSupportUIWorkshopSwitcherManager m_workshopSwitcher;
		[SerializeField]
		private ScreenFadeManager m_screenFade;
		[SerializeField]
		private ITSupportVideoPlayer m_videoPlayer;
		[SerializeField]
		private ITSupportMothershipInventoryItem[] m_placementQueue;

		[Header("Email")]
		[SerializeField]
		private Sprite m_offsiteEmailSprite;
		[SerializeField]
		private Sprite m_sellingPCEmailSprite;
		[SerializeField]
		private Sprite m_mothershipEmailSprite;
		[SerializeField]
		private Sprite m_uncleTimEmailSprite;

		/// <summary>
		/// Raw toggle state; readers should use CustomisationViewerActive, which also requires
		/// AllowedToSeeCustomisation, because this flag can stay true after the visibility rules
		/// stop allowing it.
		/// </summary>
		private bool m_customisationViewerActive;
		[SerializeField]
		private Color m_customisationViewerColour = Color.yellow;

		public ITSupportMothershipCustomisationPickerUI CustomisationPicker
		{
			get { return m_customisationPicker; }
		}

		public Color CustomisationViewerColour
		{
			get { return m_customisationViewerColour; }
		}

		public bool CustomisationViewerActive
		{
			get { return m_customisationViewerActive && AllowedToSeeCustomisation(); }
		}

		public ITSupportMothershipItemDesc CurrentlyPlacing { get; set; }

		public ITSupportMothershipCustomisationPickerUI Manifest
		{
			get { return m_mothershipManifest; }
		}

		public ITSupportUIWorkshopSwitcherManager WorkshopSwitcher
		{
			get { return m_workshopSwitcher; }
		}

		public ScreenFadeManager ScreenFade
		{
			get { return m_screenFade; }
		}

		public ITSupportVideoPlayer VideoPlayer
		{
			get { return m_videoPlayer; }
		}

		public Sprite GetOffsiteEmailSprite()
		{
			return m_offsiteEmailSprite;
		}

		public Sprite GetSellingPCEmailSprite()
		{
			return m_sellingPCEmailSprite;
		}

		public Sprite GetMothershipEmailSprite()
		{
			return m_mothershipEmailSprite;
		}

		public Sprite GetUncleTimEmailSprite()
		{
			return m_uncleTimEmailSprite;
		}

		/// <summary>
		/// Requires the customisation unlock, one of three game states, empty hands (no carried
		/// computer or post-it) and not being offsite.
		/// </summary>
		public bool AllowedToSeeCustomisation()
		{
			if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().CustomisationUnlocked)
				return false;

			PCBS.GameState state = GameController.instance.GetCurrentGameState();
			if (state == PCBS.GameState.WalkingState || state == PCBS.GameState.DLC2_MothershipCustomisationState || state == PCBS.GameState.DLC_UI_Onboarding)
			{
				if (WorkshopController.Get().GetCarriedComputerAndDoNothingElse() == null
					&& WorkshopController.Get().GetCarriedPostIt() == null
					&& !SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.CurrentlyOffsite())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same checks as AllowedToSeeCustomisation, except that the game state is not tested.
		/// </summary>
		public bool AllowedToSeeCustomisationInventory()
		{
			if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().CustomisationUnlocked)
				return false;

			if (WorkshopController.Get().GetCarriedComputerAndDoNothingElse() == null
				&& WorkshopController.Get().GetCarriedPostIt() == null
				&& !SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.CurrentlyOffsite())
			{
				return true;
			}
			return false;
		}

		public void SetCustomisationMode(bool on)
		{
			m_customisationViewerActive = on;
		}

		public void ShowWorkshopSwitcher()
		{
			GameController.Get().SetCurrentState(new UIState(m_workshopSwitcher.gameObject, null));
			m_workshopSwitcher.Show();
		}

		public void ShowPlacementQueue(List<ITSupportMothershipItemDesc> queue)
		{
			// An empty list leaves nothing being placed.
			CurrentlyPlacing = queue.Count > 0 ? queue[0] : null;
			// Slots past the list's end are hidden and entries past the slot count are not shown;
			// e.g. 5 slots and a 2-item list activate only slots 0 and 1.
			for (int i = 0; i < m_placementQueue.Length; i++)
			{
				m_placementQueue[i].gameObject.SetActive(i < queue.Count);
				if (i < queue.Count)
					m_placementQueue[i].Set(queue[i]);
			}
		}

		public void ClearPlacementQueue()
		{
			CurrentlyPlacing = null;
			for (int i = 0; i < m_placementQueue.Length; i++)
				m_placementQueue[i].gameObject.SetActive(false);
		}

		private void Start()
		{
			GameController.Get().AddUI(gameObject);
			ShowPlacementQueue(new List<ITSupportMothershipItemDesc>());
		}

		public void Update()
		{
			// Toggling is ignored while already in the mothership customisation state, and each
			// toggle triggers the first-slot customisation tutorial message.
			if (AllowedToSeeCustomisation()
				&& GameController.Get().GetCurrentGameState() != PCBS.GameState.DLC2_MothershipCustomisationState
				&& PCBSInput.m_dlc2ToggleCustomisation.IsDown())
			{
				m_customisationViewerActive = !m_customisationViewerActive;
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_CUSTOMISATION_FIRST_SLOT, false);
			}

			// Being offsite overrides the toggle every frame, before the indicator is updated.
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.CurrentlyOffsite())
				m_customisationViewerActive = false;

			m_customisationModeIndicator.SetActive(m_customisationViewerActive);
		}
	}
}
