using UnityEngine;

// The model of a pipe part: a straight length for previews, a connector at each end, optionally
// filled with coolant.
public class PipeDesc : MonoBehaviour
{
    public float m_previewLength = 0.1f;

    public GameObject BuildPreview(PartDescPipe _pipe, PipeConnectorDesc _connector, Transform _parent, Material _coolant)
    {
        GameObject preview = new GameObject(_pipe.m_id);
        preview.transform.SetParent(_parent, false);
        GameObject body = Instantiate(gameObject, preview.transform);
        if (_coolant != null)
        {
            foreach (Renderer renderer in body.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sharedMaterials = new[] { _coolant };
            }
        }
        for (int end = -1; end <= 1; end += 2)
        {
            _connector.BuildPreview(preview.transform).transform.localPosition = new Vector3(0f, 0f, end * m_previewLength / 2f);
        }
        return preview;
    }
}
