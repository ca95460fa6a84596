/*
 * Start menu entry showing a program's localized name and icon; clicking it launches that program
 * through the parent OS.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenuItem : MonoBehaviour
{
    public Text m_name;
    public Image m_icon;

    OSProgramDesc m_desc;

    public void SetProg(OSProgramDesc desc)
    {
        m_name.text = desc.m_uiName;
        m_icon.sprite = desc.m_icon;
        m_desc = desc;
    }

    public void OnClick()
    {
        GetComponentInParent<OS>().Launch(m_desc);
    }
}
