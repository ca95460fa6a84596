/*
 * Requires a build that meets a program's requirements, either the named parameter or a random
 * program the player's kudos has unlocked. For random jobs it first upgrades the finish build
 * until it can run the program, copies those passing parts into the start build, then downgrades a
 * chosen number of part types in start so the player must replace them. Passing is decided by the
 * program requirement's own Assess on the save.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class CanPlayObjective : Objective
{
    private string m_program;
    private int m_numberToReplace;

    public CanPlayObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_program = desc.GetSingleParam(forJob, ref m_invalid);

        if (string.IsNullOrEmpty(m_program))
        {
            int level = CareerStatus.Get().GetKudos();
            var options = CareerDesc.GetProgramRequirements().Where(x => level >= x.Value.m_kudosUnlock);
            var pair = options.ChooseRandom();
            m_program = pair.Key;
        }

        if (CareerDesc.GetProgramRequirements()[m_program].m_isGame == false)
        {
            m_type = Type.CAN_RUN; // we don't have a specific LOC tag to use to show what we're doing here, so we'll repurpose CAN_RUN.
        }

        // At least one part type is downgraded, even when the description's target is zero or
        // negative.
        m_numberToReplace = Mathf.Max(1, desc.GetTarget());
    }

    public string GetSoftware() { return m_program; }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        UnlockReplaceableParts(save, PartDesc.Type.CPU, PartDesc.Type.GPU, PartDesc.Type.RAM, PartDesc.Type.HDD, PartDesc.Type.SSD, PartDesc.Type.M2);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        ProgramRequirementsDesc reqs = CareerDesc.GetProgramRequirements(m_program);

        // When no build can run the program, the copy and downgrade steps below are skipped
        // entirely.
        if (RandomJobComputer.UpgradeToRun(ref finish, reqs) == false)
        {
            Debug.LogWarningFormat("Can't build PC to run {0} yet", m_program);
            return;
        }

        // copy initial parts from the passing finish computer - these ones must pass
        start.cpuID = finish.cpuID;
        start.motherboardID = finish.motherboardID;
        start.cpuCoolerID = finish.cpuCoolerID;
        start.pciSlots[0] = finish.pciSlots[0];
        for (int i = 0; i < start.ramSlots.Length; ++i)
        {
            start.ramSlots[i] = finish.ramSlots[i];
        }
        start.storageSlots[0] = finish.storageSlots[0];

        // Downgrade a random component to make this interesting
        // Mark which parts we need to downgrade, depending on how we've configured this, or default to everything
        var usedParams = m_desc.m_params2.Count > 0 ? ChooseRandomTypes(m_numberToReplace, m_desc.m_params2) : ChooseRandomTypes(m_numberToReplace, PartDesc.Type.CPU, PartDesc.Type.GPU, PartDesc.Type.RAM, PartDesc.Type.HDD);

        if (usedParams.Contains(PartDesc.Type.CPU))
        {
            start.motherboardID = finish.motherboardID;
            start.cpuCoolerID = finish.cpuCoolerID;

            var downgrade = RandomJobComputer.Downgrade(finish.cpuID);
            // A null downgrade leaves the passing part in start for that type.
            if (downgrade != null) start.cpuID = downgrade;
        }

        if (usedParams.Contains(PartDesc.Type.GPU))
        {
            var downgrade = RandomJobComputer.Downgrade(finish.pciSlots[0]);
            if (downgrade != null)
                start.pciSlots[0] = downgrade;
        }

        if (usedParams.Contains(PartDesc.Type.RAM))
        {
            // RAM is downgraded from finish's first slot and that part id fills every slot start
            // has occupied, so two filled slots both get fresh instances of the lower module while
            // empty slots stay empty.
            var downgrade = RandomJobComputer.Downgrade(finish.ramSlots[0]);
            if (downgrade != null)
            {
                for (int i = 0; i < start.ramSlots.Length; ++i)
                {
                    if (start.ramSlots[i] != null)
                    {
                        start.ramSlots[i] = new PartInstance(downgrade.GetPartId());
                    }
                }
            }
        }

        if (usedParams.Contains(PartDesc.Type.HDD))
        {
            var downgrade = RandomJobComputer.Downgrade(finish.storageSlots[0]);
            if (downgrade != null)
            {
                // Only the first storage slot is downgraded.
                start.storageSlots[0] = downgrade;
            }
        }
    }

    public override string GetTagContents(Job job)
    {
        var requirement = CareerDesc.GetProgramRequirements()[m_program];
        return ("WillItRun/" + requirement.m_name).Localized();
    }

    public override string GetObjectivePostText(Job job)
    {
        var requirement = CareerDesc.GetProgramRequirements()[m_program];
        return string.Format(" ({0})", ("WillItRun/" + requirement.m_type).Localized());
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        // Is kind of an interesting shortcut in how we validate what we're supposed to check for, but its reliable!
        return CareerDesc.GetProgramRequirements(m_program).Assess(save);
    }
}
