using UnityEngine;

// The guide shown while a pipe node is dragged (CommonUI.PipeDepthHint): it sits on the node in
// the drag plane and marks where the neighbouring points lie on that plane.
public class PipeDepthHint : MonoBehaviour
{
    public Transform m_prevMarker;
    public Transform m_nextMarker;

    private Transform[] m_nodes = new Transform[0];

    // The points either side of the dragged node (WaterPipe.GetPrevNext).
    public void SetNodes(Transform[] _nodes)
    {
        m_nodes = _nodes ?? new Transform[0];
    }

    public void UpdateGuide(Transform _node)
    {
        Transform[] markers = { m_prevMarker, m_nextMarker };
        for (int i = 0; i < markers.Length; i++)
        {
            if (!markers[i])
            {
                continue;
            }
            bool shown = i < m_nodes.Length && m_nodes[i] && m_nodes[i] != _node;
            markers[i].gameObject.SetActive(shown);
            if (shown)
            {
                Vector3 local = transform.InverseTransformPoint(m_nodes[i].position);
                local.z = 0f;
                markers[i].position = transform.TransformPoint(local);
            }
        }
    }
}
