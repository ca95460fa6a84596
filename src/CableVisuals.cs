using UnityEngine;

// How a cable part looks (PartsDatabase.GetCableVisuals): its sleeve material in its colour.
public class CableVisuals
{
    // What each pin of a plug carries, for the pin-out of a CableDesc.
    public enum MaterialUse
    {
        NotConnected,
        Ground,
        Power12V,
        Power5V,
        Power3V3,
        Signal
    }

    public readonly PartDescCable m_cable;
    public readonly Material m_material;

    public CableVisuals(PartDescCable _cable)
    {
        m_cable = _cable;
        m_material = new Material(Shader.Find("Standard"));
        if (_cable != null)
        {
            m_material.name = _cable.m_id;
            string colour = _cable.m_colour.Trim();
            if (colour.StartsWith("#") || colour.Contains(","))
            {
                m_material.color = HTMLTableReader.GetColorFromString(() => _cable.m_id, colour);
            }
        }
    }

    // A short loop of the cable for its shop icon.
    public GameObject BuildPreview(Transform _parent)
    {
        GameObject preview = new GameObject(m_material.name);
        preview.transform.SetParent(_parent, false);
        Mesh mesh = new Mesh { name = m_material.name };
        Vector3[] loop = new Vector3[17];
        int[] indices = new int[loop.Length];
        for (int i = 0; i < loop.Length; i++)
        {
            float a = i * (float)System.Math.PI * 2f / (loop.Length - 1);
            loop[i] = new Vector3(Mathf.Cos(a), Mathf.Sin(a), i * 0.02f) * 0.05f;
            indices[i] = i;
        }
        mesh.vertices = loop;
        mesh.SetIndices(indices, MeshTopology.LineStrip, 0);
        preview.AddComponent<MeshFilter>().sharedMesh = mesh;
        preview.AddComponent<MeshRenderer>().sharedMaterials = new[] { m_material };
        return preview;
    }
}
