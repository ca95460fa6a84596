using UnityEngine;

// The dust on a part: a patch facing along its right axis (x), size 1 on y and z in its own space,
// showing the part instance's filth.
public class ComponentDust : MonoBehaviour
{
    public Renderer[] m_renderers = new Renderer[0];

    public PartInstance GetPartInstance()
    {
        PartInstanceContainer holder = GetComponentInParent<PartInstanceContainer>();
        return holder ? holder.GetInstance() : null;
    }

    public void ReducePartInstanceDust(float _amount)
    {
        PartInstance part = GetPartInstance();
        if (part == null)
        {
            return;
        }
        part.SetFilth(part.GetFilth() - _amount);
        foreach (Renderer r in m_renderers)
        {
            r.enabled = part.GetFilth() > 0f;
        }
    }

    // Whether a point on the patch still has dust; the vacuum nozzle reaches a little further.
    public bool IsDusty(Vector3 _point, bool _cleaning)
    {
        PartInstance part = GetPartInstance();
        if (part == null || part.GetFilth() <= 0f)
        {
            return false;
        }
        Vector3 local = transform.InverseTransformPoint(_point);
        float half = _cleaning ? 0.6f : 0.5f;
        return Mathf.Abs(local.y) <= half && Mathf.Abs(local.z) <= half;
    }
}
