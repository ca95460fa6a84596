/*
 * Requires a number of a named part, or better-quality equivalents, to be installed. For random
 * jobs it places that many copies into the finish build's slots of the part's type, and any
 * failure aborts the job by clearing the finish CPU.
 */
using System;
using UnityEngine;

[Serializable]
public class InstallPartObjective : Objective
{
    protected string m_partId;
    protected int m_numberToInstall;

    public InstallPartObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_partId = desc.GetSingleParam(forJob, ref m_invalid);

        if(string.IsNullOrEmpty(m_partId))
        {
            Debug.LogErrorFormat("InstallPartObjective:[{0}] Missing part name, possibly because you have used this objective multiple times in a single job [{1}]", desc.m_id, forJob.GetDesc().m_id);
        }

        // The count is at least one, so a missing or zero target still asks for a single part.
        m_numberToInstall = Mathf.Max(1, desc.GetTarget());

        if(m_numberToInstall <= 0)
        {
            Debug.LogError("InstallPartObjective:No number to install: " + desc.m_id);
        }
    }

    public override string EliminateDupeParam() { return m_partId; }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        UnlockReplaceableParts(save, PartsDatabase.GetDesc(m_partId).m_type);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        var desc = PartsDatabase.GetDesc(m_partId);

        if (m_partId == null || desc == null)
        {
            Debug.LogErrorFormat("InstallPartObjective:No matching part found [{0}]. This job will be aborted: [{1}]", m_partId, job.GetDesc().m_id);
            finish.cpuID = null; // Only way to abort from a random job
            return;
        }

        // Copies go into indexes 0 to m_numberToInstall - 1, e.g. three RAM sticks fill slots 0, 1
        // and 2; the first slot that SetPart refuses ends the loop.
        for (int i = 0; i < m_numberToInstall; ++i)
        {
            if (!finish.SetPart(desc.m_type, new PartInstance(desc.m_id), i))
            {
                finish.cpuID = null; // Aborts job
                break;
            }
        }
    }

    public override string GetTagContents(Job job)
    {
        // A count of 1 shows only the part's UI name; a count of 2 puts "2 " before it.
        return (m_numberToInstall != 1 ? string.Format("{0} ", m_numberToInstall) : string.Empty) + PartsDatabase.GetDesc(m_partId).m_uiName;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.GetNumberInstalledOrBetterQuality(m_partId) >= m_numberToInstall;
    }
}
