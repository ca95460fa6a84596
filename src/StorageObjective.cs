/*
 * Asks for at least a target amount of storage, taken from the objective description or, for
 * random jobs, from the generated finish computer.
 */
using System;

[Serializable]
public class StorageObjective : Objective {
    private int m_target;

    public StorageObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        m_target = desc.GetTarget();
    }

    public override void UnlockReplaceableParts(ComputerSave save) {
        UnlockReplaceableParts(save, PartDesc.Type.HDD, PartDesc.Type.SSD, PartDesc.Type.M2);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        // Upgrades each filled storage slot of the finish computer and leaves empty slots empty.
        for (int i = 0; i < finish.storageSlots.Length; i++) {
            if (finish.storageSlots[i] != null)
                finish.storageSlots[i] = RandomJobComputer.Upgrade(finish.storageSlots[i]);
        }
    }

    public override void DeriveRandomTarget(ComputerSave finish) {
        // The target becomes the finish computer's total storage, so a 500 GB finish makes 500 GB
        // the amount to reach.
        m_target = finish.GetStorage();
    }

    public override string GetTagContents(Job job) {
        return m_target.ToGB();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        return save.GetStorage() >= m_target;
    }
}
