// Stand-in for Unity's Canvas, CanvasGroup and CanvasRenderer: the UI's root, group settings and the renderer state a graphic leaves.
using System;
using UnityEngine.UI;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        // Unity lays out what is marked dirty; the stand-in keeps no such list, so it lays out every root canvas.
        public static void ForceUpdateCanvases()
        {
            foreach (Canvas c in FindObjectsOfType<Canvas>())
            {
                if (c.rootCanvas == c)
                {
                    LayoutRebuilder.Rebuild(c.transform);
                }
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_alpha = 1f;

        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        // False when a group on the object or a parent turns off interaction (or raycasts).
        internal static bool Allows(Transform _t, bool _interaction)
        {
            for (; _t != null; _t = _t.parent)
            {
                CanvasGroup g = _t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !(_interaction ? g.interactable : g.blocksRaycasts))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_color = Color.white;
        private Material[] m_materials = new Material[0];
        private Mesh m_mesh;
        private Rect m_clipRect;
        private bool m_hasClip;

        public int materialCount
        {
            get { return m_materials.Length; }
            set { Array.Resize(ref m_materials, value); }
        }

        public Color GetColor() { return m_color; }
        public void SetColor(Color _color) { m_color = _color; }
        public void SetMaterial(Material _material, int _index) { m_materials[_index] = _material; }
        public void SetMesh(Mesh _mesh) { m_mesh = _mesh; }

        public void EnableRectClipping(Rect _rect)
        {
            m_clipRect = _rect;
            m_hasClip = true;
        }
    }
}
