/*
 * Models a water pipe as a polyline from m_from through the child node transforms in m_nodes to
 * m_to. Connect binds both connectors to the pipe, and Rebuild refits a box collider over the run;
 * every edit (adding, moving or removing nodes, loading) ends in Rebuild. Create spawns a pipe
 * with fittings and, for rigid tubing, a squared starting route, while Save and Load keep nodes in
 * the case's local space. Clashes are found by treating each segment as a tube of radius c_radius
 * and testing it against part collider bounds, other pipes and itself. OnDestroy unbinds the ends
 * and refreshes the case's loops.
 */
using System.Collections.Generic;
using System.Linq;
using cakeslice;
using UnityEngine;

// A routed water pipe between two WaterConnectors: it runs from m_from through its bend nodes
// (child transforms) to m_to. AIO parts carry theirs ready-made as children.
public class WaterPipe : CBlocker, ISelectable
{
    /// <summary>
    /// Centre lines closer than twice this (0.006) count as touching.
    /// </summary>
    public const float c_radius = 0.003f;
    /// <summary>
    /// How near the cursor ray must pass to a node or segment to pick it.
    /// </summary>
    private const float c_pickRadius = 0.01f;
    /// <summary>
    /// How far a rigid pipe runs straight out of each fitting before it turns.
    /// </summary>
    private const float c_stub = 0.01f;

    public WaterConnector m_from;
    public WaterConnector m_to;
    public string m_pipeId;
    /// <summary>
    /// Kept in path order from m_from to m_to; each node is a child of the pipe.
    /// </summary>
    public List<Transform> m_nodes = new List<Transform>();

    /// <summary>
    /// Set by Create and Load; OnDestroy falls back to a parent Case when it is unset.
    /// </summary>
    private Case m_case;

    private void Awake()
    {
        // For a pipe made by Create, this runs inside AddComponent before the ends are set, so
        // Create calls Connect again afterwards.
        Connect();
    }

    // Ties the pipe to the connectors at its ends (pipes that come with a part are set up in its prefab).
    public void Connect()
    {
        foreach (WaterConnector end in new[] { m_from, m_to })
        {
            if (end)
            {
                end.m_pipe = this;
            }
        }
        Rebuild();
    }

    public static WaterPipe Create(Case _case, Transform _parent, WaterConnector _from, WaterConnector _to, PartDesc _pipe, PartDesc _connector)
    {
        WaterPipe pipe = new GameObject("WaterPipe").AddComponent<WaterPipe>();
        pipe.transform.SetParent(_parent, false);
        pipe.gameObject.layer = 20;
        pipe.m_case = _case;
        pipe.m_from = _from;
        pipe.m_to = _to;
        pipe.m_pipeId = _pipe != null ? _pipe.m_id : null;
        // CreateFromSave passes no connector, so loaded pipes get no fittings here.
        GameObject fitting = _connector != null ? PartsDatabase.GetPrefab(_connector) : null;
        if (fitting)
        {
            Instantiate(fitting, _from.transform);
            Instantiate(fitting, _to.transform);
        }
        if (pipe.IsRigid())
        {
            // A rigid pipe starts square: out of each fitting, then one corner between.
            Vector3 a = _from.transform.position + _from.transform.forward * c_stub;
            Vector3 b = _to.transform.position + _to.transform.forward * c_stub;
            Vector3 corner = new Vector3(a.x, b.y, a.z);
            pipe.AddNodeAt(a, 0);
            // The corner is skipped when it would sit within a pipe width of either end. With both
            // ends at one height the corner equals a, so the route runs straight from a to b.
            if (Vector3.Distance(corner, a) > c_radius * 2f && Vector3.Distance(corner, b) > c_radius * 2f)
            {
                pipe.AddNodeAt(corner, 1);
            }
            pipe.AddNodeAt(b, pipe.m_nodes.Count);
        }
        pipe.Connect();
        if (_case.m_loops != null)
        {
            _case.m_loops.Refresh();
        }
        return pipe;
    }

    public static void CreateFromSave(Case _case, WaterPipeSave _save)
    {
        WaterConnector from = Find(_case, _save.m_from);
        WaterConnector to = Find(_case, _save.m_to);
        // A connector takes one pipe, so a save whose end is missing or already used is dropped
        // with a warning.
        if (!from || !to || from.IsConnected() || to.IsConnected())
        {
            Debug.LogWarningFormat("WaterPipe: the ends of a saved {0} are gone or taken in {1}", _save.m_pipeDesc, _case.name);
            return;
        }
        // Load then replaces any square route Create seeded with the saved nodes.
        Create(_case, _case.transform, from, to, PartsDatabase.GetDesc(_save.m_pipeDesc), null).Load(_case, _save);
    }

