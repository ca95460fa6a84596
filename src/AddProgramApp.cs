using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists installable or removable programs for the computer this app sits on, and fakes install or
/// removal with a staged progress bar before rewriting the program list.
/// </summary>
public class AddProgramApp : MonoBehaviour
{
    public Text m_message;                  // shows searching / error messages

    public Button m_addButton;              // assign mode buttons
    public Button m_removeButton;

    public ScrollRect m_programList;        // canvas for program icons
    public ProgramIcon programIconPrefab;

    public GameObject m_installPopup;       // install progress UI
    public GameObject m_restartPopup;       // restart required UI
    public Text m_actionName;               // initializing / removing
    public Text m_installProgramName;       // name of program being actioned
    public Image m_installProgress;         // install progress bar filler

    private WorkStation m_workStation;

    private bool m_addMode;                 // are we installing, or removing

    private bool m_dayEnded;                // end day if actioning program

    private string m_searchTerm;            // program filter term

    // listen on create and destroy
    private void Start()
    {
        SetMode(true);

        // listen to config mearked as dirty events
        m_workStation = GetComponentInParent<WorkStation>();
        // Config changes on the workstation rerun the list build, so inserting or removing the USB
        // drive refreshes what can be installed.
        if (m_workStation) m_workStation.m_configChange += OnFocus;

        DayMonitor.OnEnd(this, OnDayEnd);
    }

    private void OnDestroy()
    {
        // Unhooks the workstation event so a destroyed app is not called back on later config
        // changes.
        if (m_workStation) m_workStation.m_configChange -= OnFocus;
    }

    private void OnFocus()
    {
        m_message.gameObject.SetActive(false);
        UpdateProgramList();
    }

    private void SetMessage(string message)
    {
        m_message.gameObject.SetActive(true);
        m_message.text = message;
    }

    // UI callback, Add or Remove mode
    public void SetMode(bool add)
    {
        // The button for the current mode is disabled, so each button can only switch to the other
        // mode.
        m_addButton.interactable = !add;
        m_removeButton.interactable = add;

        m_addMode = add;
        ShowPrograms();
    }

    // UI callback, set the program name filter
    public void UpdateSearch(string term)
    {
        m_searchTerm = term;
        UpdateProgramList();
    }

    // Show a list of programs that can be installed or removed
    private void UpdateProgramList()
    {
        // Every refresh destroys and rebuilds all icons, so icons never carry state between
        // refreshes.
        foreach (Transform child in m_programList.content) Destroy(child.gameObject);
        m_message.gameObject.SetActive(false);

        ComputerSave computer = GetComponentInParent<VirtualComputer>().GetComputer();

        // is USB drive inserted
        bool maintenance_slot = computer.IsUSBDriveInserted();
        // Installing needs either an inserted USB drive or a workstation whose slot is a
        // Maintenance slot; either one alone is enough.
        if (!maintenance_slot)
        {
            WorkStation workStation = GetComponentInParent<WorkStation>();
            if (workStation && workStation.m_slot && workStation.m_slot.m_type == BenchSlot.Type.SHOP_COMPUTER)
                maintenance_slot = true;
        }

        if (m_addMode)
        {
            if (maintenance_slot)
            {
                // found means an icon matched the search, available means something passed the
                // filters; together they pick which empty-list message to show.
                bool found = false, available = false;

                foreach (OSProgramDesc prog in PartsDatabase.GetAllPrograms())
                {
                    // already installed, not available in career, or not installable
                    if (computer.m_software.m_programs.Contains(prog.m_id)) continue;
                    if (!CareerStatus.Get().IsProgramAvailableForInstall(prog.m_id)) continue;
                    if (!prog.m_canBeInstalled) continue;

                    available = true;

                    if (Include(prog))
                    {
                        var programIcon = Instantiate(programIconPrefab, m_programList.content);
                        // The delegate captures this loop's prog, so each icon installs its own
                        // program.
                        programIcon.Init(prog, false, delegate { StartCoroutine(Install(prog)); });
                        found = true;
                    }
                }

                if (!found)
                {
                    // With candidates but no match the search is blamed; with no candidates at all
                    // everything is reported installed.
                    if (available) SetMessage(ScriptLocalization.AddPrograms.NO_MATCHING);
                    else SetMessage(ScriptLocalization.AddPrograms.ALL_INSTALLED);
                }
            }
            else
            {
                SetMessage(ScriptLocalization.AddPrograms.INSERT_USB);
            }
        }
        else
        {
            bool found = false, available = false;

            foreach (OSProgramDesc prog in PartsDatabase.GetAllPrograms())
            {
                // can't be uninstalled, or not installed
                if (!prog.m_canBeUninstalled) continue;
                if (!computer.m_software.m_programs.Contains(prog.m_id)) continue;

                available = true;

                if (Include(prog))
                {
                    var programIcon = Instantiate(programIconPrefab, m_programList.content);
                    programIcon.Init(prog, false, delegate { StartCoroutine(Uninstall(prog)); });
                    found = true;
                }
            }

            if (!found)
            {
                if (available) SetMessage(ScriptLocalization.AddPrograms.NO_MATCHING);
                else SetMessage(ScriptLocalization.AddPrograms.NONE_INSTALLED);
            }
        }
    }
    
