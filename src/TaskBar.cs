/*
 * Maps each window to its button. AddProgram creates a button under m_buttons, or under this
 * object when that is unset, and OnClose destroys it. A click hides the window if it is visible
 * and frontmost; otherwise it hands the window to its OnTaskBar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The in-game desktop's task bar: one button per open window, which minimises the front window or brings another back.
public class TaskBar : MonoBehaviour
{
    public Button m_buttonPrefab;
    public Transform m_buttons;

    private readonly Dictionary<WindowFrame, Button> m_windows = new Dictionary<WindowFrame, Button>();

    public void AddProgram(OSProgramDesc _desc, WindowFrame _window)
    {
        Button button = Instantiate(m_buttonPrefab, m_buttons ? m_buttons : transform);
        button.name = _desc.m_id;
        Text label = button.GetComponentInChildren<Text>(true);
        if (label)
        {
            label.text = _desc.m_uiName;
        }
        button.onClick.AddListener(() => OnButton(_window));
        m_windows[_window] = button;
    }

    public void OnClose(WindowFrame _window)
    {
        if (m_windows.TryGetValue(_window, out Button button))
        {
            m_windows.Remove(_window);
            Destroy(button.gameObject);
        }
    }

    private void OnButton(WindowFrame _window)
    {
        Transform desktop = _window.transform.parent;
        // The desktop's last child is not counted as a window, so index childCount - 2 is front:
        // with 5 children, index 3.
        bool front = _window.transform.GetSiblingIndex() == desktop.childCount - 2;
        if (_window.gameObject.activeSelf && front)
        {
            _window.gameObject.SetActive(false);
        }
        else
        {
            _window.OnTaskBar();
        }
    }
}
