namespace ElraTor
{
    public class ITSupportMothershipCustomisationItem : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UnityEngine.Renderer[] m_renderers;
        int[] m_rendererOriginalLayers;

        [UnityEngine.SerializeField] UnityEngine.GameObject m_colliderRoot;

        bool m_currentlySelected;
        bool m_disableCollisionUntilPlayerOutOfRange;

        ITSupportMothershipItemDesc m_itemDesc;

        public ITSupportMothershipItemDesc ItemDesc { get { return m_itemDesc; } }

        public void OnValidate()
        {
            if (m_renderers == null)
            {
                m_renderers = GetComponentsInChildren<UnityEngine.Renderer>();
            }

            FetchRendererLayers(true);
        }

        void FetchRendererLayers(bool _force)
        {
            // Original layers are captured only once: after the first capture a forced call leaves
            // them alone, so later layer changes are never stored as originals.
            if (!_force && m_rendererOriginalLayers != null && m_rendererOriginalLayers.Length == m_renderers.Length)
                return;

            if (m_rendererOriginalLayers == null)
            {
                m_rendererOriginalLayers = new int[m_renderers.Length];

                //-Store the layers for later:
                for (int i = 0; i < m_renderers.Length; i++)
                {
                    m_rendererOriginalLayers[i] = m_renderers[i].gameObject.layer;
                }
            }
        }

        public void Awake()
        {
            FetchRendererLayers(false);

            // Moves every renderer onto layer 28 when the item spawns. Passing -1 to
            // SetRendererLayers restores the stored original layers.
            SetRendererLayers(28);
        }

        public void Initialise(ITSupportMothershipItemDesc _desc)
        {
            m_itemDesc = _desc;
        }

        //-Return the renderers:
        public UnityEngine.Renderer[] GetRenderers()
        {
            return m_renderers;
        }

        //--------------------------------------------------------------------------------
        //-Select or deselect the item:
        public void SetRendererLayers(int _layer)
        {
            for (int i = 0; i < m_renderers.Length; i++)
            {
                int layer = _layer;
                // -1 means restore the original layer for each renderer by index, which relies on
                // m_rendererOriginalLayers matching m_renderers in length.
                if (layer == -1)
                    layer = m_rendererOriginalLayers[i];

                m_renderers[i].gameObject.layer = layer;
            }
        }

        //-Mark the item as being worked on in the controller, so we disable collision with it:
        public void SetAsBeingCurrentlyWorkedOn(bool _selected)
        {
            m_currentlySelected = _selected;

            //-When moving into selection, let's make sure the player has good separation from it before allowing them to operate on it:
            if (m_currentlySelected)
            {
                // Re-enables Update, which turns itself off once the player has moved away.
                enabled = true;
                m_disableCollisionUntilPlayerOutOfRange = true;
            }
        }

        //-Update collision depending on whether the player's close or not:
        public void Update()
        {
            if (m_colliderRoot == null)
            {
                //-So we don't try this every frame:
                enabled = false;
                return;
            }

            if (!m_disableCollisionUntilPlayerOutOfRange) return;

            //-The specification states that we should only show the collider when the player is outside a certain radius.
            //-So, we needn't worry about whether we were jammed into colliders, & we can just disable the collider.

            bool showCollider = true; 

            // While the player is within 2 units the colliders stay off. Once the player leaves,
            // they come back on and Update turns itself off until the next selection.
            if (DeliveryBox.DLC2IsPlayerTooClose(2f, this.transform.position, false))
            {
                showCollider = false;
            }
            else
            {
                //-Because we don't need to care about whether we're jammed into player controller, we don't need to worry about whether we had already
                //-been in range. We can just disable collision and stop checking until we're specifically asked to do it again.
                m_disableCollisionUntilPlayerOutOfRange = false;
                enabled = false;
            }

            m_colliderRoot.SetActive(showCollider);
        }
    }
}
