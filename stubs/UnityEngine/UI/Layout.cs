// Stand-in for Unity's auto layout: LayoutElement, the layout groups' preferred sizes, ContentSizeFitter and LayoutRebuilder (sizes only; children are not moved).
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private Vector2 m_preferred;

        public void CalculateLayoutInputHorizontal() { m_preferred.x = Calculate(0); }
        public void CalculateLayoutInputVertical() { m_preferred.y = Calculate(1); }

        internal abstract float Calculate(int _axis);

        internal RectTransform[] Children() { return transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OfType<RectTransform>().ToArray(); }

        // A child's preferred size: from its LayoutElement, layout group or text, else its current size.
        internal static float PreferredSize(RectTransform _rt, int _axis)
        {
            LayoutElement element = _rt.GetComponent<LayoutElement>();
            LayoutGroup group = _rt.GetComponent<LayoutGroup>();
            Text text = _rt.GetComponent<Text>();
            if (_axis == 1 && element != null && element.enabled && element.preferredHeight >= 0f)
            {
                return element.preferredHeight;
            }
            if (group != null && group.enabled)
            {
                return _axis == 0 ? group.m_preferred.x : group.m_preferred.y;
            }
            if (text != null && text.enabled)
            {
                return _axis == 0 ? text.preferredWidth : text.preferredHeight;
            }
            return _axis == 0 ? _rt.rect.width : _rt.rect.height;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        // Along the group's direction the children and the spaces between them add up; across it the largest child counts.
        internal override float Calculate(int _axis)
        {
            float[] sizes = Children().Select(c => PreferredSize(c, _axis)).ToArray();
            if ((_axis == 0) == (this is HorizontalLayoutGroup))
            {
                return sizes.Sum() + spacing * Mathf.Max(0, sizes.Length - 1);
            }
            return sizes.Length == 0 ? 0f : sizes.Max();
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        // As Unity's flexible grid: about square when wide open, and as many rows as the current width leaves.
        internal override float Calculate(int _axis)
        {
            int n = Children().Length;
            if (_axis == 0)
            {
                return cellSize.x * Mathf.CeilToInt(Mathf.Sqrt(n));
            }
            int columns = Mathf.Max(1, Mathf.FloorToInt((((RectTransform)transform).rect.width + 0.001f) / cellSize.x));
            return cellSize.y * Mathf.CeilToInt(n / (float)columns);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        public void SetLayoutHorizontal() { Fit(0, horizontalFit); }
        public void SetLayoutVertical() { Fit(1, verticalFit); }

        // Sizes the rect to its preferred size on the axis, keeping its anchors.
        private void Fit(int _axis, FitMode _fit)
        {
            RectTransform rt = (RectTransform)transform;
            if (_fit != FitMode.PreferredSize)
            {
                return;
            }
            RectTransform parent = rt.parent as RectTransform;
            Vector2 parentSize = parent == null ? Vector2.zero : parent.rect.size;
            Vector2 delta = rt.sizeDelta;
            if (_axis == 0)
            {
                delta.x = LayoutGroup.PreferredSize(rt, 0) - parentSize.x * (rt.anchorMax.x - rt.anchorMin.x);
            }
            else
            {
                delta.y = LayoutGroup.PreferredSize(rt, 1) - parentSize.y * (rt.anchorMax.y - rt.anchorMin.y);
            }
            rt.sizeDelta = delta;
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform _layoutRoot) { Rebuild(_layoutRoot); }

        // Children first, so each group and fitter sees its children's final sizes; widths before heights, as text height follows width.
        internal static void Rebuild(Transform _t)
        {
            foreach (Transform c in _t)
            {
                if (c.gameObject.activeSelf)
                {
                    Rebuild(c);
                }
            }
            LayoutGroup[] groups = _t.GetComponents<LayoutGroup>().Where(g => g.enabled).ToArray();
            ContentSizeFitter[] fitters = _t.GetComponents<ContentSizeFitter>().Where(f => f.enabled).ToArray();
            foreach (LayoutGroup g in groups)
            {
                g.CalculateLayoutInputHorizontal();
            }
            foreach (ContentSizeFitter f in fitters)
            {
                f.SetLayoutHorizontal();
            }
            foreach (LayoutGroup g in groups)
            {
                g.CalculateLayoutInputVertical();
            }
            foreach (ContentSizeFitter f in fitters)
            {
                f.SetLayoutVertical();
            }
        }
    }
}
