using System;
using System.Linq;

/// <summary>
/// Loop colour objective: every pipe must be the wanted colour, or clear when every loop holds
/// coolant of that colour.
/// </summary>
[Serializable]
public class LoopColourObjective : Objective
{
    private string m_colour;

    public LoopColourObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        string param = desc.GetSingleParam(forJob);

        // With no parameter, the colour comes from a random pipe part unlocked at the current
        // kudos.
        if (string.IsNullOrEmpty(param))
        {
            int level = CareerStatus.Get().GetKudos();
            var options = PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.PIPES && level >= x.m_kudosUnlock && !x.m_isPlatformLocked && (!x.m_isDLC || x.m_isDLCInstalled));
            var part = options.ChooseRandom() as PartDescPipe;
            m_colour = part.m_colour;
        }
        else 
        {
            m_colour = param;
        }
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        // We leave the computer alone, but this objective will need to rely on all other parts to have been configured to the right kudos
    }

    public override string GetTagContents(Job job)
    {
        return ("Cables/" + m_colour).Localized();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        // With no pipes or no loops the objective always fails.
        if (save.pipesInstalled.Length == 0 || save.m_loops.Count == 0)
        { return false; }

        // Clear pipes are allowed only while every loop holds coolant of the wanted colour.
        bool needsClear = true;

        // Check whether the installed loops are all of the right colour, and count any clear as failed loops
        foreach (var loop in save.m_loops)
        {
            if (string.IsNullOrEmpty(loop.m_coolant))
            {
                needsClear = false;
                continue;
            }

            var coolant = PartsDatabase.GetDesc(loop.m_coolant) as PartDescCoolant;
            if (coolant.m_colour != m_colour)
            {
                needsClear = false;
                continue;
            }
        }

        // Check the pipes
        foreach (var p in save.pipesInstalled)
        {
            PartDescPipe desc = PartsDatabase.GetDesc(p.m_pipeDesc) as PartDescPipe;
            if (desc.m_colour == "Clear")
            {
                if (needsClear == false)
                    return false;
            }
            else
            {
                if (desc.m_colour != m_colour)
                    return false;
            }
        }

        return true;
    }
}
