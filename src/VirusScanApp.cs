using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// The virus scan program of the in-game PC: a scan of the boot drive finds the viruses a job left on it,
// and removing them clears the drive's need for a scan, which the scan objective reads.
public class VirusScanApp : MonoBehaviour
{
    public Text m_title;
    public Text m_body;
    public Button m_button;
    public Text m_buttonText;
    public float m_scanTime = 3f;

    private bool m_found;

    private void OnEnable()
    {
        m_found = false;
        Show(ScriptLocalization.VirusScan.STANDARD_TITLE, ScriptLocalization.VirusScan.STANDARD_BODY, ScriptLocalization.VirusScan.STANDARD_BUTTON);
    }

    // The button's callback: scan first, remove what the scan found second.
    public void OnButton()
    {
        if (m_found)
        {
            Software().m_needsScan = false;
            Finish();
        }
        else
        {
            StartCoroutine(Scan());
        }
    }

    private ComputerSoftware Software()
    {
        ComputerSave pc = GetComponentInParent<VirtualComputer>().GetComputer();
        return pc == null ? null : pc.m_software;
    }

    private IEnumerator Scan()
    {
        Show(ScriptLocalization.VirusScan.IN_PROGRESS_TITLE, ScriptLocalization.VirusScan.IN_PROGRESS_BODY, null);
        yield return new WaitForSeconds(m_scanTime);
        ComputerSoftware software = Software();
        m_found = software != null && software.m_needsScan;
        if (m_found)
        {
            Show(ScriptLocalization.VirusScan.DIRTY_TITLE, ScriptLocalization.VirusScan.DIRTY_BODY, ScriptLocalization.VirusScan.DIRTY_BUTTON);
        }
        else
        {
            Finish();
        }
    }

    private void Finish()
    {
        m_found = false;
        Show(ScriptLocalization.VirusScan.CLEAN_TITLE, ScriptLocalization.VirusScan.CLEAN_BODY, null);
        WorkStation.RecheckSlotOf(this);
        Tutorial.OnScanComplete(gameObject);
    }

    private void Show(string _title, string _body, string _button)
    {
        m_title.text = _title;
        m_body.text = _body;
        m_button.gameObject.SetActive(_button != null);
        m_buttonText.text = _button ?? string.Empty;
    }
}
