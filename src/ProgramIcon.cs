/*
 * Desktop icon for a program descriptor. The first click highlights it and opens a half-second
 * window in which a second click runs the supplied callback, or launches the program through the
 * parent OS when no callback was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgramIcon : MonoBehaviour
{
    public Text m_text;
    public Image m_image;
    public GameObject m_highlight;
    public ProgramBadge m_badge;

    OSProgramDesc m_desc;
    Action m_onClick;
    float m_timeSinceLastClick = -1; // single click only selects icon, but double-click opens program

    void Awake()
    {
        // Paired with the unsubscribe in OnDestroy so the static event stops calling destroyed
        // icons; the label follows language changes.
        I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    void OnDestroy()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    public void Init(OSProgramDesc desc, bool showBadge, Action click = null)
    {
        m_desc = desc;
        m_image.sprite = desc.m_icon;
        m_text.text = desc.m_uiName;
        m_badge.gameObject.SetActive(showBadge);
        m_badge.Init(desc);
        m_highlight.SetActive(false);
        m_onClick = click;
    }

    void Update()
    {
        if(m_timeSinceLastClick>0)
        {
            m_timeSinceLastClick -= Time.deltaTime;
        }
    }

    public void OnClick()
    {
        if (m_timeSinceLastClick>0)
        {
            if(m_onClick != null)
            {
                m_onClick();
            }
            else
            {
                GetComponentInParent<OS>().Launch(m_desc);
            }
        }
        else
        {
            // A click after the 0.5 s countdown ends only re-highlights; the parent OS clears the
            // highlight on clicks elsewhere.
            m_timeSinceLastClick = .5f;
            m_highlight.SetActive(true);
        }
    }

    public void OnLoseFocus()
    {
        m_highlight.SetActive(false);
    }

    void OnLocalize()
    {
        m_text.text = m_desc.m_uiName;
    }
}
