/*
 * Tests whether the mouse is inside a RectTransform by converting its local rect edges to world
 * positions and comparing them with Input.mousePosition, one axis at a time.
 */
using UnityEngine;

namespace ElraTor
{
    public class TabletUIUtilities
    {
        public static bool IsMouseHoveringOver(RectTransform _rt)
        {
            return IsMouseHoveringOverX(_rt) && IsMouseHoveringOverY(_rt);
        }

        public static bool IsMouseHoveringOverX(RectTransform _rt)
        {
            // setup bounds
            float m_mouseX = Input.mousePosition.x; 
            // Each edge is the world position plus the local edge times the lossy scale. For
            // example, x 500 with xMin -100, xMax 100 and scale 1 gives 400 to 600. This lines up
            // with screen pixels only where world and screen space coincide, and rotation is
            // ignored.
            float m_minX = _rt.transform.position.x + (_rt.rect.xMin * _rt.transform.lossyScale.x);
            float m_maxX = _rt.transform.position.x + (_rt.rect.xMax * _rt.transform.lossyScale.x);

            return m_mouseX > m_minX && m_mouseX < m_maxX;
        }

        public static bool IsMouseHoveringOverY(RectTransform _rt)
        {
            // setup bounds
            float m_mouseY = Input.mousePosition.y;
            float m_minY = _rt.transform.position.y + (_rt.rect.yMin * _rt.transform.lossyScale.y);
            float m_maxY = _rt.transform.position.y + (_rt.rect.yMax * _rt.transform.lossyScale.y);

            // The comparison is strict, so a pointer exactly on an edge counts as outside.
            return m_mouseY > m_minY && m_mouseY < m_maxY;
        }
    }
}
