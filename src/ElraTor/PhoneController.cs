using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PCBS;
using TMPro;

namespace ElraTor
{
	/// <summary>
	/// Controls the state of the phone UI, minimised, maximised etc, and controls the animations of the phone.
	/// </summary>
	public class PhoneController : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs key read in SetMode for the IT support pack; any non-zero int means the
		/// minimised phone plays the hidden variant instead of peeking on screen.
		/// </summary>
		public static string PrefHideWhenMinimised = "HideTabletWhenMinimised";

		// Must match the UseTablet Animator Controller.
		public enum PhoneControllerMode
		{
			/// <summary>
			/// UNSET exists only so the first SetMode call in Awake is never swallowed by the
			/// same-mode early return.
			/// </summary>
			UNSET = -1,
			DISABLED = 0,
			MINIMISED,
			MAXIMISED
		};

		public MobilePhone Phone
		{
			get { return m_mobilePhone; }
		}

		[SerializeField]
		private GameObject m_uiRoot;
		[SerializeField]
		private Animator m_openCloseAnimator;
		[SerializeField]
		private Animator m_vibrateAnimator;
		[SerializeField]
		private MobilePhone m_mobilePhone;
		[SerializeField]
		private bool m_isTablet;

		[Header("For Testing")]
		[SerializeField]
		private bool m_standaloneTestScene; // To show the intended use of the controller outeside of the game.
		[SerializeField]
		private float m_arenaTimer = 5.0f;
		[SerializeField]
		private int m_initialLikes = 12;

		[SerializeField]
		private CanvasGroup m_canvasGroup;

		private bool m_everMaximised; // First time phone is maximised.

		private bool m_forcePhoneOpen; // Override to force phone open in critical circumstances.
		private bool m_forcePhoneHidden; // Override to hide phone in critical circumstances.

		private bool m_disabledPhone; // No longer needed for interactions - onboarding uses, for instance.

		private bool m_hideWhenMinimised;

		/// <summary>
		/// Starts UNSET so that Awake's SetMode always passes the same-mode check and fires an
		/// animator trigger.
		/// </summary>
		PhoneControllerMode m_currControllerMode = PhoneControllerMode.UNSET;
		
		/// <summary>
		/// Set initial mode.
		/// </summary>
		private void Awake()
		{
			if(m_standaloneTestScene)
			{
				SetMode(PhoneControllerMode.MAXIMISED);
			}
			else
			{
				SetMode(PhoneControllerMode.MINIMISED);
			}
		}

		/// <summary>
		/// Test scene code.
		/// </summary>
		private void Start()
		{
			if(m_standaloneTestScene && !m_isTablet)
			{
				SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.CurrentEvent = SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetEvent("LEAGUE_1");
				SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.FakeResultsForCurrentEvent();
				// The second call is deliberate; it lets the grand final be replayed in the test
				// scene.
				SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.FakeResultsForCurrentEvent(); // Twice, so that can play grand final again.
				SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.CurrentEvent = SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetEvent("LEAGUE_2");
				SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.FakeResultsForCurrentEvent();
				if(m_arenaTimer >= 0)
					SceneOnlySingleton<EsportsStoryDLC>.Instance.StartPhaseTimer(m_arenaTimer);
			}

			// Make sure it shows if phone is enabled.
			GameController.Get().AddUI(m_uiRoot);
		}

		public void DisablePhone()
		{
			m_disabledPhone = true;
			// Only blocks clicks; Update still sets interactable again each frame while not
			// DISABLED, so the use button is blocked separately through m_disabledPhone.
			m_canvasGroup.interactable = false;
		}

		public bool IsPhoneDisabled()
		{
			return m_disabledPhone;
		}

		public Canvas GetCanvas()
		{
			return m_uiRoot.GetComponentInChildren<Canvas>();
		}

