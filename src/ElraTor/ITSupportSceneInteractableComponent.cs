/*
 * Marks a collider as a clickable part of a parent ITSupportSceneInteractable and forwards presses
 * to it with this part's own animator parameter. The parent keeps the single open and closed
 * state, so every part under one parent toggles the same state while driving different parameters.
 * The outline is handled as in the parent but created in Awake.
 */
using UnityEngine;

namespace ElraTor
{
    [RequireComponent(typeof(Collider))]
    public class ITSupportSceneInteractableComponent : MonoBehaviour, ISelectable
    {
        /// <summary>
        /// Filled by OnValidate from this object's Collider, which RequireComponent guarantees.
        /// </summary>
        public Collider interactionCollider { get { return m_interactionCollider; } }

        [SerializeField]
        private Collider m_interactionCollider;
        [SerializeField]
        private MeshRenderer m_meshRenderer;
        [SerializeField]
        private ITSupportSceneInteractable m_interactableParent;

        private cakeslice.CustomOutline m_outline;
        private bool m_selected = false;

        private int m_triggerHash;
        /// <summary>
        /// Animator parameter name, hashed into m_triggerHash and sent to the parent on each press.
        /// </summary>
        [SerializeField]
        private string m_trigger = "UnsetTriggerString";

        /// <summary>
        /// Editor-time setup: enforces the "Scene Interactable" tag that the controller checks for
        /// and the Interactive layer. It also fills an unset renderer from this object and an unset
        /// parent from this object or its ancestors.
        /// </summary>
        private void OnValidate()
        {
            m_interactionCollider = GetComponent<Collider>();
            if(gameObject.tag != "Scene Interactable")
            {
                gameObject.tag = "Scene Interactable";
                Debug.LogWarningFormat("Tag of {0} was set to \"Scene Interactable\"", name);
            }

            if(gameObject.layer != LayerMask.NameToLayer("Interactive"))
            {
                gameObject.layer = LayerMask.NameToLayer("Interactive");
                Debug.LogWarningFormat("Layer of {0} was set to \"Interactive\"!", name);
            }

            if(m_meshRenderer == null)
            {
                m_meshRenderer = GetComponent<MeshRenderer>();
            }

            if(m_interactableParent == null)
            {
                m_interactableParent = GetComponentInParent<ITSupportSceneInteractable>();
            }

            // The hash is computed here for the editor and again in Awake, since OnValidate does
            // not run in builds.
            m_triggerHash = Animator.StringToHash(m_trigger);
        }

        /// <summary>
        /// Adds the outline once, hidden and set to the REMOVABLE colour. A missing renderer is
        /// logged and leaves m_outline null.
        /// </summary>
        private void Awake()
        {
            m_triggerHash = Animator.StringToHash(m_trigger);
            if (m_meshRenderer != null)
            {                
                m_outline = m_meshRenderer.gameObject.AddComponent<cakeslice.CustomOutline>();
                m_outline.enabled = false;
                m_outline.color = cakeslice.CustomOutline.REMOVABLE;

            } else
            {
                Debug.LogError("ITSupportSceneInteractableComponent: Interactable component does not have a MeshRenderer!");
            }
        }

        public void SetHighlighted(bool highlighted)
        {
            m_outline.color = highlighted ? cakeslice.CustomOutline.NOT_REMOVABLE : cakeslice.CustomOutline.OFF;
        }

        /// <summary>
        /// showBlockingState is not used; selection only shows or hides the outline.
        /// </summary>
        public void SetSelected(bool selected, bool showBlockingState)
        {
            m_selected = selected;
            m_outline.enabled = selected;
        }

        public void SetHighlightState(bool isEnabled)
        {
            m_outline.enabled = isEnabled;
        }

        /// <summary>
        /// Needs m_interactableParent to be set. The parent applies its own tablet check and state
        /// checks before acting.
        /// </summary>
        public void UpdateState()
        {
            m_interactableParent.UpdateState(m_triggerHash);
        }
    }
}
