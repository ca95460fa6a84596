using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Lighting objective: at least m_number lights must have an active config, in the wanted colour if
/// one is given.
/// </summary>
[Serializable]
public class InstallLightsObjective : Objective
{
    protected int m_number;
    private string m_colour;

    public InstallLightsObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_number = desc.GetTarget();
        m_colour = desc.GetSingleParam(forJob);

        // In the Selve Rio DLC the colour text may hold line breaks and spaces, which must go
        // before it is split into "r,g,b".
        if (GameController.IsElraTorDLC())
        {
            // e.g trim the string down so we don't struggle to find colors in other functions

            // remove all line breaks
            m_colour = m_colour.Replace("\n", string.Empty);

            // remove all spaces
            m_colour = m_colour.Replace(" ", string.Empty);

            m_colour = m_colour.Trim();
        }
    }

    public override void UnlockReplaceableParts(ComputerSave save)
    {
        foreach(var part in save.GetAllParts())
        {
            part.UnlockJob();
        }
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
    }

    public override string GetTagContents(Job job)
    {
      
        // With no colour only the empty string is shown; otherwise the count and colour fill the
        // localized format.
        if (m_colour != string.Empty)
        {

            return string.Format(ScriptLocalization.Objectives.WITH_COLOUR, m_number, m_colour);
        }
      
        return m_colour.ToString();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        if(save.m_software == null) 
        { return false; }

        // Count the number of configs that pass our test
        int count = 0;

        // Get the colour we need for the current job
        Color desiredColour = Color.black;

        // The colour is read as "r,g,b" with values 0-255, e.g. "255,128,0" gives (1, 0.502, 0).
        if (m_colour != string.Empty)
        {
            var indexes = m_colour.Split(new char[] { ',' });


            // Only in the DLC does a malformed colour fall back to white; elsewhere too few parts
            // throws.
            if(GameController.IsElraTorDLC() && indexes.Length != 3)
            {
                Debug.LogErrorFormat("InstallLightsObjective:Unable to parse the colour in job. Will set to white [{0}] : [{1}]", job.GetDesc().m_id, m_colour);
                desiredColour = Color.white;
            }
            else
            {
                desiredColour.r = int.Parse(indexes[0]) / 255.0f;
                desiredColour.g = int.Parse(indexes[1]) / 255.0f;
                desiredColour.b = int.Parse(indexes[2]) / 255.0f;
            }
        }

        // Go through each light
        foreach (var lightId in save.m_software.m_LEDConfig.GetLights())
        {
            // Check whether it has an active config as we only want to include those lights that are not in "none" states.
            bool hasActiveConfig = false;

            // Go through the light configs and check if one of them passes the colour test (For mods or the standard game)
            if(m_colour != string.Empty)
            {
                bool hasPassingColour = false;

                foreach (var config in save.m_software.m_LEDConfig.GetConfig(lightId))
                {
                    hasActiveConfig = true;
                    // Colours must match exactly, so a value off by one step fails.
                    if (config.m_colour.Get() == desiredColour)
                    {
                        hasPassingColour = true;
                        break;
                    }
                }

                // Just because we have a light, doesn't mean it has a valid colour to pass the test
                if (hasPassingColour == false)
                {
                    continue;
                }
            }
            else
            {
                hasActiveConfig = save.m_software.m_LEDConfig.GetConfig(lightId).Count > 0;
            }

            // If we don't have any light configs at all, we'll count this as not having any lights installed at all
            if (hasActiveConfig == false)
            {
                continue;
            }

            // We have a light that passed all the tests, count it up!
            count++;
        }

        return count >= m_number;
    }
}