		/// <summary>
		/// Set mode.
		/// </summary>
		public void SetMode(PhoneControllerMode _newControllerMode)
		{
			// Repeat calls are ignored so Update can request the same mode every frame without
			// resetting triggers or replaying animations.
			if(m_currControllerMode == _newControllerMode)
			{
				return;
			}

			if(GameController.IsITSupportDLC())
			{
				// Re-read on every mode change so a changed preference takes effect the next time
				// the phone is minimised.
				m_hideWhenMinimised = (PlayerPrefs.GetInt(PhoneController.PrefHideWhenMinimised, 0) != 0);
			}

			m_currControllerMode = _newControllerMode;

			// Clear everything.
			m_openCloseAnimator.ResetTrigger("Hidden");
			m_openCloseAnimator.ResetTrigger("Minimised");
			m_openCloseAnimator.ResetTrigger("Maximised");
			m_openCloseAnimator.ResetTrigger("MinimisedHidden");
			m_vibrateAnimator.ResetTrigger("Vibrate");
			m_vibrateAnimator.ResetTrigger("StopVibrate");

			// Set new.
			switch(m_currControllerMode)
			{
				case PhoneControllerMode.DISABLED:

					m_openCloseAnimator.SetTrigger("Hidden");
					m_vibrateAnimator.SetTrigger("StopVibrate");
					m_mobilePhone.SetAvailable(false);

					break;

				case PhoneControllerMode.MINIMISED:

					m_openCloseAnimator.SetTrigger(!m_hideWhenMinimised ? "Minimised" : "MinimisedHidden");

					m_mobilePhone.SetAvailable(false);

					break;

				case PhoneControllerMode.MAXIMISED:

					m_openCloseAnimator.SetTrigger("Maximised");

					m_vibrateAnimator.SetTrigger("StopVibrate");

					m_mobilePhone.SetAvailable(true);

					// First maximisation.
					if(!m_everMaximised)
					{
						if(GameController.IsEsportsDLC())
						{
							SceneOnlySingleton<EsportsStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_POPUP_PHONE, false);
						}

						// Set even outside the esports pack, so the phone tutorial can only ever
						// fire on the first maximisation of this controller's lifetime.
						m_everMaximised = true; // No need to repeat this.
					}

					break;

				default:

					Debug.LogWarning("PhoneController:SetMode:No animator state for: " + _newControllerMode);

					break;
			}
		}

		public void MaximisePhone()
		{
			// Acted on in the next Update, and only if the phone button is allowed then; the flag
			// stays set until it is consumed.
			m_forcePhoneOpen = true;
		}

		/// <summary>
		/// Minimizes phone if it's up.
		/// </summary>
		public void MinimisePhone()
		{
			// Once hidden by HidePhone the flag is never cleared here, so later minimise requests
			// are ignored.
			if(m_forcePhoneHidden)
			{
				return;
			}

			if(m_currControllerMode == PhoneControllerMode.DISABLED)
			{
				return;
			}

			SetMode(PhoneControllerMode.MINIMISED);
		}

		public bool IsMaximised()
		{
			return m_currControllerMode == PhoneControllerMode.MAXIMISED;
		}

		public bool IsMinimised()
		{
			return m_currControllerMode == PhoneControllerMode.MINIMISED;
		}

		public void HidePhone()
		{
			m_forcePhoneHidden = true;
		}
		
		/// <summary>
		/// Same test as IsMaximised.
		/// </summary>
		public bool IsInUse()
		{
			return m_currControllerMode == PhoneControllerMode.MAXIMISED;
		}

		/// <summary>
		/// Rules for disabling the phone based on game state.
		/// </summary>
		private bool ShouldHidePhone()
		{
			// The test scene never hides, so it needs no GameController state.
			if(m_standaloneTestScene)
			{
				return false;
			}

			GameController gc = GameController.Get();
			GameState gameState = gc.GetCurrentGameState();

			// Checked before any game state rule, so a forced hide overrides every allowed state
			// below.
			if(m_forcePhoneHidden)
			{
				return true;
			}

			// Without an ArenaManager in the scene the arena state hides the phone rather than
			// failing.
			if(gameState == GameState.DLC_ArenaState)
			{
				if(!SceneOnlySingleton<ArenaManager>.InstanceExists)
				{
					return true;
				}

				return !SceneOnlySingleton<ArenaManager>.Instance.IsPhoneAllowed();
			}

			if(gameState == GameState.DLC_UI_Onboarding)
			{
				if(GameController.IsEsportsDLC())
				{
					if(SceneOnlySingleton<EsportsStoryDLC>.Instance.Onboarding.IsShowing(OnboardingManager.OnboardingMessages.TUTORIAL_POPUP_LOCKDOWN))
					{
						return true;
					}
				}
			}

			// Onboarding over a monitor hides the phone, even though onboarding is allowed by the
			// switch below.
			if(gameState == GameState.DLC_UI_Onboarding)
			{
				if(gc.IsStateInStack(GameState.LookingAtMonitorState))
				{
					return true;
				}
			}

			if(gameState == GameState.DLC2_GoingOffsiteState)
			{
				return true;
			}

			if(GameController.IsITSupportDLC())
			{
				if(!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().TabletUnlocked)
				{
					return true;
				}
			}

			// A stats screen decides for itself and returns early, so later rules never see this
			// UI state.
			if(gameState == GameState.UI)
			{
				PCStatsState statsState = gc.GetCurrentStateForOneSpecificInstanceWhereINeedItDontUseThisGenerically() as PCStatsState;
				if(statsState != null)
				{
					if(statsState.DLC2ShouldHideTablet)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}

			if(gameState == GameState.DLC_UI_Onboarding)
			{
				if(GameController.IsITSupportDLC())
				{
					if(SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationPicker.IsShowing())
					{
						return true;
					}
				}
			}

			// Order matters: every earlier rule has already had its chance to hide; any state not
			// listed here is hidden.
			switch(gameState)
			{
				// These states are allowed, to use the phone.
				case GameState.WalkingState:
				case GameState.DLC_UsingPhoneState:
				case GameState.DLC_UI_Onboarding: // Allow tutorials to show with phone still.
				case GameState.WorkingOnComputerStateBase: // Always available on monitors.
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Use button should not work during onboarding.
		/// </summary>
		private bool ShouldAllowPhoneButton()
		{
			GameController gc = GameController.Get();
			GameState gameState = gc.GetCurrentGameState();

			if(gameState == GameState.DLC_UI_Onboarding)
			{
				return false;
			}

			return true;
		}

		public void TriggerVibrate()
		{
			if(m_currControllerMode == PhoneControllerMode.DISABLED)
			{
				return;
			}
			
			m_vibrateAnimator.SetTrigger("Vibrate");
		}

		/// <summary>
		/// Runs every frame; SetMode's same-mode check keeps this from replaying animations.
		/// </summary>
		void Update() 
		{
			// Hide phone altogether if don't own Popatab.
			if(ShouldHidePhone())
			{
				SetMode(PhoneControllerMode.DISABLED);
			}
			else if(m_currControllerMode == PhoneControllerMode.DISABLED)
			{
				SetMode(PhoneControllerMode.MINIMISED);
			}

			if(m_currControllerMode != PhoneControllerMode.DISABLED)
			{
				GameController gc = GameController.Get();

				// Handle UI elements ourselves, to not block inputs when phone down.

				bool textFieldIsSelected = false;
				// Text fields are only checked when maximised, so typing the use key into a field
				// does not close the phone.
				if(m_currControllerMode == PhoneControllerMode.MAXIMISED)
				{
					EventSystem eventSystem = EventSystem.current;
					if(eventSystem)
					{
						GameObject currentlySelectedObject = eventSystem.currentSelectedGameObject;
						if(currentlySelectedObject)
						{
							if(currentlySelectedObject.GetComponent<TMP_InputField>() || 
							   currentlySelectedObject.GetComponent<InputField>())
							{
								textFieldIsSelected = true;
							}
						}
					}
				}

				m_canvasGroup.interactable = (m_currControllerMode == PhoneControllerMode.MAXIMISED);

				bool useButtonDown = false;
				if(GameController.IsEsportsDLC())
				{
					// A disabled phone ignores the use key but can still be opened by
					// MaximisePhone.
					useButtonDown = PCBSInput.m_dlcUsePhone.IsDown() && !m_disabledPhone;
				}
				else if(GameController.IsITSupportDLC())
				{
					useButtonDown = PCBSInput.m_dlc2UseTablet.IsDown() && !m_disabledPhone;
				}

				if(useButtonDown || m_forcePhoneOpen)
				{
					if(ShouldAllowPhoneButton() && !textFieldIsSelected)
					{
						if(!m_standaloneTestScene)
						{
							if(m_currControllerMode == PhoneControllerMode.MAXIMISED)
							{
								// A forced open never closes an already open phone; it only clears
								// the flag below.
								if(!m_forcePhoneOpen)
								{
									if(GameController.IsITSupportDLC())
									{
										// on BB income screen ifyou lose will have used tab to minimise twice, add additional check here
										SetMode(PhoneControllerMode.MINIMISED);
										// IT support minimises itself before forcing back, since
										// the plain back may not leave the state on some screens.
										gc.ForceGoBackExternal();
									}
									else
									{
										gc.GoBackExternal(); // Reverts UsePhoneState (this does not remove PC "using" icon - that's the state we return to).
									}
								}
							}
							else
							{
								GameState gameState = gc.GetCurrentGameState();
								if(gameState != GameState.DLC_UsingPhoneState)
								{
									// Maximising happens through PhoneState.OnStateEnter, not
									// directly, so the game state stack stays in step with the
									// phone.
									gc.SetCurrentState(new PhoneState(this));
								}
							}
						}
						else
						{
							// Standalone test scene support.
							if(m_currControllerMode == PhoneControllerMode.MAXIMISED)
							{
								SetMode(PhoneControllerMode.MINIMISED);
							}
							else
							{
								SetMode(PhoneControllerMode.MAXIMISED);
							}
						}

						// Cleared only when the button was allowed, so a forced open waits through
						// onboarding and text entry.
						m_forcePhoneOpen = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Game state that is active while the phone is up; entering maximises it and exiting via
	/// HandleExit minimises it.
	/// </summary>
	public class PhoneState : State
	{
		PhoneController m_owner;
		
		public PhoneState(PhoneController _phoneController)
		{
			m_owner = _phoneController;
		}
		
		public override GameState GetState ()
		{
			return GameState.DLC_UsingPhoneState;
		}

		public override bool ShowExitButton()
		{
		  if(m_owner.IsPhoneDisabled())
		  {
		    return false;
		  }

			if (GameController.IsITSupportDLC())
			{
				if (PCBSInput.m_inputMode == PCBSInput.Mode.JOYSTICK)
				{
					// If in a screen without a back button, remove it, but without locking anyone out, as B/x exits anyway.
					if (!m_owner.Phone.IsOnHomeScreen())
						return false;
				}
			}

			return true;
		}
		
		public override bool HandleExit() 
		{
		  // A disabled phone reports the exit as handled, so the state stays and the exit does
		  // nothing.
		  if(m_owner.IsPhoneDisabled())
		  {
		    return true;
		  }

			// PC overrides.
			bool isJoystick = false;
			if (PCBSInput.m_inputMode == PCBSInput.Mode.JOYSTICK)
				isJoystick = true;

			if (isJoystick)
			{
				// exit phone if pressed on home screen
				if (m_owner.Phone.IsOnHomeScreen())
				{
					ShowAnyOnboarding();
					m_owner.SetMode(PhoneController.PhoneControllerMode.MINIMISED);
					// False lets the caller pop this state and return to the previous one.
					return false; // Revert state to previous.
				}

				// Otherwise phone handles it in UpdateLogic.
				m_owner.Phone.OnBackButtonPressed();
				// True keeps the phone state while the phone goes back one screen.
				return true; // Don't revert state.
			}

			ShowAnyOnboarding();

			m_owner.SetMode(PhoneController.PhoneControllerMode.MINIMISED);
			
			return false; // Revert state to previous.
		}
		
		public override void OnStateEnter ()
		{
			base.OnStateEnter ();
			
			m_owner.SetMode(PhoneController.PhoneControllerMode.MAXIMISED);
			InputModule.SetCursorVisible(true);

			InputModule.s_cursorGravity.SetGravityRoot(m_owner.GetCanvas());
		}
		
		public override void OnStateExit ()
		{
			// Cleared before the base exit so the cursor no longer pulls toward a canvas that is
			// going away.
			InputModule.s_cursorGravity.SetGravityRoot(null);
			base.OnStateExit ();
		}
		
		/// <summary>
		/// Shows the sell-PC introduction once; the onboarding flag is set straight after so it
		/// never shows again.
		/// </summary>
		public static void ShowAnyOnboarding()
		{
			if(GameController.IsITSupportDLC())
			{
				ITSupportStoryDLC itSupport = SceneOnlySingleton<ITSupportStoryDLC>.Instance;

				// On exit, check for any prior onboarding events.
				if(itSupport.Progression.GetUnlockData().PCSellingUnlocked &&
				   !itSupport.Progression.GetOnboardingData().SellPCShownIntroduction)
				{
					itSupport.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_SELL_PC_INTRODUCTION, false);
					itSupport.Progression.GetOnboardingData().SellPCShownIntroduction = true;
				}
			}
		}

		public override void Tick()
		{
			// Re-evaluated each tick because the home screen and input mode can change while the
			// phone is open.
			if(GameController.IsITSupportDLC())
			{
				bool shouldShowExit = ShowExitButton();
				if(CommonUI.backButton)
				{
					CommonUI.backButton.gameObject.SetActive(shouldShowExit);
				}
			}
		}
	}
}
