/*
 * Awake copies each panel assigned in the inspector into a static field, so other code reaches the
 * panels through the class without a scene reference. The statics hold whatever the most recently
 * awoken instance assigned and are null before any instance wakes.
 */
using ElraTor;
using UnityEngine;

// The workshop scene's UI panels, reachable from anywhere once the scene is awake.
public class WorkshopUI : MonoBehaviour
{
    public static Inventory m_inventory;
    public static JobStatus m_jobStatus;
    public static JobResult m_jobResult;
    public static DaySummary m_daySummary;
    public static WorkingOnPC m_workingOnPC;
    public static Manifest m_manifest;
    public static FreebuildOptions m_freebuildOptions;
    public static DifficultySettingsMenu m_dlcDifficultySettings;
    public static ITSupportDifficultySettingsMenu m_itSupportDlcDifficultySettings;
    public static PipeRoutingUI m_pipeRouting;

    [SerializeField]
    private Inventory m_inventoryPanel;
    [SerializeField]
    private JobStatus m_jobStatusPanel;
    [SerializeField]
    private JobResult m_jobResultPanel;
    [SerializeField]
    private DaySummary m_daySummaryPanel;
    [SerializeField]
    private WorkingOnPC m_workingOnPCPanel;
    [SerializeField]
    private Manifest m_manifestPanel;
    [SerializeField]
    private FreebuildOptions m_freebuildOptionsPanel;
    [SerializeField]
    private DifficultySettingsMenu m_dlcDifficultyPanel;
    [SerializeField]
    private ITSupportDifficultySettingsMenu m_itSupportDifficultyPanel;
    [SerializeField]
    private PipeRoutingUI m_pipeRoutingPanel;

    /// <summary>
    /// Unity runs Awake before Start for objects in a loaded scene, so code reading these statics
    /// from Start finds them set. Reads made earlier, in another object's Awake, may still see
    /// null.
    /// </summary>
    private void Awake()
    {
        m_inventory = m_inventoryPanel;
        m_jobStatus = m_jobStatusPanel;
        m_jobResult = m_jobResultPanel;
        m_daySummary = m_daySummaryPanel;
        m_workingOnPC = m_workingOnPCPanel;
        m_manifest = m_manifestPanel;
        m_freebuildOptions = m_freebuildOptionsPanel;
        m_dlcDifficultySettings = m_dlcDifficultyPanel;
        m_itSupportDlcDifficultySettings = m_itSupportDifficultyPanel;
        m_pipeRouting = m_pipeRoutingPanel;
    }
}
