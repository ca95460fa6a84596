// Stand-in for Unity's EventSystems: UIBehaviour, the EventSystem's selection (cleared, as by the input module, when the mouse is pressed elsewhere), event data and the pointer handler interfaces.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData _eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData _eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData _eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData _eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData _eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData _eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData _eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData _eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData _eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }

        // A child UI object, for the parts a complete widget holds in a scene file.
        internal static GameObject NewChild(Transform _parent, string _name)
        {
            GameObject go = new GameObject(_name, typeof(RectTransform));
            go.transform.SetParent(_parent, false);
            return go;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_current;
        [System.NonSerialized] private GameObject m_selected;

        // The first active EventSystem (Unity registers it in OnEnable; the stand-in looks it up).
        public static EventSystem current
        {
            get
            {
                if (s_current == null || !s_current.isActiveAndEnabled)
                {
                    s_current = FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
                }
                return s_current;
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get { return m_selected; } }

        public void SetSelectedGameObject(GameObject _selected) { m_selected = _selected; }

        // As Unity's input module: a press of the mouse over anything but the selected widget or its children (a widget
        // clicked, or the 3D view) clears the selection.
        public void OnPointerPressed(GameObject _over)
        {
            if (m_selected != null && (_over == null || !_over.transform.IsChildOf(m_selected.transform)))
            {
                SetSelectedGameObject(null);
            }
        }

        // Each frame, the mouse's first button pressed over the topmost widget of an active canvas at the mouse.
        static EventSystem()
        {
            UnityStandIn.Engine.FrameUpdate += () =>
            {
                EventSystem es = current;
                if (es != null && es.m_selected != null && Rewired.ReInput.players.GetPlayer(0).controllers.Mouse.GetButtonDown(0))
                {
                    List<RaycastResult> hits = new List<RaycastResult>();
                    foreach (GraphicRaycaster canvas in FindObjectsOfType<GraphicRaycaster>().Where(r => r.isActiveAndEnabled))
                    {
                        canvas.Raycast(new PointerEventData(es) { position = Input.mousePosition }, hits);
                    }
                    es.OnPointerPressed(hits.Count > 0 ? hits[0].gameObject : null);
                }
            };
        }
    }

    public class BaseEventData
    {
        private readonly EventSystem m_eventSystem;

        public BaseEventData(EventSystem _eventSystem) { m_eventSystem = _eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem _eventSystem) : base(_eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
