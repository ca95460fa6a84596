/*
 * Fills one row of the save/load list from a save file and its header. Instantiate clones the
 * template under the scroll view's content and then calls Init. Init reads the name, the date,
 * auto-save and hard-mode markers, and shows or hides career progress and workbench icons
 * depending on the game mode. The row hooks its select button for saving or loading, edits its
 * name through an input field, and deletes its file after a confirmation prompt before asking the
 * parent SaveLoadMenu to refresh.
 */
using System;
using System.IO;
using I2.Loc;
using PCBS;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SaveGameDisplay : MonoBehaviour
{
    public InputField enterSaveName;
    public Text saveName;
    public Text saveDate;
    public Button selectButton;

    public Image[] workbenches;

    public Text m_level;
    public Text m_cash;
    public Image m_levelprogress;
    public Button m_deleteButton;

    public GameObject m_careerInfoRoot;

    /// <summary>
    /// Full path of the save file; OnDelete removes this file.
    /// </summary>
    private string m_path;
    /// <summary>
    /// Auto saves cannot be chosen as a target to save over.
    /// </summary>
    private bool m_isAuto;

    /// <summary>
    /// Called on the template row; returns a new, initialised clone.
    /// </summary>
    public SaveGameDisplay Instantiate(FileInfo fi, SaveGameHeader s, ScrollRect parent)
    {
        SaveGameDisplay disp = Instantiate(this, parent.content.transform);
        disp.Init(fi, s);
        return disp;
    }

    public void EnterSaveName(UnityEngine.Events.UnityAction<string> onRename)
    {
        ShowInput(true);
        enterSaveName.text = saveName.text;
        enterSaveName.ActivateInputField();

        // When editing ends, the typed name goes on the label, the input is hidden and the name is
        // passed to onRename.
        enterSaveName.onEndEdit.AddListener((string s) =>
        {
            saveName.text = s;
            ShowInput(false);

            onRename(s);
        });
    }

    public void SubscribeForSave(UnityEngine.Events.UnityAction saveAction)
    {
        // Auto rows get a disabled button and no save listener.
        selectButton.enabled = !m_isAuto;

        if (!m_isAuto)
            selectButton.onClick.AddListener(saveAction);
    }

    public void SubscribeForLoad(UnityEngine.Events.UnityAction loadAction)
    {
        selectButton.onClick.AddListener(loadAction);
    }

    private void ShowProgressionInfo(bool _show, SaveGameHeader _s)
    {
        m_careerInfoRoot.SetActive(_show);
        if (!_show) return;
        // The fill is (kudos minus the previous level's threshold) divided by (this level's
        // threshold minus the previous one), capped at 1. For example, with thresholds 100 and 300
        // and 200 kudos, it fills 0.5. Level 0 uses 0 as the previous threshold.
        int level = LevelProgression.GetZeroIndexedLevel(_s.m_kudos);
        m_level.text = (level + 1).ToString();
        {
            int lastLevelThreshold = level <= 0 ? 0 : LevelProgression.s_levelKudosThreshold[level - 1];
            m_levelprogress.fillAmount = Mathf.Min(1.0f, ((float)(_s.m_kudos - lastLevelThreshold)
                / (float)(LevelProgression.s_levelKudosThreshold[level] - lastLevelThreshold)));

            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(ScriptLocalization.Calendar.LOCALE);
            // "N0" gives group separators and no decimals, in the culture named by the localized
            // LOCALE string.
            m_cash.text = _s.m_cash.ToString("N0", culture);
        }
    }

    private void ShowWorkbenchInfo(bool _show, SaveGameHeader _s)
    {
        for (int i = 0; i < workbenches.Length; i++)
        {
            workbenches[i].gameObject.SetActive(_show);
        }

        if (!_show) return;

        for (int i = 0; i < workbenches.Length; i++)
        {
            // show saved desktops
            bool showDesktop = _s.m_workbenchPCs != null && i < _s.m_workbenchPCs.Length;
            workbenches[i].gameObject.SetActive(showDesktop);
            if (showDesktop)
            {
                string nextDesk = _s.m_workbenchPCs == null ? null : _s.m_workbenchPCs[i];
                if (!string.IsNullOrEmpty(nextDesk))
                {
                    var desc = PartsDatabase.GetDesc(nextDesk);
                    if (desc != null)
                        workbenches[i].sprite = PartsDatabase.GetProductIcon(desc);
                }
            }
        }
    }

    private void Init(FileInfo fi, SaveGameHeader s)
    {
        m_path = fi.FullName;
        // Any file whose name starts with "auto" counts as an auto save.
        m_isAuto = fi.Name.StartsWith("auto");
        saveName.text = s.m_saveName;

        if (s.m_gameMode == GameMode.FREEBUILD)
        {
            // Free-build saves that meet this version test are also treated as auto saves and
            // shown with the localized free-build name.
            if ((s.m_appVersionMajor <= 1 && s.m_appVersionMinor <= 12) || s.m_version != 666)
            {
                m_isAuto = true;
                saveName.text = ScriptLocalization.Menu.FreeBuild;
            }
        }

        ShowInput(false);
        saveDate.text = fi.LastWriteTime.ToString();

        if (m_isAuto)
            saveDate.text += " " + ScriptLocalization.Menu.AutoSave;

        if (s.m_hardMode)
            saveDate.text += " " + ScriptLocalization.Menu.Hard;

        // DLC game mode - no career info
        if (s.m_gameMode == GameMode.DLC_ESPORTS)
        {
            ShowProgressionInfo(false, s);
            ShowWorkbenchInfo(false, s);
            
        }
        else if (s.m_gameMode == GameMode.DLC_ITSUPPORT)
        {
            ShowProgressionInfo(true, s);
            ShowWorkbenchInfo(false, s);
        }
        else if (s.m_gameMode == GameMode.FREEBUILD)
        {
            ShowProgressionInfo(false, s);
            ShowWorkbenchInfo(true, s);
        }
        else
        {
            ShowProgressionInfo(true, s);
            ShowWorkbenchInfo(true, s);
        }
            
        m_deleteButton.onClick.AddListener(OnDelete);
    }

    void OnDelete()
    {
        // The title is empty. Confirming deletes the file and rebuilds the list through the parent
        // SaveLoadMenu. No does nothing.
        MessageBox.Show(string.Empty,
                        string.Format(ScriptLocalization.Menu.DeleteSave, saveName.text),
                        () =>
                        {
                            File.Delete(m_path);
                            GetComponentInParent<SaveLoadMenu>().Refresh();
                        },
                            true,
                        null);
    }

    private void ShowInput(bool show)
    {
        enterSaveName.gameObject.SetActive(show);
        saveName.gameObject.SetActive(!show);
    }
}
