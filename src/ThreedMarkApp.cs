using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The benchmark program of the in-game PC: a timed run, then the overall, graphics and CPU scores, which the job reads.
// As the stress test it runs the PC under full load instead and records that it ran, with the temperatures it reached.
public class ThreedMarkApp : MonoBehaviour
{
    public Button m_runButton;
    public Image m_progress;
    public Text m_result;
    public float m_runTime = 5f;
    public bool m_stressTest;

    public static bool UseLowQualityVideo()
    {
        return QualitySettings.GetQualityLevel() <= 1;
    }

    // The run button's callback.
    public void OnRun()
    {
        StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        m_runButton.interactable = false;
        m_result.text = string.Empty;
        for (float t = 0f; t < m_runTime; t += Time.deltaTime)
        {
            m_progress.fillAmount = t / m_runTime;
            yield return null;
        }
        m_progress.fillAmount = 1f;
        ComputerSave pc = GetComponentInParent<VirtualComputer>().GetComputer();
        if (pc == null)
        {
            m_runButton.interactable = true;
            yield break;
        }
        if (m_stressTest)
        {
            pc.m_status.ranOCCT = true;
            pc.GetTimeToFailureUnderCPULoad(out EmergencyShutdownReason cpu);
            pc.GetTimeToFailureUnderGPULoad(out EmergencyShutdownReason gpu);
            EmergencyShutdownReason failure = cpu != EmergencyShutdownReason.NO_SHUTDOWN ? cpu : gpu;
            m_result.text = string.Format("ThreedMark/STRESS_RESULT".Localized(), (int)pc.GetCPULoadInternalTemp(), (int)pc.GetCaseLoadTemp(), ("PCStatus/" + failure).Localized());
        }
        else
        {
            int score = pc.Get3dMarkScore();
            pc.m_status.lastBenchMark = score;
            pc.m_status.ranBenchMark = true;
            pc.m_status.benchMarkIsCurrent = true;
            m_result.text = string.Format("ThreedMark/RESULT".Localized(), score, pc.Get3dMarkGPUScore(), pc.Get3dMarkCPUScore());
        }
        WorkStation station = GetComponentInParent<WorkStation>();
        if (station)
        {
            station.m_slot.updateStatus = true;
            Case caseC = station.m_slot.GetCaseInSlot();
            if (caseC)
            {
                caseC.UpdateGameStatus();
            }
        }
        m_runButton.interactable = true;
    }
}
