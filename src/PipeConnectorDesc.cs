using UnityEngine;

// The model of a pipe connector part.
public class PipeConnectorDesc : MonoBehaviour
{
    public GameObject BuildPreview(Transform _parent)
    {
        GameObject preview = Instantiate(gameObject, _parent);
        preview.transform.localPosition = Vector3.zero;
        return preview;
    }
}
