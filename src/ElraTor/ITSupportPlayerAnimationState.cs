/*
 * Plays the slide ride as a blocking state. It fades out, fades back in while the animation runs,
 * and waits for the animation to reach its finished state. It then fades out again, moves the
 * player and restores the camera while the screen is black, fades in and returns to the previous
 * state. The player cannot exit during the ride, and the cursor stays hidden until the state
 * exits.
 */
using System.Collections;
using UnityEngine;
using PCBS;

namespace ElraTor
{
    public class ITSupportPlayerAnimationState : State
    {
        private Coroutine m_currFlowCoroutine = null;
        private ITSupportPlayerAnimation m_playerAnimation;

        public ITSupportPlayerAnimationState(ITSupportPlayerAnimation _playerAnimation)
        {
            m_playerAnimation = _playerAnimation;
        }

        public override GameState GetState()
        {
            return GameState.DLC2_PlayerAnimation;
        }

        public override bool ShowExitButton()
        {
            return false;
        }

        public override bool HandleExit()
        {
            // No exit button so always block player from exiting
            return true;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            InputModule.SetCursorVisible(false);
            // A flow that is already running is left alone on re-entry rather than started twice.
            if (m_currFlowCoroutine != null)
            {
                Debug.Log("ITSupportPlayerAnimationState:OnStateEnter:Already executing a flow, will resume it");
            }
            else
            {
                m_currFlowCoroutine = ctrl.StartCoroutine(DoAnimationFlow());
            }
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            InputModule.SetCursorVisible(true);
            // Clearing the handle does not stop the coroutine; the flow keeps going and also
            // clears the handle itself before leaving.
            m_currFlowCoroutine = null;
        }

        public override void Tick()
        {

        }

        private IEnumerator DoAnimationFlow()
        {
            ScreenFade.Instance.FadeOut(0.2f);
            while (ScreenFade.Instance.IsFading)
            {
                yield return null;
            }
            // The fade-in is not waited for, so the animation starts while the screen is still
            // brightening.
            ScreenFade.Instance.FadeIn(0.2f);

            m_playerAnimation.PlayAnimation();
            while (m_playerAnimation.IsAnimationComplete() == false)
            {
                // Polled once per frame until the animator reports the Finished state.
                yield return new WaitForEndOfFrame();
            }

            // fade out
            ScreenFade.Instance.FadeOut(0.2f);
            while (ScreenFade.Instance.IsFading)
            {
				yield return null;
			}

            // Done while the screen is fully faded out, so the camera switch and the teleport are
            // hidden.
            m_playerAnimation.CleanUpAnimation();

            // fade in
            ScreenFade.Instance.FadeIn(0.2f);

            // The achievement check runs only when the story DLC singleton exists in the scene.
            if (SceneOnlySingleton<ITSupportStoryDLC>.InstanceExists)
            {
                ITSupportAchievements.CheckSlideAchievements();
            }

            m_currFlowCoroutine = null;
            GameController.Get().GoToPreviousState();
        }
    }
}
