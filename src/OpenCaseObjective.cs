/*
 * Passes once any entry in the save's miscCaseSlots is false, so an empty array never passes, and
 * returns true from LatchSatisfied; random job computers are left unchanged.
 */
using System;
using System.Linq;

[Serializable]
public class OpenCaseObjective : Objective
{
    public OpenCaseObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    { }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool LatchSatisfied()
    {
        return true;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.miscCaseSlots.Any(x => x == false);
    }
}
