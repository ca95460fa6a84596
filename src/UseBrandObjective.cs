/*
 * Asks for a number of new parts from one manufacturer. For random jobs, the manufacturer is drawn
 * from parts added between the start and finish computers. TestSatisifiedBy counts parts of that
 * brand not found in the start computer and stores the count, which GetObjectivePostText shows as
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class UseBrandObjective : Objective {
    private string m_manufacturer;
    private int m_numberOfParts;
    private int m_currentCount;

    public UseBrandObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        m_manufacturer = desc.GetSingleParam(forJob, ref m_invalid);
        m_numberOfParts = desc.GetTarget();
        // A target of zero is read as one part.
        if (m_numberOfParts == 0)
            m_numberOfParts = 1;
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        PartInstance[] startParts = start.GetAllParts().ToArray();
        // Only parts absent from the start computer and made by an official manufacturer are
        // candidates; with none, the job is invalid.
        PartInstance[] extraParts = finish.GetAllParts().Where(x => !startParts.Contains(x) && x.GetPart().IsOfficialManufacturer()).ToArray();
        if (extraParts.Length > 0) {
            m_manufacturer = extraParts.ChooseRandom().GetPart().m_manufacturer;
        } else {
            finish.MarkJobInvalid(this, string.Empty);
        }
    }

    public override string GetTagContents(Job job) {
        if(GameController.IsElraTorDLC())
        {
            // With that DLC the name is shown through a localization key built from its upper-case
            // form.
            string key = "Manufacturers/" + m_manufacturer.ToUpper();
            return key.Localized();
        }
        return m_manufacturer;
    }

    public override string GetObjectivePostText(Job job) {
        // Progress appears only when more than one part is needed, e.g. " (2/3)" for two of three;
        // the count is the one left by the last TestSatisifiedBy.
        return m_numberOfParts <= 1 ? string.Empty : string.Format(" ({0}/{1})", m_currentCount, m_numberOfParts);
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        IEnumerable<PartInstance> beforeParts = job.GetStartComputer().GetAllParts();
        IEnumerable<PartInstance> shippedParts = save.GetAllParts().Where(x => !beforeParts.Contains(x));
        // The brand match is an exact string comparison.
        m_currentCount = shippedParts.Count(x => m_manufacturer == x.GetPart().m_manufacturer);
        return m_currentCount >= m_numberOfParts;
    }
}
