using UnityEngine;

// A bridge joining two graphics cards: placed on the upper card's locator, its far end (m_bottom)
// is moved onto the lower card's locator, arching by the locator's arc.
public class MGPUBridge : MonoBehaviour
{
    public Transform m_bottom;
    public Transform m_arch;

    public void SetBottomTransform(Transform _bottom, float _arc, bool _behindGpus)
    {
        if (m_bottom)
        {
            m_bottom.position = _bottom.position;
            m_bottom.rotation = _bottom.rotation;
        }
        if (m_arch)
        {
            // Over the middle of the span, raised along the bridge's up (down when it runs behind the cards).
            m_arch.position = (transform.position + _bottom.position) * 0.5f + transform.up * (_behindGpus ? -_arc : _arc);
        }
    }
}
