/*
 * Shows the delivery-box manifest with the game paused, and lets the player leave only once the
 * customisation button instruction has been shown.
 */
using UnityEngine;
using PCBS;

namespace ElraTor
{
    public class ITSupportMothershipManifestState : State
    {
        public override GameState GetState() { return GameState.DLC2_MothershipManifestState; }

        /// <summary>
        /// Returning true blocks the exit, so the manifest cannot be closed this way until that
        /// onboarding flag is set.
        /// </summary>
        public override bool HandleExit()
        {
            return !ShowExitButton();
        }

        public override bool ShowExitButton()
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownButtonInstruction;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // The game is paused here and unpaused in OnStateExit, so the pause lasts exactly as
            // long as the state.
            InputModule.SetCursorVisible(true);
            ITSupportMothershipCustomisationPickerUI manifest = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.Manifest;
            manifest.ShowManifest(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.DeliveryBoxItems, ShowExitButton());
            GameController.Get().PauseGame();
        }

        public override void OnStateExit()
        {
            base.OnStateExit();

            ITSupportMothershipCustomisationPickerUI manifest = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.Manifest;
            manifest.Hide();
            GameController.Get().UnpauseGame();
        }

        public override void Tick()
        {

        }
    }
}
