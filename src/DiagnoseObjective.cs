/*
 * Passes only when every objective in the job that a diagnose hides is satisfied, checked through
 * UpdateSatisifiedBy; a job with no such objectives passes at once.
 */
using System;

[Serializable]
public class DiagnoseObjective : Objective
{
    public DiagnoseObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    { }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        foreach (var objective in job.GetObjectives())
        {
            if(objective.IsObjectiveTypeHiddenByDiagnose() && !objective.UpdateSatisifiedBy(job, save))
            {
                return false;
            }
        }

        return true;
    }
}
