/*
 * Lets the player walk around while placing a queue of mothership items one after another.
 * Entering marks customisation as unlocked, hands the queue to the UI and switches the UI into
 * customisation mode. Each Tick drops the head of the queue once the UI reports nothing being
 * placed, then shows the rest. When nothing is left to place or the viewer closes, the state
 * returns to the previous one. The first time the state is destroyed, it queues the customisation
 * onboarding prompt and email.
 */
using UnityEngine;
using PCBS;
using System.Collections.Generic;
using System.Linq;

namespace ElraTor
{
    public class ITSupportMothershipPlaceItemState : WalkingState
    {

        /// <summary>
        /// Holds a copy of the caller's array, so removing finished items here does not change the
        /// original.
        /// </summary>
        private List<ITSupportMothershipItemDesc> PlaceQueue;

        public ITSupportMothershipPlaceItemState(ITSupportMothershipItemDesc[] queue)
        {
            // ToList throws on a null array, so a queue must be supplied.
            PlaceQueue = queue.ToList();
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().CustomisationUnlocked = true;
            StartPlacement();
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.SetCustomisationMode(true);
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_CUSTOMISATION_PLACE_PROMPT);
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.SetCustomisationMode(false);
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ClearPlacementQueue();
        }

        public override void OnStateDestroy()
        {
            base.OnStateDestroy();

            // Runs once only: both onboarding flags are set at the end of this block, so later
            // placements skip it.
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownButtonInstruction == false)
            {
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_CUSTOMISATION_BUTTON_PROMPT);

                // Queue the tutorial email to show and store it's uid for diegetic popup opening
                var email = new ITSupportEmailMessage(
                    "NIGHTSHIFT_EMAIL_CUSTOMISATION",
                    "NIGHTSHIFT_BOB",
                    null,
                    CareerStatus.Get().GetToday());

                if (email != null)
                {
                    // The email's ID is stored so that the tutorial popup can open this exact
                    // message.
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationEmailToAutoShow = email.GetDLC2UniqueID();
                }

                CareerStatus.Get().AddEmailMessage(email);

                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownButtonInstruction = true;
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownFirstSlot = true;
            }
        }

        public override void Tick()
        {
            // The head is dropped only after the UI reports no current item, so the first element
            // of the queue is the item being placed.
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing == null && PlaceQueue.Count > 0)
            {
                PlaceQueue.RemoveAt(0);
                StartPlacement();
            }

            // Checked after the refill above, so the state is left only if showing the shortened
            // queue gave the UI nothing to place, or the viewer was closed; otherwise normal
            // walking updates run.
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing == null || SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationViewerActive == false)
            {
                GameController.instance.GoToPreviousState();
            }
            else
            {
                base.Tick();
            }
        }

        private void StartPlacement()
        {
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ShowPlacementQueue(PlaceQueue);
        }
    }

}
