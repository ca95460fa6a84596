using System;
using System.Linq;

/// <summary>
/// Needs more than one active graphics card, air- or water-cooled.
/// </summary>
[Serializable]
public class DoubleGPUObjective : Objective
{
    public DoubleGPUObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        UnlockReplaceableParts(save, PartDesc.Type.GPU);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    { // we rely on the finish config to be selected  in advance
        // The finish GPU chosen earlier is the one duplicated; a water-cooled card is used if
        // there is no air-cooled one.
        var gpu = RandomJobComputer.GetPart(finish, PartDesc.Type.GPU);
        if (gpu == null)
        {
            gpu = RandomJobComputer.GetPart(finish, PartDesc.Type.WATER_COOLED_GPU);
        }

        if (gpu == null || finish.pciSlots.Length < 2)
        {
            // It's potentially an invalid Job, for example if the case won't fit 2 GPUs
            finish.pciSlots[0] = null; 
            return;
        }

        finish.pciSlots[1] = gpu;
    }

    public override string GetTagContents(Job job)
    {
        return string.Empty;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        // Inactive cards do not count, so a second card that is installed but not running fails.
        return save.GetAllParts().Count(x => x != null && (x.GetPart().m_type == PartDesc.Type.GPU || x.GetPart().m_type == PartDesc.Type.WATER_COOLED_GPU) && x.IsActive()) > 1;
    }
}
