/*
 * Passes when the save's status records a boot to the operating system; it leaves random job
 * computers unchanged and shows no tag text.
 */
using System;

[Serializable]
public class BootToOSObjective : Objective
{
    public BootToOSObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { 
     }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    { }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.m_status.bootedToOS;
    }
}
