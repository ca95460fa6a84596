// Stand-in for Unity's ScrollRect: the content, the normalized scroll position (held by the vertical scrollbar when there is one) and wheel scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_content;
        private Scrollbar m_verticalScrollbar;
        private Vector2 m_position = new Vector2(0f, 1f);

        public float scrollSensitivity { get; set; } = 1f;

        public Scrollbar verticalScrollbar
        {
            get { return m_verticalScrollbar; }
            set
            {
                m_verticalScrollbar = value;
                verticalNormalizedPosition = m_position.y;
            }
        }

        // Unset, a "Content" child, as every scroll view in a scene holds one.
        public RectTransform content
        {
            get
            {
                if (m_content == null)
                {
                    m_content = (RectTransform)NewChild(transform, "Content").transform;
                }
                return m_content;
            }
            set { m_content = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_verticalScrollbar != null ? m_verticalScrollbar.value : m_position.y; }
            set
            {
                m_position.y = Mathf.Clamp01(value);
                if (m_verticalScrollbar != null)
                {
                    m_verticalScrollbar.value = m_position.y;
                }
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(m_position.x, verticalNormalizedPosition); }
            set
            {
                m_position.x = Mathf.Clamp01(value.x);
                verticalNormalizedPosition = value.y;
            }
        }

        // As Unity: the content moves by scrollDelta × scrollSensitivity, so the position by that over the height hidden from view.
        public void OnScroll(PointerEventData _data)
        {
            float hidden = content.rect.height - ((RectTransform)transform).rect.height;
            if (IsActive() && hidden > 0f)
            {
                verticalNormalizedPosition += _data.scrollDelta.y * scrollSensitivity / hidden;
            }
        }
    }
}
