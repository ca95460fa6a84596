using UnityEngine;

// Where a multi-GPU bridge plugs into a graphics card; m_arc is how high the bridge arches.
public class MGPUBridgeLocator : MonoBehaviour
{
    public float m_arc = 0.01f;
}
