using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A mode button of the bench UI: shows its key, lights up while its mode is on and runs the state's action when clicked.
public class WorkingOnPCButton : MonoBehaviour, IPointerClickHandler
{
    public GameObject m_onHighlight;
    public Transform m_keyParent;
    public Action m_onClick;
    public Action m_onClickSound;

    private GameObject m_keyIcon;

    public void SetKey(InputBase _key)
    {
        if (m_keyIcon)
        {
            Destroy(m_keyIcon);
        }
        m_keyIcon = _key != null && m_keyParent && CommonUI.inputIcon ? CommonUI.inputIcon.CreateForCurrent(_key, m_keyParent) : null;
    }

    public void SetOn(bool _on)
    {
        if (m_onHighlight)
        {
            m_onHighlight.SetActive(_on);
        }
    }

    public void OnPointerClick(PointerEventData _eventData)
    {
        m_onClickSound?.Invoke();
        m_onClick?.Invoke();
    }
}
