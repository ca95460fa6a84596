// Stand-in for Unity's Renderer, MeshRenderer, MeshFilter and Mesh: meshes keep their data, renderers their materials; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Renderer : Component
    {
        private Material[] m_materials = new Material[0];
        [NonSerialized] private bool m_instanced;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = (Material[])(value ?? new Material[0]).Clone(); m_instanced = false; }
        }

        // As Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    Material shared = m_materials.Length > 0 ? m_materials[0] : null;
                    Material copy = shared != null ? new Material(shared) : new Material();
                    copy.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                    if (m_materials.Length == 0)
                    {
                        m_materials = new Material[1];
                    }
                    m_materials[0] = copy;
                    m_instanced = true;
                }
                return m_materials[0];
            }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? WorldBounds(transform, filter.sharedMesh.LocalBounds()) : new Bounds(transform.position, Vector3.zero);
            }
        }

        // The world box around a local box's eight corners.
        internal static Bounds WorldBounds(Transform _t, Bounds _local)
        {
            Vector3 min = Vector3.zero, max = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                Vector3 e = _local.extents;
                Vector3 p = _t.TransformPoint(_local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                min = i == 0 ? p : new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = i == 0 ? p : new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Unity's mesh getter gives the filter its own copy of the shared mesh on first read; here
        /// it returns the shared mesh itself, so edits through it reach every filter that shares
        /// that mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private Color32[] m_colors = new Color32[0];
        private List<int[]> m_indices = new List<int[]> { new int[0] };
        private List<MeshTopology> m_topologies = new List<MeshTopology> { MeshTopology.Triangles };

        public IndexFormat indexFormat { get; set; }
        public bool isReadable { get; private set; } = true;
        public int vertexCount { get { return m_vertices.Length; } }

        // Once the CPU copy is given up the arrays read back empty, as in Unity.
        private T[] Read<T>(T[] _data) { return isReadable ? (T[])_data.Clone() : new T[0]; }

        public Vector3[] vertices { get { return Read(m_vertices); } set { m_vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return Read(m_normals); } set { m_normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return Read(m_uv); } set { m_uv = (Vector2[])value.Clone(); } }
        public Color32[] colors32 { get { return Read(m_colors); } set { m_colors = (Color32[])value.Clone(); } }

        public void SetVertices(List<Vector3> _vertices) { m_vertices = _vertices.ToArray(); }
        public void SetColors(List<Color> _colors) { m_colors = _colors.Select(c => (Color32)c).ToArray(); }

        public int subMeshCount
        {
            get { return m_indices.Count; }
            set
            {
                while (m_indices.Count < value)
                {
                    m_indices.Add(new int[0]);
                    m_topologies.Add(MeshTopology.Triangles);
                }
                m_indices.RemoveRange(value, m_indices.Count - value);
                m_topologies.RemoveRange(value, m_topologies.Count - value);
            }
        }

        public void SetIndices(int[] _indices, MeshTopology _topology, int _submesh)
        {
            if (_indices.Any(i => i < 0 || i >= m_vertices.Length))
            {
                Debug.LogError("Mesh.SetIndices: indices out of the vertex range");
                return;
            }
            m_indices[_submesh] = (int[])_indices.Clone();
            m_topologies[_submesh] = _topology;
        }

        public int[] GetIndices(int _submesh) { return Read(m_indices[_submesh]); }
        public MeshTopology GetTopology(int _submesh) { return m_topologies[_submesh]; }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_uv = new Vector2[0];
            m_colors = new Color32[0];
            m_indices = new List<int[]> { new int[0] };
            m_topologies = new List<MeshTopology> { MeshTopology.Triangles };
        }

        /// <summary>
        /// No GPU copy is made, only the readable flag changes; once cleared it stays cleared, as
        /// in Unity.
        /// </summary>
        public void UploadMeshData(bool _markNoLongerReadable) { isReadable &= !_markNoLongerReadable; }

        internal Bounds LocalBounds()
        {
            if (m_vertices.Length == 0)
            {
                return new Bounds(Vector3.zero, Vector3.zero);
            }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (Vector3 v in m_vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
