/*
 * Flags the software on the boot drive as needing a scan, and counts as done once that flag has
 * been cleared.
 */
using System;

[Serializable]
public class RunScanObjective : Objective {
    public RunScanObjective(ObjectiveDesc desc, Job forJob) : base(desc) {

    }

    public override void ConditionComputer(ComputerSave save) {
        // Nothing is flagged when there is no boot drive or no software on it.
        PartInstance i = save.GetBiosConfig().GetBootDrive();
        if (i != null) {
            var o = i.m_software;
            if (o != null) {
                o.m_needsScan = true;
            }
        }
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {

    }

    public override string GetTagContents(Job job) {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        PartInstance i = save.GetBiosConfig().GetBootDrive();
        // A missing boot drive, or missing software on it, fails the check.
        return i != null && i.m_software != null && !i.m_software.m_needsScan;
    }
}
