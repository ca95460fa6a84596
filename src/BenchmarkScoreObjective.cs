/*
 * Holds a benchmark score target for a job. For random jobs, ConditionRandomComputer upgrades the
 * CPU and/or GPU in the finish build, then DeriveRandomTarget replaces the target with that
 * build's Get3dMarkScore result. A save passes once a benchmark has run and scored at least the
 * target.
 */
using System;

[Serializable]
public class BenchmarkScoreObjective : Objective
{
    private int m_target;

    public BenchmarkScoreObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_target = desc.GetTarget();
    }

    public int GetTargetScore() { return m_target; }

    /// <summary>
    /// Zero or negative targets report the objective as invalid.
    /// </summary>
    public override bool TestInvalid() { return m_target <= 0; }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        UnlockReplaceableParts(save, PartDesc.Type.CPU, PartDesc.Type.GPU, PartDesc.Type.RAM);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        // Mark which parts we need to upgrade, depending on how we've configured this, or default to GPU/CPU
        var usedParams = m_desc.m_params.Count > 0 ? ChooseRandomTypes(m_target, m_desc.m_params) : ChooseRandomTypes(m_target, PartDesc.Type.CPU, PartDesc.Type.GPU);

        // Only CPU and GPU entries act, so any other type picked from m_params leaves the build
        // unchanged, and the GPU upgrade touches PCI slot 0 alone.
        foreach(var type in usedParams)
        {
            if (type == PartDesc.Type.CPU) finish.cpuID = RandomJobComputer.Upgrade(finish.cpuID);
            if (type == PartDesc.Type.GPU) finish.pciSlots[0] = RandomJobComputer.Upgrade(finish.pciSlots[0]);
        }
    }

    public override void DeriveRandomTarget(ComputerSave finish) { m_target = finish.Get3dMarkScore(); }

    public override string GetTagContents(Job job)
    {
        return m_target.ToString();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.m_status.lastBenchMark >= m_target && save.m_status.ranBenchMark;
    }
}