    private static WaterConnector Find(Case _case, GameObjectRelativePath _path)
    {
        GameObject connectorObject = _path != null ? _path.GetFor(_case.gameObject) : null;
        return connectorObject ? connectorObject.GetComponent<WaterConnector>() : null;
    }

    public WaterPipeSave Save(Case _case)
    {
        // Ends are stored as paths from the case object and nodes as case-local points, so the
        // pipe follows the case wherever it is loaded.
        return new WaterPipeSave
        {
            m_pipeDesc = m_pipeId,
            m_from = new GameObjectRelativePath(m_from.gameObject, _case.gameObject),
            m_to = new GameObjectRelativePath(m_to.gameObject, _case.gameObject),
            m_nodes = m_nodes.Select(x => _case.transform.InverseTransformPoint(x.position)).ToArray()
        };
    }

    public void Load(Case _case, WaterPipeSave _save)
    {
        m_case = _case;
        foreach (Transform node in m_nodes)
        {
            DestroyImmediate(node.gameObject);
        }
        m_nodes.Clear();
        foreach (Vector3 local in _save.m_nodes)
        {
            AddNodeAt(_case.transform.TransformPoint(local), m_nodes.Count);
        }
        Rebuild();
    }

    public PartDesc GetPartDesc()
    {
        return string.IsNullOrEmpty(m_pipeId) ? null : PartsDatabase.GetDesc(m_pipeId);
    }

    public PipeDesc GetPipeDesc()
    {
        GameObject prefab = PartsDatabase.GetPrefab(GetPartDesc());
        return prefab ? prefab.GetComponent<PipeDesc>() : null;
    }

    // Flexible tubing routes itself; everything else is bent by hand.
    public bool IsRigid()
    {
        PartDescPipe desc = GetPartDesc() as PartDescPipe;
        // Rigid unless the id or material contains "FLEXIBLE" in any letter case. A pipe with no
        // PartDescPipe counts as not rigid and gets no seeded nodes.
        return desc != null && !(desc.m_id + desc.m_material).ToUpperInvariant().Contains("FLEXIBLE");
    }

    // The points the pipe runs through, ends included.
    private List<Vector3> GetPath()
    {
        // World positions; both ends must be set.
        List<Vector3> path = new List<Vector3> { m_from.transform.position };
        path.AddRange(m_nodes.Select(x => x.position));
        path.Add(m_to.transform.position);
        return path;
    }

    // The node under the cursor (controlPoint false), or else the point on a segment where a new
    // node would go (controlPoint true).
    public bool PreviewAddNode(Camera _camera, Ray _ray, out Vector3 point, out bool controlPoint)
    {
        return Pick(_ray, out point, out controlPoint, out _);
    }

    public Transform AddNode(Camera _camera, Ray _ray, out bool controlPoint)
    {
        if (!Pick(_ray, out Vector3 point, out controlPoint, out int index))
        {
            return null;
        }
        // A node hit returns that node to drag; a segment hit makes a new node there.
        return controlPoint ? AddNodeAt(point, index) : m_nodes[index];
    }

    // For a node hit, index is the node; for a segment hit, where the new node is inserted.
    private bool Pick(Ray _ray, out Vector3 _point, out bool _controlPoint, out int _index)
    {
        _point = Vector3.zero;
        _controlPoint = false;
        _index = -1;
        // Nodes are checked first, and the first within c_pickRadius wins even if a later node is
        // nearer.
        for (int i = 0; i < m_nodes.Count; i++)
        {
            if (RayDistance(_ray, m_nodes[i].position, out _) < c_pickRadius)
            {
                _point = m_nodes[i].position;
                _index = i;
                return true;
            }
        }
        List<Vector3> path = GetPath();
        float best = c_pickRadius;
        // Then the nearest segment under c_pickRadius is taken. Segment i runs from path[i] to
        // path[i+1], and path[0] is m_from, so inserting at i lands between them: with nodes n0
        // and n1, segment 1 inserts between n0 and n1.
        for (int i = 0; i + 1 < path.Count; i++)
        {
            Vector3 onSegment = ClosestOnSegmentToRay(_ray, path[i], path[i + 1]);
            float d = RayDistance(_ray, onSegment, out _);
            if (d < best)
            {
                best = d;
                _point = onSegment;
                _index = i;
                _controlPoint = true;
            }
        }
        return _index >= 0;
    }

    private static float RayDistance(Ray _ray, Vector3 _p, out float _along)
    {
        // _along is the projection onto the ray's unit direction; clamping it at 0 measures a
        // point behind the ray from its origin.
        _along = Vector3.Dot(_p - _ray.origin, _ray.direction);
        return Vector3.Distance(_p, _ray.origin + _ray.direction * Mathf.Max(_along, 0f));
    }

