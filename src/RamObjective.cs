/*
 * Sets a minimum amount of RAM. For random jobs each filled start slot is upgraded into the finish
 * build, and DeriveRandomTarget then sets the target to that build's total.
 */
using System;

[Serializable]
public class RamObjective : Objective
{
    private int m_target;

    public RamObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_target = desc.GetTarget();
    }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        UnlockReplaceableParts(save, PartDesc.Type.RAM);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        for (int i = 0; i < finish.ramSlots.Length; ++i) { finish.ramSlots[i] = null; } // blank the ram first - latches make life messy
        for (int i = 0; i < finish.ramSlots.Length; ++i)
        {
            // Indexes follow finish.ramSlots, so start needs at least as many slots; slots empty
            // in start stay empty in finish.
            if (start.ramSlots[i] != null)
                finish.ramSlots[i] = RandomJobComputer.Upgrade(start.ramSlots[i]);
        }
    }

    public override void DeriveRandomTarget(ComputerSave finish) { m_target = finish.GetRAM(); }

    public override string GetTagContents(Job job)
    {
        return m_target.ToGB();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.GetRAM() >= m_target;
    }
}
