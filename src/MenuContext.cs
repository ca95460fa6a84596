/*
 * A themed main-menu variant holding its buttons, color theme and logo. SetActive shows its object
 * and, only when the active state changes, toggles m_objectsToHide and cross-fades m_imagesToFade.
 */
using PCBS;
using UnityEngine;
using UnityEngine.UI;

public class MenuContext : MonoBehaviour
{
    public CareerID m_id;
    public Color m_colorTheme;
    public GameObject m_logo;
    public Button options;
    public Button exit;
    public Text copyrightVersion;

    public float m_fadeTime;

    bool m_active = false;

    [Header("Items to hide in a fade transition")]
    [SerializeField]
    public Image[] m_imagesToFade;
    [SerializeField]
    private GameObject[] m_objectsToHide;

    void Start()
    {
        // IntPtr.Size 4 means a 32-bit process, so the line reads "x86 " plus the version;
        // otherwise "x64 ".
        copyrightVersion.text = string.Format(I2.Loc.ScriptLocalization.Menu.Copyright, ((System.IntPtr.Size == 4) ? "x86 " : "x64 ") + Application.version);
    }

    public void SetActive(bool enabled)
    {
        // Disabling never deactivates the object; it only hides objects and fades out.
        if (enabled && !gameObject.activeSelf)
        {
            gameObject.SetActive(enabled);
        }

        if (m_active != enabled)
        {
            HideOrShowObjects(enabled);
            StartBkgFade(enabled);
        }

        m_active = enabled;
    }

    public void StartBkgFade(bool fadeIn)
    {
        // A zero fade time or an empty array skips the fade; the loop stops at the first null
        // image.
        if (m_imagesToFade.Length > 0 && m_fadeTime > 0)
        {
            for (int i = 0; (i < m_imagesToFade.Length) && (m_imagesToFade[i] != null); ++i)
            {
                UIUtils.CrossFadeAlphaFixed(m_imagesToFade[i], fadeIn, m_fadeTime);
            }
        }
    }

    void HideOrShowObjects(bool status)
    {
        for (int i = 0; i < m_objectsToHide.Length; i++)
        {
            m_objectsToHide[i].SetActive(status);
        }
    }
}