    private static Vector3 ClosestOnSegmentToRay(Ray _ray, Vector3 _a, Vector3 _b)
    {
        Vector3 u = _b - _a;
        Vector3 v = _ray.direction;
        Vector3 w = _a - _ray.origin;
        float a = Vector3.Dot(u, u), b = Vector3.Dot(u, v), c = Vector3.Dot(v, v), d = Vector3.Dot(u, w), e = Vector3.Dot(v, w);
        float den = a * c - b * b;
        // s places the closest point between the segment's line and the ray's line, clamped to
        // 0..1. When den is near zero (parallel, or a segment of no length), the segment start is
        // used.
        float s = den > 1e-9f ? Mathf.Clamp01((b * e - c * d) / den) : 0f;
        return _a + u * s;
    }

    private Transform AddNodeAt(Vector3 _position, int _index)
    {
        Transform node = new GameObject("Node").transform;
        node.SetParent(transform, false);
        node.position = _position;
        // The index is clamped into 0..Count, so an out-of-range index prepends or appends instead
        // of failing.
        m_nodes.Insert(Mathf.Clamp(_index, 0, m_nodes.Count), node);
        Rebuild();
        return node;
    }

    public void RemoveNode(Transform _node)
    {
        // A node not in the list is left alone, but the collider is refit anyway.
        if (m_nodes.Remove(_node))
        {
            DestroyImmediate(_node.gameObject);
        }
        Rebuild();
    }

    // After a drag: a node left on top of a neighbour is merged into it.
    public void FinishEdit(Transform _node)
    {
        Transform[] prevNext = GetPrevNext(_node);
        // The neighbours include the end connectors, so a node dragged within 0.006 of a fitting
        // or of the next node is removed.
        if (prevNext.Any(x => x && x != _node && Vector3.Distance(x.position, _node.position) < c_radius * 2f))
        {
            RemoveNode(_node);
            return;
        }
        Rebuild();
    }

    // The points before and after a node (a connector at either end).
    public Transform[] GetPrevNext(Transform _node)
    {
        int i = m_nodes.IndexOf(_node);
        if (i < 0)
        {
            return new Transform[0];
        }
        return new[] { i > 0 ? m_nodes[i - 1] : m_from.transform, i + 1 < m_nodes.Count ? m_nodes[i + 1] : m_to.transform };
    }

    // The collider that takes the cursor: a box round the whole run, in the pipe's space.
    private void Rebuild()
    {
        // Until both ends exist there is no path, and the old collider is kept.
        if (!m_from || !m_to)
        {
            return;
        }
        List<Vector3> path = GetPath().Select(x => transform.InverseTransformPoint(x)).ToList();
        Bounds b = new Bounds(path[0], Vector3.zero);
        path.ForEach(x => b.Encapsulate(new Bounds(x, Vector3.zero)));
        BoxCollider box = GetComponent<BoxCollider>();
        if (!box)
        {
            box = gameObject.AddComponent<BoxCollider>();
        }
        box.center = b.center;
        // Axis-aligned in pipe space and padded by the radius on every side, so the tube's surface
        // lies inside it.
        box.size = b.size + Vector3.one * c_radius * 2f;
    }

    public bool Touches(ComponentPC _part)
    {
        // Parts holding either end connector, or holding the pipe itself, never count as touching
        // it.
        if (!_part || IsEnd(_part))
        {
            return false;
        }
        List<Vector3> path = GetPath();
        // Each segment is tested against each collider's world bounds grown by the radius.
        return _part.m_colliders.Any(c => c && Enumerable.Range(0, path.Count - 1).Any(i => SegmentHitsBox(path[i], path[i + 1], c.bounds, c_radius)));
    }

    private bool IsEnd(ComponentPC _part)
    {
        return (m_from && m_from.GetComponentInParent<ComponentPC>() == _part) || (m_to && m_to.GetComponentInParent<ComponentPC>() == _part)
            || GetComponentInParent<ComponentPC>() == _part;
    }

