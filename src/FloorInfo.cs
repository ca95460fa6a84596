using UnityEngine;

// Marks a floor area with the material the footsteps on it sound like.
public class FloorInfo : MonoBehaviour
{
    public FloorMaterial m_material;

    public FloorMaterial Material
    {
        get { return m_material; }
    }
}
