using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The benchmark program of the in-game PC: a timed run, then the overall, graphics and CPU scores, which the job reads.
public class ThreedMarkApp : MonoBehaviour
{
    public Button m_runButton;
    public Image m_progress;
    public Text m_result;
    public float m_runTime = 5f;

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
        int score = pc.Get3dMarkScore();
        pc.m_status.lastBenchMark = score;
        pc.m_status.ranBenchMark = true;
        pc.m_status.benchMarkIsCurrent = true;
        m_result.text = string.Format("ThreedMark/RESULT".Localized(), score, pc.Get3dMarkGPUScore(), pc.Get3dMarkCPUScore());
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
