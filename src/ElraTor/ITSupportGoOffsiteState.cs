/*
 * Runs the fade-and-video sequence that takes the player to a job's offsite area, or back to the
 * office when the state is built with no job. Entering the state starts one DoTeleportFlow
 * coroutine on ctrl, plus a CheckForSkip coroutine. Pressing Space sets m_skipRequested, which
 * ends SkippableWait early and shortens every fade started afterwards. Partway through, the player
 * is moved, the current offsite area name is recorded and a WalkingState replaces this state. The
 * flow then finishes the closing fade and clears m_currFlowCoroutine.
 */
using System.Collections;
using UnityEngine;
using PCBS;

namespace ElraTor
{
    public class ITSupportGoOffsiteState : State
    {
        /// <summary>
        /// Non-null while a teleport flow is running; OnStateEnter checks it so that re-entering
        /// this state does not start a second flow.
        /// </summary>
        private Coroutine m_currFlowCoroutine = null;
        /// <summary>
        /// Null means the trip goes back to the office: the player lands at the WorkshopDoor entry
        /// point and the stored offsite area name is cleared.
        /// </summary>
        private ITSupportOffsiteArea m_targetArea;
        /// <summary>
        /// Set by CheckForSkip and read on each call to GetFadeTime, GetBlackHoldTime and
        /// SkippableWait, so a skip only affects fades and waits that start or check after it.
        /// </summary>
        private bool m_skipRequested = false;
        private Coroutine m_skipCoroutine;
        public ITSupportGoOffsiteState(ITSupportJob _job)
        {
            // A null job is the return-to-office case, which is how ITSupportOffsiteDoor builds
            // this state.
            if (_job != null)
            {
                m_targetArea = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.GetAreaForJob(_job);
            }
            else
            {
                m_targetArea = null;
            }
        }

        public override bool ShowExitButton()
        {
            return false;
        }

        public override GameState GetState()
        {
            return GameState.DLC2_GoingOffsiteState;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            InputModule.SetCursorVisible(false);
            if (m_currFlowCoroutine != null)
            {
                Debug.Log("ITSupportGoOffsiteState:OnStateEnter:Already executing a flow, will resume it");
            }
            else
            {
                // Reset before each new flow so that a skip from an earlier trip does not carry
                // over.
                m_skipRequested = false;
                m_currFlowCoroutine = ctrl.StartCoroutine(DoTeleportFlow());
            }
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            InputModule.SetCursorVisible(true);
            // The flow coroutine is not stopped here, so its remaining steps still run after the
            // state change it makes itself.
            StopSkipCoroutine();
        }

        private void StopSkipCoroutine()
        {
            if (m_skipCoroutine != null)
            {
                ctrl.StopCoroutine(m_skipCoroutine);
                m_skipCoroutine = null;
            }
        }

        public override void Tick()
        {

        }

        /// <summary>
        /// Fade length is 1.0s normally, or 0.2s with debug fast fades or once a skip has been
        /// requested.
        /// </summary>
        private float GetFadeTime()
        {
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.UseFastFades || m_skipRequested)
            {
                return 0.2f;
            }
            return 1.0f;
        }

        private float GetBlackHoldTime()
        {
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.UseFastFades || m_skipRequested)
            {
                return 0.1f;
            }
            return 1.0f;
        }

        public IEnumerator SkippableWait(float _timeInSeconds, bool allowSkip = false)
        {
            // Counts down by each frame's deltaTime; for example, 1.0s at 60 fps takes about 60
            // frames. A skip sets the time to -1, so the loop ends at its next check, after one
            // more yield.
            while ((_timeInSeconds) > 0)
            {
                _timeInSeconds -= Time.deltaTime;
                if (m_skipRequested)
                {
                    _timeInSeconds = -1;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator CheckForSkip()
        {
            // Polls once per frame and stops after the first frame in which Space is down, leaving
            // m_skipRequested true for the rest of the flow.
            while (m_skipRequested == false)
            {
                if (Input.GetKey(KeyCode.Space))
                {
                    m_skipRequested = true;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator DoTeleportFlow()
        {
            ITSupportVideoPlayer videoPlayer = SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.VideoPlayer;

            // Stopping any earlier poller first keeps at most one CheckForSkip running for this
            // state object.
            StopSkipCoroutine();
            m_skipCoroutine = ctrl.StartCoroutine(CheckForSkip());

            // Setup for playback
            videoPlayer.SetClipIndex(0);
            videoPlayer.PreparePlayback();

            // Stop ambient audio
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.PlayAmbientAudio(null);

            // Wait for first fade
            yield return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ScreenFade.StartFadeAndWaitForCompletion(ScreenFadeManager.FadeType.FadeToBlack, GetFadeTime());

            // Play flash back
            videoPlayer.Show(true);

            //Play the car sound so the player knows something is happening
            SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_carSound);

            // Fade back in again
            yield return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ScreenFade.StartFadeAndWaitForCompletion(ScreenFadeManager.FadeType.FadeFromBlack, GetFadeTime());

            // Wait a second
            yield return SkippableWait(1.0f, true);

            // Fade back out
            yield return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ScreenFade.StartFadeAndWaitForCompletion(ScreenFadeManager.FadeType.FadeToBlack, GetFadeTime());

            // Place the player in the right place
            Transform destination = null;
            // A null area sends the player to the workshop door's entry point, and the same null
            // area makes SetInOffsiteArea below store an empty name.
            if (m_targetArea != null)
            {
                destination = m_targetArea.Destination;
            }
            else
            {
                WorkshopDoor door = Object.FindObjectOfType<WorkshopDoor>();
                destination = door.m_entryPoint;
            }

            // Set the active area before leaving
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.SetInOffsiteArea(m_targetArea);

            // Move the player to the destination
            WorkshopController.Get().PlayerController.SetPosition(destination);

            // Put them back into walking state
            ctrl.SetCurrentStateAndClearPrevious(new WalkingState());

            // Hide the video
            videoPlayer.Show(false);

            // Start the new ambient audio
            if (m_targetArea != null)
            {
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.PlayAmbientAudio(m_targetArea.AmbientAudio);
            }

            // If returning to the office, open the ticket they were just looking at
            if (m_targetArea == null && SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOffsiteData().m_returningFromOffsiteTikktJobID != -1)
            {
                // This runs only when returning to the office with a stored ticket ID, where -1
                // means none. The ID is opened on the board in its string form, the tablet is
                // shown, and the ID is reset to -1 so that the ticket opens just once.
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.TikkitBoard.app.ForceOpenItem(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOffsiteData().m_returningFromOffsiteTikktJobID.ToString());
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.ShowTablet();

                // Clear the stored ticket
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOffsiteData().m_returningFromOffsiteTikktJobID = -1;
            }

            // Fade back in
            yield return SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ScreenFade.StartFadeAndWaitForCompletion(ScreenFadeManager.FadeType.FadeFromBlack, GetFadeTime());

            // Runs only after the final fade-in has finished.
            ITSupportAchievements.CheckGoingOffsetAchievement();

            // All done now reset flow
            m_currFlowCoroutine = null;
        }
    }
}
