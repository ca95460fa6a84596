/*
 * Drives a hidden item in the scene that the player can pick up once. Whether it should appear
 * comes from the collected-object ids in the progression's mothership data, and Show only records
 * that wish. Update then switches the collider and interaction visuals on or off to match, can
 * hold back a reappearance while the player is within m_minPlayerDistance, and marks the item
 * selected when a ray from the centre of the camera view hits its collider. Collecting adds its id
 * to the saved list and hides the item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElraTor
{
    public class ITSupportMothershipCollectible : MonoInteractable
    {
        [Header("Mothership Collectible")]
        [SerializeField] protected Collider m_collider;
        [SerializeField] float m_minPlayerDistance;
        protected Renderer[] m_renderers;

        protected const int m_raycastLayerMask = 1 << 8; // 2^8 => Layer 8 - Small Triggers
        protected const float m_raycastMaxDistance = 2f;

        protected Camera m_mainCamera;

        /// <summary>
        /// The wanted visibility set by Show. Update applies it to the collider, whose enabled flag
        /// is the record of the current state.
        /// </summary>
        bool m_requestedToShow = false;

        [SerializeField] protected string m_objectId = "UNSET_ID";


        protected virtual void OnValidate()
        {
            if (!m_collider)
                m_collider = GetComponentInChildren<Collider>();
        }

        public virtual void Initialise()
        {
            m_renderers = GetComponentsInChildren<Renderer>();
            m_mainCamera = Camera.main;

            Show(ShouldShow());
        }

        public virtual void LoadState()
        {
            Show(ShouldShow());
        }

        /// <summary>
        /// Relies on Initialise having run to set m_mainCamera. Without a camera the ray test is
        /// skipped, so the item is never selected.
        /// </summary>
        protected void Update()
        {
            bool singleRaycastHit = false;

            //-Attempt to show:
            bool shouldSetWantedState = m_requestedToShow;

            bool resultingWant = m_collider.enabled;

            //-However, if our wanted state is to show it but our collision is turned off then we'll try and stop colliding...
            //-Because our collision became disabled we can safely assume that we were outside of the range already, so we don't
            //-need to worry about the "wasPlayerCloseLastFrame" thing.
            if (m_requestedToShow && !resultingWant && m_minPlayerDistance > 0f)
            {
                if (DeliveryBox.DLC2IsPlayerTooClose(m_minPlayerDistance, transform.position, true))
                {
                    shouldSetWantedState = false;
                }
            }

            //-Process results:
            if (resultingWant != shouldSetWantedState)
            {
                m_collider.enabled = shouldSetWantedState;

                m_interactionVisuals.SetActive(shouldSetWantedState);
            }

            if (m_mainCamera && !SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationViewerActive)
            {
                Ray ray = m_mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
                RaycastHit hit;

                // Casts 2 units from the view centre against layer 8 only. The nearest hit on that
                // layer must be this collider, so another small trigger in front of it blocks
                // selection.
                if (UnityEngine.Physics.Raycast(ray, out hit, m_raycastMaxDistance, m_raycastLayerMask))
                {
                    if (hit.collider == m_collider)
                    {
                        singleRaycastHit = true;
                    }
                }
            }

            SetSelected(singleRaycastHit);
        }

        public virtual void OnCollect()
        {
            //-Mark as obtained:
            List<string> collectedObjectsThisWorkshop = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_collectedObjects;
            // The list is shared by all collectibles, so the id is added only once even if the
            // item is collected again. m_objectId must be unique per collectible, or collecting
            // one hides the others on their next ShouldShow.
            if(!collectedObjectsThisWorkshop.Contains(m_objectId))
            {
                collectedObjectsThisWorkshop.Add(m_objectId);
            }

            Show(false);
        }

        #region InteractionOverrides
        //- Interactions:
        public override List<WorldInteraction> GetInteractions()
        {
            List<WorldInteraction> interactions = new List<WorldInteraction>();
            // Builds a new list with one Collect interaction on each call; choosing it runs
            // OnCollect.
            interactions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.COLLECT_MOTHERSHIP_HIDDEN_ITEM,
                WorldInteraction.Control.DEFAULT,
                delegate
                {
                    OnCollect();
                }
            ));

            return interactions;
        }
        #endregion

        public virtual void Show(bool _isVisible)
        {
            m_requestedToShow = _isVisible;
        }

        protected virtual bool ShouldShow()
        {
            List<string> collectedObjectsThisWorkshop = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_collectedObjects;
            if (collectedObjectsThisWorkshop.Contains(m_objectId))
            {
                return false;
            }

            return true;
        }
    }
}
