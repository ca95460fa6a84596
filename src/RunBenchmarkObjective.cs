/*
 * Unlocks the PSU, coolers and case fans for replacement, and counts as done once the computer's
 * status records that a benchmark ran; the generated computers are left unchanged.
 */
using System;

[Serializable]
public class RunBenchmarkObjective : Objective {
    public RunBenchmarkObjective(ObjectiveDesc desc, Job forJob) : base(desc) {

    }

    public override void UnlockReplaceableParts(ComputerSave save) {
        UnlockReplaceableParts(save, PartDesc.Type.PSU, PartDesc.Type.AIR_COOLER, PartDesc.Type.LIQUID_COOLER, PartDesc.Type.CASE_FAN);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {

    }

    public override string GetTagContents(Job job) {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        return save.m_status.ranBenchMark;
    }
}
