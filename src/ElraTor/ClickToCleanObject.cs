using UnityEngine;

namespace ElraTor
{
    // A spill on a workstation desk, wiped with the sponge; it fades as its fraction drops to the 0.5 cut-off.
    public class ClickToCleanObject : MonoBehaviour
    {
        [SerializeField] Renderer m_renderer;

        ExtendedWorkStation m_owner;
        Vector3 m_fullScale;

        void Awake()
        {
            m_fullScale = transform.localScale;
            if (m_renderer == null)
            {
                m_renderer = GetComponentInChildren<Renderer>();
            }
        }

        public void SetOwner(ExtendedWorkStation _owner)
        {
            m_owner = _owner;
        }

        public ExtendedWorkStation GetOwner()
        {
            return m_owner;
        }

        public void SetCleanliness(float _fraction)
        {
            // The station clears the mess at 0.5, so 0.5..1 maps onto faint..full.
            float t = Mathf.Clamp01((_fraction - 0.5f) * 2f);
            transform.localScale = m_fullScale * Mathf.Lerp(0.5f, 1f, t);
            if (m_renderer != null)
            {
                Color c = m_renderer.material.color;
                c.a = t;
                m_renderer.material.color = c;
            }
        }
    }
}
