using UnityEngine;
using UnityEngine.UI;

// A program's window on the in-game desktop: title and icon, minimising from the task bar, closing.
public class WindowFrame : MonoBehaviour
{
    public Text m_title;
    public Image m_icon;

    private OSProgramDesc m_desc;
    private float m_openTime;
    private bool m_closed;

    public void Init(OSProgramDesc _desc, bool _hasOwnFrame)
    {
        m_desc = _desc;
        m_openTime = Time.time;
        if (m_title)
        {
            m_title.text = _desc.m_uiName;
        }
        if (m_icon)
        {
            m_icon.sprite = _desc.m_icon;
        }
    }

    public OSProgramDesc GetProgramDesc()
    {
        return m_desc;
    }

    private void Update()
    {
        if (m_desc.m_autoCloseTime > 0f && Time.time - m_openTime >= m_desc.m_autoCloseTime)
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        OS os = transform.parent ? transform.parent.GetComponent<OS>() : null;
        if (os && !m_closed)
        {
            m_closed = true;
            os.CloseWindow(this);
        }
    }

    // Shown again (if minimised) and brought to the front.
    public void OnTaskBar()
    {
        gameObject.SetActive(true);
        transform.parent.GetComponent<OS>().BringToFront(this);
    }
}
