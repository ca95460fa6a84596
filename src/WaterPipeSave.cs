using System;
using UnityEngine;

// A routed pipe as saved: its part id, the connectors at both ends (relative to the case) and its
// bend points in case space.
[Serializable]
public class WaterPipeSave
{
    public string m_pipeDesc;
    public GameObjectRelativePath m_from;
    public GameObjectRelativePath m_to;
    public Vector3[] m_nodes = new Vector3[0];
}
