using System;

/// <summary>
/// Passes for any case with two or more PCI slots; it does not matter what is in them.
/// </summary>
[Serializable]
public class DoubleGPUReadyCaseObjective : Objective
{
    public DoubleGPUReadyCaseObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        // It doesn't matter what we add to the computer as long as it's 2 slots
        return save.pciSlots != null && save.pciSlots.Length > 1;
    }
}
