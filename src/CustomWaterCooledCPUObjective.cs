/*
 * Asks for a custom water loop cooling the CPU, the GPU or both, depending on the description's
 * objective type. For random jobs it rejects finish builds that already have a CPU block or lack a
 * case, otherwise installs a reservoir chosen for the case prefab and completes a loop for the
 * cooled parts. A save passes when every loop holds coolant and the required blocks are present.
 */
using System;
using System.Linq;

[Serializable]
public class CustomWaterCooledCPUObjective : Objective
{
    public CustomWaterCooledCPUObjective(ObjectiveDesc desc, Job forJob) : base(desc) 
    { 
    }

    /// <summary>
    /// CWC_CPU_AND_GPU counts as both types, so it unlocks both part groups and passes both flags
    /// to FinishLoop.
    /// </summary>
    private bool IsGPUType { get { return m_desc.m_type == Type.CWC_CPU_AND_GPU || m_desc.m_type == Type.CWC_GPU; } }
    private bool IsCPUType { get { return m_desc.m_type == Type.CWC_CPU_AND_GPU || m_desc.m_type == Type.CWC_CPU; } }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        var types = new System.Collections.Generic.List<PartDesc.Type>(4);
        // Case fans are always replaceable; GPUs, and air or liquid coolers, are added only for
        // the matching type.
        types.Add(PartDesc.Type.CASE_FAN);

        if (IsGPUType) types.Add(PartDesc.Type.GPU);

        if (IsCPUType)
        {
            types.Add(PartDesc.Type.AIR_COOLER);
            types.Add(PartDesc.Type.LIQUID_COOLER);
        }

        UnlockReplaceableParts(save, types.ToArray());
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        if (finish.GetPart(PartDesc.Type.CPU_BLOCK) != null || finish.caseID == null)
        {
            finish.MarkJobInvalid(this, "Finish was already watercooled");
            return;
        }

        var refCase = PartsDatabase.GetPrefab(finish.caseID.GetPart()).GetComponent<Case>();
        var reservoir = RandomJobComputer.GetReservoir(finish, refCase);
        // No reservoir slots in the case, or no reservoir found, marks the job invalid before
        // anything is installed.
        if (refCase.reservoirSlots.Length == 0 || reservoir == null)
        {
            finish.MarkJobInvalid(this, "Couldn't add reservoir");
        }
        else
        {
            RandomJobComputer.InstallReservoir(reservoir, finish, refCase);
            if (RandomJobComputer.FinishLoop(finish, reservoir, refCase, IsCPUType, IsGPUType) == false)
            {
                finish.MarkJobInvalid(this, "Couldn't finish loop");
            }
        }
    }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        // Check that all the loops installed are valid and contain liquid
        if (save.m_loops.Any(x => string.IsNullOrEmpty(x.m_coolant)) == true)
        {
            return false;
        }

        switch (m_desc.m_type)
        {
            case Type.CWC_CPU:
                    return save.GetPart(PartDesc.Type.CPU_BLOCK) != null;
            case Type.CWC_GPU:
                    return save.GetPart(PartDesc.Type.WATER_COOLED_GPU) != null;
            case Type.CWC_CPU_AND_GPU:
                    return save.GetPart(PartDesc.Type.CPU_BLOCK) != null && save.GetPart(PartDesc.Type.WATER_COOLED_GPU) != null;
            default:
                return false;
        }
    }
}
