/*
 * Requires the cables the player picked to match a material and colour, taken from the job
 * parameter or drawn at random from unlocked cable parts. The literal "Any" in either field drops
 * that condition from both the tag text and the check. For random jobs in the IT support DLC, a
 * build whose PSU has no modularity is rejected because its cables cannot be swapped.
 */
using System;
using System.Linq;

[Serializable]
public class CablesObjective : Objective
{
    private string m_material;
    private string m_colour;

    public CablesObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        string param = desc.GetSingleParam(forJob);

        if (string.IsNullOrEmpty(param))
        {
            // The random pick keeps to cable parts the player's kudos has unlocked, that are not
            // platform locked and whose DLC, if any, is installed.
            int level = CareerStatus.Get().GetKudos();
            var options = PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.CABLE && level >= x.m_kudosUnlock && !x.m_isPlatformLocked && (!x.m_isDLC || x.m_isDLCInstalled));
            var part = options.ChooseRandom() as PartDescCable;
            m_material = part.m_material;
            m_colour = part.m_colour;
        }
        else
        {
            // The parameter must be "material,colour"; without a comma, index 1 is out of range
            // and the constructor throws.
            var splitParams = param.Split(new char[] { ',' });

            m_material = splitParams[0];
            m_colour = splitParams[1];
        }
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        if (GameController.IsITSupportDLC() == true)
        {
            // A build without a PSU stays valid; only a PSU whose modularity is "None", in any
            // letter case, invalidates the job.
            var psuInstance = start.GetPart(PartDesc.Type.PSU);
            if (psuInstance == null)
            {
                return;
            }

            var psuPart = psuInstance.GetPart() as PartDescPSU;
            if (String.Equals(psuPart.m_modularity, "None", StringComparison.OrdinalIgnoreCase) == true)
            {
                UnityEngine.Debug.Log("CabledObjective:ConditionRandomComputer:Aborting job, the PC cannot have it's PSU cables changed");
                finish.MarkJobInvalid(this, string.Empty);
            }
        }
    }

    public override string GetTagContents(Job job)
    {
        string material = m_material != "Any" ? ("Cables/" + m_material).Localized() : string.Empty;
        // Colour may list alternatives split by '/', each localized and joined by spaces, e.g.
        // "Red/Black" gives the localized Cables/Red and Cables/Black; material comes before
        // colour when both are present.
        string colour = m_colour != "Any" ? string.Join(" ", m_colour.Split(new char[] { '/' }).Select(x => ("Cables/" + x).Localized()).ToArray()) : string.Empty;

        return colour != string.Empty ? (material != string.Empty ? material + " " + colour : colour) : material;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        var colours = m_colour.Split(new char[] { '/' });

        bool isChosen = false;

        foreach (var c in save.cablesInstalled)
        {
            if(c.m_playerChoice)
            {
                isChosen = true;
                var desc = PartsDatabase.GetDesc(c.m_desc) as PartDescCable;

                if (m_material != "Any" && desc.m_material != m_material)
                    return false;

                if (m_colour != "Any")
                {
                    bool passedOne = false;
                    // One substring match is enough, so a required "Red/Black" accepts a cable
                    // whose colour contains "Black".
                    foreach(var col in colours)
                    {
                        if(desc.m_colour.Contains(col))
                        {
                            passedOne = true;
                            break;
                        }
                    }

                    if (passedOne == false)
                    { return false; }
                }
            }
        }
        // Every player-chosen cable must pass and at least one must exist; cables the player did
        // not choose are ignored.
        if (isChosen == false)
        {
            return false;
        }

        return true;
    }
}
