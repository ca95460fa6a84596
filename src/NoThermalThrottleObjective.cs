/*
 * Passes while the CPU's internal load temperature stays strictly below its shutdown temperature,
 * so equal temperatures fail; random job computers are left unchanged.
 */
using System;

[Serializable]
public class NoThermalThrottleObjective : Objective
{
    public NoThermalThrottleObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    { }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.GetCPULoadInternalTemp() < save.GetCPUShutdownTemp();
    }
}
