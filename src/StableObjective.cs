/*
 * Counts the computer as stable when neither a CPU-load nor a GPU-load run reports an emergency
 * shutdown reason.
 */
using System;

[Serializable]
public class StableObjective : Objective {
    public StableObjective(ObjectiveDesc desc, Job forJob) : base(desc) {

    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {

    }

    public override string GetTagContents(Job job) {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        EmergencyShutdownReason r;
        // Only the shutdown reason is used, and the returned time is ignored; any reason other
        // than the default fails.
        save.GetTimeToFailureUnderCPULoad(out r);
        if (r != default(EmergencyShutdownReason))
            return false;
        save.GetTimeToFailureUnderGPULoad(out r);
        if (r != default(EmergencyShutdownReason))
            return false;
        return true;
    }
}
