/*
 * Shows a badge image on a program icon only while the program's panel reports it needs one;
 * panels without an IBadgedApp hide the badge object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgramBadge : MonoBehaviour
{
    Image m_image;
    IBadgedApp m_badgedApp;

    public void Init(OSProgramDesc desc)
    {
        m_image = GetComponent<Image>();

        m_badgedApp = desc.m_panel.GetComponentInChildren<IBadgedApp>();
        if (m_badgedApp == null)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (m_badgedApp != null)
        {
            m_image.enabled = m_badgedApp.NeedsBadge();
        }
    }
}
