/*
 * Counts as done once the computer's status shows it in delivery; it leaves the generated
 * computers unchanged.
 */
using System;

[Serializable]
public class ReturnPCObjective : Objective {
    public ReturnPCObjective(ObjectiveDesc desc, Job forJob) : base(desc) {

    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {

    }

    public override string GetTagContents(Job job) {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        return save.m_status.inDelivery;
    }
}
