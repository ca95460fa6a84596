using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the EventSystem. Shows or hides the cursor and says where it is; with a gamepad the
/// cursor is moved by the look stick and pulled toward the widgets of the gravity root.
/// </summary>
public class InputModule : MonoBehaviour
{
    public static InputModule s_instance;
    public static CursorGravity s_cursorGravity = new CursorGravity();
    private static Vector3 s_padCursor;

    // Screen pixels a second at full stick and a cursor sensitivity of 1.
    public float m_padCursorSpeed = 800f;

    private void Awake()
    {
        s_instance = this;
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public static void SetCursorVisible(bool _visible)
    {
        Cursor.visible = _visible;
        Cursor.lockState = _visible ? CursorLockMode.None : CursorLockMode.Locked;
    }

    // In screen pixels: the screen's middle while the cursor is hidden (locked), else the mouse or
    // the gamepad cursor.
    public static Vector3 GetLocalCursorPos()
    {
        if (!Cursor.visible)
        {
            return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }
        return PCBSInput.m_inputMode == PCBSInput.Mode.JOYSTICK ? s_padCursor : Input.mousePosition;
    }

    private void Update()
    {
        if (PCBSInput.m_inputMode != PCBSInput.Mode.JOYSTICK)
        {
            s_padCursor = Input.mousePosition;
            return;
        }
        float step = m_padCursorSpeed * PCBSInput.m_cursorSensitivity * Time.unscaledDeltaTime;
        Vector3 cursor = s_cursorGravity.Pull(s_padCursor + new Vector3(PCBSInput.m_lookX.Get(), PCBSInput.m_lookY.Get(), 0f) * step, Time.unscaledDeltaTime);
        s_padCursor = new Vector3(Mathf.Clamp(cursor.x, 0f, Screen.width), Mathf.Clamp(cursor.y, 0f, Screen.height), 0f);
    }

    public class CursorGravity
    {
        private const float c_radius = 60f;
        private const float c_pullPerSecond = 8f;

        private Canvas m_root;

        public void SetGravityRoot(Canvas _root)
        {
            m_root = _root;
        }

        // Moves the cursor toward the nearest interactable widget within the radius; a screen
        // canvas places its widgets in screen pixels.
        public Vector3 Pull(Vector3 _cursor, float _deltaTime)
        {
            if (!m_root)
            {
                return _cursor;
            }
            Vector3 target = _cursor;
            float nearest = c_radius;
            foreach (Selectable selectable in m_root.GetComponentsInChildren<Selectable>())
            {
                float distance = Vector3.Distance(selectable.transform.position, _cursor);
                if (distance < nearest && selectable.IsInteractable())
                {
                    nearest = distance;
                    target = selectable.transform.position;
                }
            }
            return Vector3.Lerp(_cursor, target, Mathf.Clamp01(c_pullPerSecond * _deltaTime));
        }
    }
}
