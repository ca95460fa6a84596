/*
 * A game state entered from a slot's choose action. On entry it shows the cursor, opens the
 * customisation picker on that slot and marks the slot's current item as being worked on; on exit
 * it reverses both. The first exit made before onboarding records customisation as complete also
 * triggers the completion tutorial and unlocks the mothership.
 */
using PCBS;

namespace ElraTor
{
	public class ITSupportMothershipCustomisationState : State
	{
		private ITSupportMothershipCustomisationSlot m_slot;

		public ITSupportMothershipCustomisationState(ITSupportMothershipCustomisationSlot _slot)
		{
			m_slot = _slot;
		}

		public override GameState GetState()
		{
			return GameState.DLC2_MothershipCustomisationState;
		}

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			InputModule.SetCursorVisible(true);
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationPicker.Show(m_slot);
			if (m_slot.CurrentItem != null)
			{
				m_slot.CurrentItem.SetAsBeingCurrentlyWorkedOn(true);
			}
		}

		public override void OnStateExit()
		{
			base.OnStateExit();
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationPicker.Hide();
			if (m_slot.CurrentItem != null)
			{
				m_slot.CurrentItem.SetAsBeingCurrentlyWorkedOn(false);
			}
			// This runs once: CustomisationComplete is set at the end, so later exits skip the
			// popup and the unlock.
			if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationComplete)
			{
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_CUSTOMISATION_COMPLETE, false);
				UnlockMothership(false);
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationComplete = true;
			}
		}

		/// <summary>
		/// Guarded by MothershipUnlocked: the first call sets it and adds the unlock email dated
		/// today, and later calls do nothing. The email is auto-shown only when _autoshowEmail is
		/// true.
		/// </summary>
		public static void UnlockMothership(bool _autoshowEmail)
		{
			if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().MothershipUnlocked)
			{
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().MothershipUnlocked = true;
				Email email = new ITSupportEmailMessage("MOTHERSHIP_EMAIL_UNLOCKED", "MOTHERSHIP", null, CareerStatus.Get().GetToday(), null);
				CareerStatus.Get().AddEmailMessage(email);
				if (_autoshowEmail)
				{
					ForceShowCustomisationEmail();
				}
			}
		}

		public static void ForceShowCustomisationEmail()
		{
			// A value of -1 skips the auto-show.
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationEmailToAutoShow != -1)
			{
				ITSupportStoryScheduler.AutoShowEmail(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationEmailToAutoShow);
			}
		}

		public override void OnStateOverlayed()
		{
		}

		public override void Tick()
		{
		}
	}
}
