using UnityEngine;

// A part's lights: the renderers that take the LED colour (kept apart when meshes are merged).
public class LED : MonoBehaviour
{
    public Renderer[] m_renderers = new Renderer[0];
}
