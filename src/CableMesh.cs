/*
 * Draws a plugged-in cable as a line-strip mesh through its anchor transforms. Init stores the
 * points and the end rigidities, adds the mesh filter and renderer, and adds a box collider only
 * for pickable, interactive cables; then it builds once. After that, LateUpdate rebuilds only when
 * a point's world position differs from the copy Build last recorded. Build samples one cubic
 * Bezier for each pair of neighbouring points, turns the samples into local-space vertices joined
 * in order, and fits the collider around them. Init must run before Build does anything, because
 * Build returns while no mesh exists.
 */
using System.Collections.Generic;
using UnityEngine;

// The shape of a plugged-in cable: a curve through its points (plug, routing points, plug) that
// leaves each plug straight for a length set by the rigidity, kept as a line mesh with a box
// collider round it so the cable can be picked.
public class CableMesh : MonoBehaviour
{
    /// <summary>
    /// Each span contributes this many samples, starting at its own point; the span's end point is
    /// the next span's first sample.
    /// </summary>
    private const int c_samplesPerSpan = 8;

    private Transform[] m_points = new Transform[0];
    private Vector3[] m_lastPositions = new Vector3[0];
    private float m_startRigidity;
    private float m_endRigidity;
    /// <summary>
    /// Half the cable's thickness, used only to pad the collider; Init sets it to at least 0.001.
    /// </summary>
    private float m_radius = 0.001f;
    private Mesh m_mesh;

    public void Init(CableDesc _desc, CableVisuals _visuals, Transform[] _points, bool _hasEndConnector, float _startRigidity, float _endRigidity, bool _pickable)
    {
        m_points = _points;
        m_startRigidity = _hasEndConnector ? _startRigidity : 0f;
        m_endRigidity = _endRigidity;
        m_radius = Mathf.Max(Mathf.Max(_desc.m_sleeveRadius, _desc.m_looseRadius), 0.001f);
        m_mesh = new Mesh { name = name };
        gameObject.AddComponent<MeshFilter>().sharedMesh = m_mesh;
        MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
        if (_visuals != null)
        {
            renderer.sharedMaterials = new[] { _visuals.m_material };
        }
        if (_pickable && !_desc.m_nonInteractive)
        {
            gameObject.AddComponent<BoxCollider>();
        }
        else if (_desc.m_nonInteractive)
        {
            // Layer 2 is Unity's built-in Ignore Raycast layer, so a non-interactive cable cannot
            // be picked even without a collider.
            gameObject.layer = 2;
        }
        Build();
    }

    private void LateUpdate()
    {
        for (int i = 0; i < m_points.Length; i++)
        {
            // A point that has been destroyed is skipped rather than forcing a rebuild every
            // frame.
            if (m_points[i] && m_points[i].position != m_lastPositions[i])
            {
                Build();
                return;
            }
        }
    }

    public void Build()
    {
        if (!m_mesh)
        {
            return;
        }
        // The positions are recorded anew on each build, so LateUpdate compares against the shape
        // that is actually drawn.
        m_lastPositions = new Vector3[m_points.Length];
        List<Vector3> curve = new List<Vector3>();
        for (int i = 0; i + 1 < m_points.Length; i++)
        {
            // A span with a missing end is left out, and the line strip then joins the samples on
            // either side of it straight.
            if (!m_points[i] || !m_points[i + 1])
            {
                continue;
            }
            Vector3 a = m_points[i].position, b = m_points[i + 1].position;
            float span = Vector3.Distance(a, b);
            // Out of the start plug and into the end plug along their backs; between routing
            // points the curve just follows the run.
            Vector3 ta = i == 0 ? -m_points[i].forward * span * m_startRigidity : (b - m_points[i - 1].position) * 0.25f;
            Vector3 tb = i + 2 == m_points.Length ? m_points[i + 1].forward * span * m_endRigidity : (m_points[i + 2].position - a) * 0.25f;
            // For example, a 0.1 span with rigidity 0.5 puts the first control point 0.05 behind
            // the start plug.
            for (int s = 0; s < c_samplesPerSpan; s++)
            {
                float t = s / (float)c_samplesPerSpan;
                // The two control points are the ends pushed out along their tangents, so the
                // curve leaves a along ta and arrives at b from the direction of b + tb.
                curve.Add(Bezier(a, a + ta, b + tb, b, t));
            }
        }
        for (int i = 0; i < m_points.Length; i++)
        {
            m_lastPositions[i] = m_points[i] ? m_points[i].position : Vector3.zero;
        }
        // The samples stop short of t = 1, so the final point is added by hand to close the curve.
        if (m_points.Length > 0 && m_points[m_points.Length - 1])
        {
            curve.Add(m_points[m_points.Length - 1].position);
        }
        List<Vector3> local = curve.ConvertAll(x => transform.InverseTransformPoint(x));
        int[] indices = new int[local.Count];
        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }
        // Clearing first drops the old indices, so that fewer new vertices than before cannot be
        // left with indices that point past their end.
        m_mesh.Clear();
        m_mesh.SetVertices(local);
        m_mesh.SetIndices(indices, MeshTopology.LineStrip, 0);
        BoxCollider box = GetComponent<BoxCollider>();
        if (box && local.Count > 0)
        {
            Bounds b = new Bounds(local[0], Vector3.zero);
            local.ForEach(x => b.Encapsulate(new Bounds(x, Vector3.zero)));
            box.center = b.center;
            // The padding is the full diameter on each axis. A radius of 0.004 makes the box 0.008
            // larger than the curve's bounds.
            box.size = b.size + Vector3.one * m_radius * 2f;
        }
    }

    /// <summary>
    /// These are the cubic Bernstein weights; at t = 0.5 they are 0.125, 0.375, 0.375 and 0.125.
    /// </summary>
    private static Vector3 Bezier(Vector3 _a, Vector3 _b, Vector3 _c, Vector3 _d, float _t)
    {
        float u = 1f - _t;
        return _a * (u * u * u) + _b * (3f * u * u * _t) + _c * (3f * u * _t * _t) + _d * (_t * _t * _t);
    }
}
