// Stand-in for Unity's UI graphics (Graphic, Image, RawImage, Text) and the GraphicRaycaster that hit-tests their rects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Texture2D s_whiteTexture;

        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

        public virtual Texture mainTexture
        {
            get
            {
                if (s_whiteTexture == null)
                {
                    s_whiteTexture = new Texture2D(1, 1);
                }
                return s_whiteTexture;
            }
        }
    }

    public class Image : Graphic
    {
        private float m_fillAmount = 1f;

        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture { get { return texture != null ? texture : base.mainTexture; } }
    }

    public class Text : Graphic
    {
        private string m_text = "";

        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public bool resizeTextForBestFit { get; set; }

        public float pixelsPerUnit
        {
            get
            {
                // Unity uses the canvas's scale factor only for a dynamic or missing font; for
                // other fonts it returns the font's size divided by fontSize.
                Canvas canvas = GetComponentInParent<Canvas>();
                return canvas != null ? canvas.scaleFactor : 1f;
            }
        }

        // The height of the text wrapped to the rect's width.
        public float preferredHeight
        {
            get
            {
                // An estimate from fixed advance and line-height constants, where Unity measures
                // with the font's glyphs through a TextGenerator.
                return m_text.Length == 0 ? 0f : TextGenerator.Lines(m_text, rectTransform.rect.width, fontSize * TextGenerator.c_advance).Count * fontSize * TextGenerator.c_lineHeight;
            }
        }

        internal float preferredWidth { get { return TextGenerator.Lines(m_text, 0f, 1f).Max(l => l.Length) * fontSize * TextGenerator.c_advance; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 _extents)
        {
            return new TextGenerationSettings { fontSize = fontSize, scaleFactor = pixelsPerUnit, generationExtents = _extents, pivot = rectTransform.pivot };
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        // The graphics whose rect holds the position (measured from the canvas's lower left corner, as a screen point is), topmost first.
        public void Raycast(PointerEventData _eventData, List<RaycastResult> _results)
        {
            RectTransform root = (RectTransform)transform;
            Rect canvasRect = root.rect;
            float px = _eventData.position.x + canvasRect.xMin, py = _eventData.position.y + canvasRect.yMin;
            foreach (Graphic g in GetComponentsInChildren<Graphic>().Reverse())
            {
                Rect r = RectIn(g.rectTransform, root);
                // Unity also skips graphics whose raycastTarget is off or that are culled, and
                // orders hits by depth rather than by reversed hierarchy order.
                if (g.enabled && px >= r.xMin && px <= r.xMax && py >= r.yMin && py <= r.yMax && CanvasGroup.Allows(g.transform, false))
                {
                    _results.Add(new RaycastResult { gameObject = g.gameObject });
                }
            }
        }

        // The rect in _root's space: each parent places the pivot at its anchor point plus anchoredPosition, then scales.
        private static Rect RectIn(RectTransform _rt, Transform _root)
        {
            Rect r = _rt.rect;
            for (RectTransform t = _rt; t != _root && t.parent is RectTransform p; t = p)
            {
                Rect pr = p.rect;
                float x = pr.x + pr.width * Mathf.Lerp(t.anchorMin.x, t.anchorMax.x, t.pivot.x) + t.anchoredPosition.x;
                float y = pr.y + pr.height * Mathf.Lerp(t.anchorMin.y, t.anchorMax.y, t.pivot.y) + t.anchoredPosition.y;
                Vector3 s = t.localScale;
                r = new Rect(x + r.x * s.x, y + r.y * s.y, r.width * s.x, r.height * s.y);
            }
            return r;
        }
    }
}
