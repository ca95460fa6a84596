/*
 * Sets a minimum CPU or GPU clock speed, chosen by the objective's type. For random jobs it
 * upgrades cooling on the finish build, lets AutoTuner tune it once per job for all overclock
 * objectives together, and takes the tuned BIOS clock as the target. In the Esports DLC a negative
 * configured target is read as a percentage increase and turned into a clock speed from the job's
 * computer in FinaliseObjective, capped at the part's maximum.
 */
using System;
using UnityEngine;

[Serializable]
public class OverclockObjective : Objective
{
    protected int m_targetClockspeed;
    protected Job m_ownerJob; // Safe reference to the Job that owns this objective, just used to obtain the Computer Save object at runtime


    public OverclockObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_targetClockspeed = desc.GetTarget();
        m_ownerJob = forJob;
    }

    public override void ConditionComputer(ComputerSave save)
    { }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        // These are all the parts we can swap in to increase our overclock, at least
        if (GameController.IsElraTorDLC())
        {
            UnlockReplaceableParts(save, PartDesc.Type.AIR_COOLER, PartDesc.Type.CASE_FAN, PartDesc.Type.LIQUID_COOLER, PartDesc.Type.PSU, PartDesc.Type.RADIATOR);
        }
    }

    /// <summary>
    /// Anything IsForCPU does not match is treated as a GPU overclock by the target and test code
    /// below.
    /// </summary>
    protected bool IsForCPU (Objective o) { return o.GetType() == Type.OVERCLOCK_CPU || o.GetType() == Type.ESPORTS_DLC_OVERCLOCK_CPU_MAX_PERCENT; }
    protected bool IsForGPU(Objective o) { return o.GetType() == Type.OVERCLOCK_GPU || o.GetType() == Type.ESPORTS_DLC_OVERCLOCK_GPU_MAX_PERCENT; }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        RandomJobComputer.UpgradeCooling(finish);

        // find out if we're a CPU or GPU overclock, and if there's any other overclock objectives to balance it against
        bool forCPU = false;
        bool forGPU = false;
        bool isLast = false; // only apply once
        bool finished = false;
        // isLast is set only when this objective is the first CPU or GPU overclock in the job's
        // list, while forCPU and forGPU gather every overclock in it; with one CPU and one GPU
        // overclock, the first tunes both at once and the second skips tuning.
        foreach (var objective in job.GetObjectives())
        {
            if (!finished)
            {
                if (IsForCPU(objective) || IsForGPU(objective))
                {
                    isLast = this == objective;
                    finished = true;
                }
            }
            if (IsForCPU(objective)) forCPU = true;
            if (IsForGPU(objective)) forGPU = true;
        }

        if (isLast)
        {
            AutoTuner.Tune(finish, forCPU, forGPU);
        }

        // Each objective reads its own target back from the tuned BIOS, so this must follow the
        // tuning step; a later objective reads values the earlier one tuned.
        m_targetClockspeed = IsForCPU(this) ? finish.GetBiosConfig().GetCPUSpeed() : finish.GetBiosConfig().m_gpuClock;
    }

    protected virtual int CalculateTargetCPUSpeed(ComputerSave _computer, float _targetMultiplier)
    {
        int currentSpeed = _computer.GetBiosConfig().GetCPUSpeed();
        // Example: 4000 MHz with a multiplier of 1.2 gives 4800, then capped at the CPU's
        // m_maxFreqMhz.
        int targetSpeed = (int)((float)currentSpeed * _targetMultiplier);

        if(_computer.cpuID == null)
        {
            Debug.LogWarning("OverclockObjective:No CPU found. This should never happen in the real game, probably the result of jumping ahead in time");
            return 0;
        }

        PartDescCPU cpu = _computer.cpuID.GetPart() as PartDescCPU;
        int maxCPUClockspeed = cpu.m_maxFreqMhz;

        return Mathf.Min(targetSpeed, maxCPUClockspeed);
    }

    protected virtual int CalculateTargetGPUSpeed(ComputerSave _computer, float _targetMultiplier)
    {
        int currentSpeed = _computer.GetBiosConfig().m_gpuClock;
        int targetSpeed = (int)((float)currentSpeed * _targetMultiplier);

        PartInstance graphicsCard = _computer.GetGPU();

        if (graphicsCard != null)
        {
            PartDescGPU cpu = graphicsCard.GetPart() as PartDescGPU;

            if(cpu != null)
            {
                int maxCPUClockspeed = cpu.m_maxCoreClockFreq;
                return Mathf.Min(targetSpeed, maxCPUClockspeed);
            }
        }

        // Reached when the computer has no GPU or its part is not a PartDescGPU; 0 then becomes
        // the target.
        Debug.LogError("OverclockObjective:CalculateTargetGPUSpeed:Unable to find a GPU, is there a ReplaceGPU objective too? " + m_ownerJob.GetDesc().m_id);

        return 0;
    }

    public override void FinaliseObjective()
    {
        base.FinaliseObjective();

        if(GameController.IsEsportsDLC())
        {
            if(m_targetClockspeed < 0)
            {
                // We've been configured as a relative height, so we'll turn here
                ComputerSave computer = m_ownerJob.GetComputer();

                if(computer == null)
                {
                    Debug.LogErrorFormat("OverclockObjective:FinaliseObjectve:Unable to find a computer for [{0}], this objective will not work correctly. ", m_ownerJob.GetDesc().m_id);
                    
                    m_targetClockspeed = 0;
                    return;
                }

                int targetIncrease = -m_targetClockspeed;
                // A configured target of -20 gives targetIncrease 20 and a multiplier of 1.2, so a
                // 1500 MHz GPU clock becomes 1800 MHz unless its maximum core clock is lower.
                float targetMultiplyer = 1.0f + (targetIncrease / 100.0f);
                
                // Assume we're using the right LOC tags here, otherwise we'll fall back to GPU
                m_targetClockspeed = IsForCPU(this) ? CalculateTargetCPUSpeed(computer, targetMultiplyer) : CalculateTargetGPUSpeed(computer, targetMultiplyer);
            }
        }
    }

    public override string GetTagContents(Job job)
    {
        return m_targetClockspeed.ToHZ();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        if (IsForCPU(this))
            return save.GetBiosConfig().GetCPUSpeed() >= m_targetClockspeed;
        else
            return save.GetBiosConfig().m_gpuClock >= m_targetClockspeed;
    }
}