    // Two segments that are not neighbours come closer than a pipe's width.
    public bool TouchesSelf()
    {
        List<Vector3> path = GetPath();
        // Consecutive points closer than 1e-5 are merged first; otherwise, with a zero-length
        // segment between them, segments i and i+2 would share a point and read as touching.
        path = path.Where((x, i) => i == 0 || Vector3.Distance(x, path[i - 1]) > 1e-5f).ToList();
        for (int i = 0; i + 1 < path.Count; i++)
        {
            // j starts at i + 2 because neighbouring segments always meet.
            for (int j = i + 2; j + 1 < path.Count; j++)
            {
                if (SegmentDistance(path[i], path[i + 1], path[j], path[j + 1]) < c_radius * 2f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool Touches(WaterPipe _other)
    {
        if (_other == this || !_other.m_from || !_other.m_to)
        {
            return false;
        }
        List<Vector3> a = GetPath();
        List<Vector3> b = _other.GetPath();
        for (int i = 0; i + 1 < a.Count; i++)
        {
            for (int j = 0; j + 1 < b.Count; j++)
            {
                if (SegmentDistance(a[i], a[i + 1], b[j], b[j + 1]) < c_radius * 2f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // What this pipe runs into: the case walls (the case), the parts and the other pipes.
    public IEnumerable<IBlocker> CurrentBlockers(Case _case, IEnumerable<ComponentPC> _parts, IEnumerable<WaterPipe> _pipes)
    {
        // Every point, ends included, must lie in the case's m_pipePathing; one point outside
        // yields the case. The checks run lazily as the result is enumerated.
        if (GetPath().Any(x => !_case.m_pipePathing.Contains(x)))
        {
            yield return _case;
        }
        foreach (ComponentPC part in _parts)
        {
            if (part && !part.m_isProxy && Touches(part))
            {
                yield return part;
            }
        }
        foreach (WaterPipe pipe in _pipes)
        {
            if (pipe && Touches(pipe))
            {
                yield return pipe;
            }
        }
    }

    private static bool SegmentHitsBox(Vector3 _a, Vector3 _b, Bounds _box, float _radius)
    {
        // A slab test: the box grows by the radius, then the segment's 0..1 range is cut to where
        // it lies inside each axis's slab. An empty range means no hit, and an axis the segment
        // does not move along passes only if the start lies within it.
        _box = new Bounds(_box.center, _box.size + Vector3.one * _radius * 2f);
        Vector3 d = _b - _a;
        float t0 = 0f, t1 = 1f;
        for (int i = 0; i < 3; i++)
        {
            if (Mathf.Abs(d[i]) < 1e-9f)
            {
                if (_a[i] < _box.min[i] || _a[i] > _box.max[i])
                {
                    return false;
                }
                continue;
            }
            float ta = (_box.min[i] - _a[i]) / d[i], tb = (_box.max[i] - _a[i]) / d[i];
            t0 = Mathf.Max(t0, Mathf.Min(ta, tb));
            t1 = Mathf.Min(t1, Mathf.Max(ta, tb));
            if (t0 > t1)
            {
                return false;
            }
        }
        return true;
    }

    private static float SegmentDistance(Vector3 _p1, Vector3 _q1, Vector3 _p2, Vector3 _q2)
    {
        // Finds the closest points between the segments, with s on the first and t on the second,
        // both kept in 0..1. Zero-length segments fall back to point tests, and parallel ones take
        // s = 0 and fit t to it.
        Vector3 d1 = _q1 - _p1, d2 = _q2 - _p2, r = _p1 - _p2;
        float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
        float s, t;
        if (a < 1e-9f && e < 1e-9f)
        {
            return Vector3.Distance(_p1, _p2);
        }
        if (a < 1e-9f)
        {
            s = 0f;
            t = Mathf.Clamp01(f / e);
        }
        else
        {
            float c = Vector3.Dot(d1, r);
            if (e < 1e-9f)
            {
                t = 0f;
                s = Mathf.Clamp01(-c / a);
            }
            else
            {
                float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                s = den > 1e-9f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
                t = (b * s + f) / e;
                // When t falls outside 0..1 it is clamped, and s is recomputed for that end.
                if (t < 0f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else if (t > 1f)
                {
                    t = 1f;
                    s = Mathf.Clamp01((b - c) / a);
                }
            }
        }
        return Vector3.Distance(_p1 + d1 * s, _p2 + d2 * t);
    }

    public override bool IsBlocking(Slot checkingFor)
    {
        return true;
    }

    public void SetOutline(bool _on, int _colour)
    {
        Highlight(gameObject, _on, _colour);
    }

    public void SetHighlighted(bool highlighted)
    {
        Highlight(gameObject, highlighted, CustomOutline.REMOVABLE);
    }

    public void SetSelected(bool selected, bool showBlockingState)
    {
        Highlight(gameObject, selected, CustomOutline.REMOVABLE);
    }

    private void OnDestroy()
    {
        foreach (WaterConnector end in new[] { m_from, m_to })
        {
            // A connector already bound to another pipe is left as it is.
            if (end && end.m_pipe == this)
            {
                end.m_pipe = null;
            }
        }
        Case c = m_case ? m_case : GetComponentInParent<Case>();
        if (c && c.m_loops != null)
        {
            c.m_loops.Refresh();
        }
    }
}
