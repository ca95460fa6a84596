/*
 * Drives a scene object that toggles open and closed through its Animator and shows an outline
 * when targeted. UpdateState starts an opening or closing transition by setting an animator
 * integer. Update confirms the end of that transition once the base layer settles in the Open or
 * Closed state, so a toggle is accepted only from a settled state.
 */
using UnityEngine;

namespace ElraTor
{
    public class ITSupportSceneInteractable : MonoBehaviour, ISelectable
    {
        public enum InteractableState
        {
            OPEN,
            OPENING,
            CLOSED,
            CLOSING,
        }

        /// <summary>
        /// Starts closed, then cycles through OPENING, OPEN and CLOSING as UpdateState and Update
        /// move it on.
        /// </summary>
        private InteractableState m_interactableState = InteractableState.CLOSED;
        /// <summary>
        /// Default animator parameter, used when no component supplies its own.
        /// </summary>
        private static readonly int Trigger = Animator.StringToHash("Trigger");

        public MeshRenderer m_meshRenderer;
        private cakeslice.CustomOutline m_outline;
        private bool m_selected = false;

        public Animator m_animator;

        /// <summary>
        /// Adds the outline to the renderer's object, hidden and set to the REMOVABLE colour.
        /// Without a renderer, m_outline stays null.
        /// </summary>
        private void Start()
        {
            if(m_meshRenderer != null)
            {
                m_outline = m_meshRenderer.gameObject.AddComponent<cakeslice.CustomOutline>();
                m_outline.enabled = false;
                m_outline.color = cakeslice.CustomOutline.REMOVABLE;

            } else
            {
                Debug.LogError("ITSupportSceneInteractable: Interactable object does not have a MeshRenderer");
            }
        }

        public void SetHighlightState(bool isEnabled)
        {
            m_outline.enabled = isEnabled;
        }

        private void Update()
        {
            AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

            // Both checks read only layer 0 and wait until no transition is running.
            if (m_interactableState == InteractableState.OPENING && !m_animator.IsInTransition(0) && stateInfo.IsName("Open"))
            {
                m_interactableState = InteractableState.OPEN;
            }
            else if (m_interactableState == InteractableState.CLOSING && !m_animator.IsInTransition(0) && stateInfo.IsName("Closed"))
            {
                m_interactableState = InteractableState.CLOSED;
            }
        }

        public void UpdateState()
        {
            UpdateState(Trigger);
        }

        /// <summary>
        /// Ignored while the tablet is in use. Opening sends (int)OPENING, which is 1, and closing
        /// sends 0. Presses while OPENING or CLOSING do nothing.
        /// </summary>
        public void UpdateState(int trigger)
        {
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.TabletController.IsInUse()) return;

            if (m_interactableState == InteractableState.CLOSED)
            {
                m_interactableState = InteractableState.OPENING;
                m_animator.SetInteger(trigger, (int)InteractableState.OPENING);
            }
            else if (m_interactableState == InteractableState.OPEN)
            {
                m_interactableState = InteractableState.CLOSING;
                m_animator.SetInteger(trigger, 0);
            }
        }

        /// <summary>
        /// showBlockingState is not used here; selection only shows or hides the outline.
        /// </summary>
        public void SetSelected(bool selected, bool showBlockingState)
        {
            m_selected = selected;
            m_outline.enabled = selected;
        }

        /// <summary>
        /// Changes only the outline colour. Visibility is set by SetSelected or SetHighlightState.
        /// </summary>
        public void SetHighlighted(bool highlighted)
        {
            m_outline.color = highlighted ? cakeslice.CustomOutline.NOT_REMOVABLE : cakeslice.CustomOutline.OFF;
        }
    }
}
