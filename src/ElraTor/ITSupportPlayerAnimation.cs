/*
 * Drives a slide ride. The interaction pushes ITSupportPlayerAnimationState, which calls
 * PlayAnimation, polls IsAnimationComplete and then calls CleanUpAnimation. During the ride, the
 * player's main camera is off and this object's own camera shows the animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportPlayerAnimation : MonoInteractable
    {
        [SerializeField]
        private Animator m_animator = null;

        [SerializeField]
        private Camera m_camera = null;

        [SerializeField]
        private Transform m_playerDestination = null;

        public override List<WorldInteraction> GetInteractions()
        {
            List<WorldInteraction> ret = new List<WorldInteraction>();
            ret.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.USE_SLIDE, WorldInteraction.Control.DEFAULT, () =>
            {
                // SetCurrentState keeps the previous state, and the animation state returns to it
                // when the ride is done.
                GameController.Get().SetCurrentState(new ITSupportPlayerAnimationState(this));
            }));

            return ret;
        }

        public void PlayAnimation()
        {
            m_animator.SetTrigger("Play");

            WorkshopController.Get().PlayerController.MainCamera.gameObject.SetActive(false);
            m_camera.gameObject.SetActive(true);

            // The slide sound starts one second after the animation trigger.
            SoundPlayer.Get().Play2DSoundDelayed(SoundPlayer.Get().m_slideSound, 1.0f);

        }

        public void CleanUpAnimation()
        {
            // The player is moved before the main camera is turned back on, so the view resumes at
            // the destination.
            WorkshopController.Get().TeleportPlayer(m_playerDestination);

            WorkshopController.Get().PlayerController.MainCamera.gameObject.SetActive(true);
            m_camera.gameObject.SetActive(false);

            m_animator.SetTrigger("Reset");
        }

        public bool IsAnimationComplete()
        {
            // Only layer 0 is checked, and a state that is mid-transition never counts as
            // finished, even while blending into Finished.
            if (m_animator.IsInTransition(0) == false)
            {
                if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Finished") == true)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
