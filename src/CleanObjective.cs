/*
 * Makes every part in the starting build fully dirty and passes once no installed part has any
 * filth left; random job computers are left as they are.
 */
using System;
using System.Linq;

[Serializable]
public class CleanObjective : Objective
{
    public CleanObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override void ConditionComputer(ComputerSave save)
    {
        foreach (var part in save.GetAllParts())
        {
            part.SetFilth(1.0f);
        }
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    { }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        // Null entries from GetAllParts are skipped here.
        return !save.GetAllParts().Any(x => x != null && x.GetFilth() > 0.0f);
    }
}