    // filter by name
    private bool Include(OSProgramDesc desc)
    {
        // A null or empty search term matches every program.
        if (String.IsNullOrEmpty(m_searchTerm)) return true;

        // Case-insensitive substring match on the display name under the current culture, so
        // "word" matches "WordPad".
        return (desc.m_uiName.IndexOf(m_searchTerm, 0, StringComparison.CurrentCultureIgnoreCase) != -1);
    }

    // hide popups and refresh program list
    void ShowPrograms()
    {
        m_restartPopup.gameObject.SetActive(false);
        UpdateProgramList();
    }

    // fill the progress bar to fake an install
    IEnumerator ShowProgress(float start, float end, float duration, bool diskAccess)
    {
        var sim = GetComponentInParent<VirtualComputer>().GetComputerSim();

        float time = 0;
        // Each frame advances time by a random factor between 0.5 and 10 times the frame delta, so
        // the bar jumps unevenly and finishes sooner than duration; disk stages also scale by
        // storage speed.
        while (time < duration)
        {
            // disk access is scaled by storage speed
            time += Time.deltaTime * UnityEngine.Random.Range(0.5f, 10) * (diskAccess ? sim.GetStorageSpeedFactor() : 1);

            // fill up progress bar
            m_installProgress.fillAmount = Mathf.Lerp(start, end, time / duration);
            // Once the day has ended the loop stops yielding and finishes within the same frame.
            if (!m_dayEnded) yield return new WaitForEndOfFrame();
        }

        // Pins the bar to end, since the last Lerp step can overshoot or stop short.
        m_installProgress.fillAmount = end;
    }

    // show installing / removing popup
    private void ShowProgressDialog(string action, OSProgramDesc desc)
    {
        m_actionName.text = action;
        m_installProgramName.text = desc.m_uiName;
        m_installPopup.SetActive(true);
    }

    // show restart required popup
    private void ShowRestartDialog()
    {
        m_installPopup.SetActive(false);
        m_restartPopup.SetActive(true);
    }


    // fake an installation
    IEnumerator Install(OSProgramDesc desc)
    {
        // Cleared before each action so an earlier day end does not skip this one's animation.
        m_dayEnded = false;
        ShowProgressDialog(ScriptLocalization.AddPrograms.INSTALLING, desc);

        // fill up progress bar at different speeds
        yield return (ShowProgress(0, 0.9f, desc.m_installTime * 0.4f, true));
        yield return (ShowProgress(0.9f, 0.95f, desc.m_installTime * 0.6f, true));
        yield return (ShowProgress(0.95f, 1, 1f, false));

        // add to program list
        ComputerSoftware software = GetComponentInParent<VirtualComputer>().GetComputer().m_software;
        // The array is copied, extended and reassigned, so software.m_programs is replaced rather
        // than edited in place.
        List<string> list = new List<string>(software.m_programs);
        list.Add(desc.m_id);
        software.m_programs = list.ToArray();

        ShowRestartDialog();
    }

    // fake removing
    IEnumerator Uninstall(OSProgramDesc desc)
    {
        m_dayEnded = false;
        ShowProgressDialog(ScriptLocalization.AddPrograms.REMOVING, desc);

        // fill up progress bar at different speeds
        yield return (ShowProgress(0, 0.9f, desc.m_removeTime * 0.2f, true));
        yield return (ShowProgress(0.9f, 0.95f, desc.m_removeTime * 0.8f, true));
        yield return (ShowProgress(0.95f, 1, 1f, false));

        // remove from program list
        ComputerSoftware software = GetComponentInParent<VirtualComputer>().GetComputer().m_software;
        List<string> list = new List<string>(software.m_programs);
        // Removes only the first matching id; when the id is absent the list is unchanged.
        list.Remove(desc.m_id);
        software.m_programs = list.ToArray();

        ShowRestartDialog();
    }

    // UI callback, reboot the office PC
    public void OnRestartYes()
    {
        GetComponentInParent<VirtualComputer>().Restart();
    }

    public void OnRestartNo()
    {
        m_restartPopup.SetActive(false);
        ShowPrograms();
    }
    void OnDayEnd()
    {
        // Makes any running progress finish at once instead of continuing frame by frame.
        m_dayEnded = true;
    }
}
