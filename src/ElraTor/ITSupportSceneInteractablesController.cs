/*
 * Each frame, casts a short ray from the centre of the main camera's view. When it hits an object
 * tagged Scene Interactable, it highlights the ITSupportSceneInteractableComponent on the hit
 * collider and the ITSupportSceneInteractable on the hit transform, and toggles them when the
 * action input reports down. Entering and leaving a hit are edge-triggered through
 * m_rayStateTriggered, so the interaction prompt is shown once on entry. On exit it is hidden once
 * and the highlights are cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportSceneInteractablesController : MonoBehaviour
    {
        /// <summary>
        /// Hits farther than 2 world units are ignored.
        /// </summary>
        private const float m_maxRaycastDistance = 2f;
        /// <summary>
        /// Sets bits 22 and 30, so the ray only hits colliders on those two layers.
        /// </summary>
        private const int m_raycastLayerMask = (1 << 22) | (1 << 30);

        private List<ITSupportSceneInteractable> m_SceneInteractables;
        /// <summary>
        /// Prompt entries for the UI. Set to null on exit and rebuilt on the next tagged hit.
        /// </summary>
        private List<WorldInteraction> m_interactions = new List<WorldInteraction>();

        private ITSupportSceneInteractable m_interactable;
        private ITSupportSceneInteractableComponent m_interactableComponent;

        /// <summary>
        /// m_rayIsHit holds this frame's result, and m_rayStateTriggered records whether the prompt
        /// is showing. Together they make enter and exit act once per change.
        /// </summary>
        private bool m_rayIsHit = false;
        private bool m_rayStateTriggered = false;

        private void OnEnterRaycast()
        {
            if (m_rayIsHit == true && m_rayStateTriggered == false)
            {
                m_rayStateTriggered = true;
                CommonUI.ShowWorldInteractionInfo(m_interactions);
            }
        }

        private void OnExitRaycast()
        {
            if (m_rayIsHit == false && m_rayStateTriggered == true)
            {
                CommonUI.ShowWorldInteractionInfo(null);
                m_rayStateTriggered = false;
                m_interactions = null;

                if (m_interactableComponent != null)
                {
                    m_interactableComponent.SetHighlightState(false);
                }
                if (m_interactable != null)
                {
                    m_interactable.SetHighlightState(false);
                }
            }
        }

        /// <summary>
        /// Always a single entry: the localized FRIDGE action on the default control.
        /// </summary>
        private List<WorldInteraction> GetInteractableInteraction()
        {
            List<WorldInteraction> interactions = new List<WorldInteraction>();

            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.FRIDGE, WorldInteraction.Control.DEFAULT));

            return interactions;
        }

        /// <summary>
        /// Two unhighlight checks run: by name against the hit transform, then by reference against
        /// the newly found component. A previous part is therefore cleared even when two parts
        /// share a name.
        /// </summary>
        private void UpdateInteractableComponentOnHit(ref RaycastHit hit)
        {
            if (m_interactableComponent != null && m_interactableComponent.name != hit.transform.name)
            {
                m_interactableComponent.SetHighlightState(false);
            }

            ITSupportSceneInteractableComponent lastInteractableComp = m_interactableComponent;
            m_interactableComponent = hit.collider.GetComponent<ITSupportSceneInteractableComponent>();
            if (lastInteractableComp && lastInteractableComp != m_interactableComponent)
            {
                lastInteractableComp.SetHighlightState(false);
            }
            if (m_interactableComponent != null)
            {
                m_interactableComponent.SetHighlightState(true);

                if (PCBSInput.m_action.IsDown())
                {
                    m_interactableComponent.UpdateState();
                }
            }
        }

        private void UpdateInteractableOnHit(ref RaycastHit hit)
        {
            if (m_interactable != null && m_interactable.name != hit.transform.name)
            {
                m_interactable.SetHighlightState(false);
            }

            // RaycastHit.transform is the rigidbody's transform when the collider has one, so this
            // lookup can reach a different object than the collider lookup above.
            m_interactable = hit.transform.GetComponent<ITSupportSceneInteractable>();
            if (m_interactable != null)
            {
                m_interactable.SetHighlightState(true);

                if (PCBSInput.m_action.IsDown())
                {
                    m_interactable.UpdateState();
                }
            }
        }

        private void Update()
        {
            // Without a main camera nothing runs, so highlights and the prompt keep their last
            // state.
            if (Camera.main != null)
            {
                // raycast code
                Ray cameraToWorldRay = Camera.main.ViewportPointToRay(new Vector3(.5f, .5f, 0));
                RaycastHit hit;
                if (Physics.Raycast(cameraToWorldRay, out hit, m_maxRaycastDistance, m_raycastLayerMask))
                {
                    if (hit.collider)
                    {
                        if (hit.transform.gameObject.CompareTag("Scene Interactable"))
                        {
                            UpdateInteractableComponentOnHit(ref hit);
                            UpdateInteractableOnHit(ref hit);

                            // When neither lookup finds anything, the list is cleared and the next
                            // check rebuilds it, so a tagged hit always carries the prompt.
                            if (m_interactableComponent == null && m_interactable == null)
                            {
                                m_interactions = null;
                            }

                            if (m_interactions == null || m_interactions.Count <= 0)
                            {
                                m_interactions = GetInteractableInteraction();
                            }

                            m_rayIsHit = true;
                            OnEnterRaycast();
                        }
                        else
                        {
                            // Each miss path clears m_rayIsHit before calling OnExitRaycast, which
                            // acts only if the prompt was showing.
                            m_rayIsHit = false;
                            OnExitRaycast();
                        }
                    }
                    else
                    {
                        m_rayIsHit = false;
                        OnExitRaycast();
                    }
                }
                else
                {
                    m_rayIsHit = false;
                    OnExitRaycast();
                }
            }
        }
    }
}
