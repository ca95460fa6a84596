using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Where pipes may run in a case (Case.m_pipePathing): inside the case's box, around its parts.
public class PipePathing
{
    private readonly Case m_case;
    private List<KeyValuePair<ComponentPC, Bounds>> m_obstacles = new List<KeyValuePair<ComponentPC, Bounds>>();

    public PipePathing(Case _case)
    {
        m_case = _case;
    }

    // The inside of the case in its own space: its BoxCollider, or a 0.2 cube around its origin.
    private Bounds GetLocalBox()
    {
        BoxCollider box = m_case.GetComponent<BoxCollider>();
        return box ? new Bounds(box.center, box.size) : new Bounds(Vector3.zero, Vector3.one * 0.2f);
    }

    public Vector3 GetCentre()
    {
        return m_case.transform.TransformPoint(GetLocalBox().center);
    }

    public bool Contains(Vector3 _world)
    {
        return Inside(GetLocalBox(), m_case.transform.InverseTransformPoint(_world));
    }

    private static bool Inside(Bounds _box, Vector3 _p)
    {
        Vector3 min = _box.min, max = _box.max;
        return _p.x >= min.x && _p.y >= min.y && _p.z >= min.z && _p.x <= max.x && _p.y <= max.y && _p.z <= max.z;
    }

    // A dragged pipe node is kept inside the case, its pipe's width away from the walls, and is
    // pushed out of the parts' boxes through their nearest face.
    public Vector3 Constrain(PipeDesc _pipe, Vector3 _world)
    {
        foreach (KeyValuePair<ComponentPC, Bounds> obstacle in m_obstacles)
        {
            Bounds b = new Bounds(obstacle.Value.center, obstacle.Value.size + Vector3.one * WaterPipe.c_radius * 4f);
            if (Inside(b, _world))
            {
                int axis = 0;
                float best = float.MaxValue;
                for (int i = 0; i < 6; i++)
                {
                    float face = i % 2 == 0 ? b.min[i / 2] : b.max[i / 2];
                    if (Mathf.Abs(face - _world[i / 2]) < best)
                    {
                        best = Mathf.Abs(face - _world[i / 2]);
                        axis = i;
                    }
                }
                float[] p = { _world.x, _world.y, _world.z };
                p[axis / 2] = axis % 2 == 0 ? b.min[axis / 2] : b.max[axis / 2];
                _world = new Vector3(p[0], p[1], p[2]);
            }
        }
        Bounds box = GetLocalBox();
        Vector3 local = m_case.transform.InverseTransformPoint(_world);
        Vector3 scale = m_case.transform.lossyScale;
        float[] l = new float[3];
        for (int i = 0; i < 3; i++)
        {
            float margin = Mathf.Min(WaterPipe.c_radius / Mathf.Max(Mathf.Abs(scale[i]), 1e-4f), box.extents[i]);
            l[i] = Mathf.Clamp(local[i], box.min[i] + margin, box.max[i] - margin);
        }
        return m_case.transform.TransformPoint(new Vector3(l[0], l[1], l[2]));
    }

    // Takes stock of the installed parts' boxes before a pipe is routed.
    public void UpdateBlocking(Case _case)
    {
        m_obstacles = _case.GetComponentsInChildren<ComponentPC>().Where(x => !x.m_isPlaceholder && !x.m_isProxy)
            .SelectMany(x => x.m_colliders.Where(c => c).Select(c => new KeyValuePair<ComponentPC, Bounds>(x, c.bounds))).ToList();
    }
}
