/*
 * Starts the job water-cooled with every loop holding dirty coolant, and counts it as done once
 * each loop holds some coolant other than the dirty one; a computer with no loops counts as done.
 */
using System;

[Serializable]
public class ReplaceCoolantObjective : Objective {
    public ReplaceCoolantObjective(ObjectiveDesc desc, Job forJob) : base(desc) {

    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        // A start computer without loops cannot carry this job, so it is marked invalid.
        if (start.m_loops.Count == 0) {
            finish.MarkJobInvalid(this, string.Empty);
        }
        foreach (WaterLoopSave wl in start.m_loops) {
            wl.m_coolant = "WC_COOLANT_DIRTY";
        }
    }

    public override bool StartWaterCooled() {
        return true;
    }

    public override string GetTagContents(Job job) {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        foreach (WaterLoopSave wl in save.m_loops) {
            if (string.IsNullOrEmpty(wl.m_coolant) || wl.m_coolant == "WC_COOLANT_DIRTY") {
                return false;
            }
        }
        return true;
    }
}
