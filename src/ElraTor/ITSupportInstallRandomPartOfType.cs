/*
 * Objective to install one randomly chosen part of a given type. ConditionComputer picks a part of
 * that type with quality at least that of the current part, testing candidates with SetPart.
 * ConditionRandomComputer then installs it in the finish computer. The choice is kept in
 * m_newPartID, which the tag, description and test all read.
 */
using System;
using System.Linq;

namespace ElraTor
{
    [Serializable]
    public class ITSupportInstallRandomPartOfType : Objective
    {
        private PartDesc.Type m_partType;
        private string m_newPartID;
        private bool m_isRandomJob;

        public ITSupportInstallRandomPartOfType(ObjectiveDesc desc, Job forJob) : base(desc)
        {
            m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(() => string.Empty, PartDesc.s_typeNames, m_desc.GetSingleParam(forJob, ref m_invalid));
        }

        public override void ConditionComputer(ComputerSave save)
        {
            // A missing current part leaves m_newPartID null. The log call gets !m_isRandomJob,
            // which is still false if ConditionRandomComputer has not run yet.
            PartInstance currentPart = RandomJobComputer.GetPart(save, m_partType);
            if (currentPart == null)
            {
                Job.LogPCOrJobError(!m_isRandomJob, "ITSupportInstallRandomPartOfType:ConditionComputer:No original part found");
                return;
            }

            var allParts = PartsDatabase.GetAllParts().Where(x => x.m_type == m_partType);

            // Equal quality counts, but the current part itself is excluded.
            var partsToChooseFrom = allParts.Where(x => x.GetQuality() >= currentPart.GetPart().GetQuality() && x.m_id != currentPart.GetPart().m_id);
            // Trial installs go into save.Clone() rather than save itself.
            ComputerSave cpuClone = save.Clone();

            //This loop is to try and prevent situations where choosing a part causes us to be missing another requirement.
            for (int i = 0; i < 5 && partsToChooseFrom.Any(); i++)
            {
                var desc = partsToChooseFrom.ChooseRandom();
                if (cpuClone.SetPart(m_partType, new PartInstance(desc.m_id)))
                {
                    m_newPartID = desc.m_id;
                    break;
                }
            }
            // Null here means there were no candidates or all five tries were refused;
            // ConditionRandomComputer then invalidates the job.
            if (m_newPartID == null)
            {
                Job.LogPCOrJobError(!m_isRandomJob, "ITSupportInstallRandomPartOfType:ConditionComputer:Unable to find a replacement part that fits");
            }
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
        {
            m_isRandomJob = !job.GetDesc().m_isStory;

            // A part is only picked when none is stored yet, so later calls reuse the earlier
            // choice.
            if (m_newPartID == null)
            {
                ConditionComputer(start);
            }

            if (m_newPartID == null || !finish.SetPart(m_partType, new PartInstance(m_newPartID)))
            {
                finish.MarkJobInvalid(this);
            }
        }

        public override string GetTagContents(Job job)
        {
            return PartsDatabase.GetDesc(m_newPartID).m_uiName;
        }

        public override string GetDescription(Job job)
        {

            string d = StringExt.Localized("Objectives/" + m_type.ToString(), true);
            // The localized text is a format string whose {0} receives the chosen part's UI name.
            var outputDesc = System.String.Format(d, GetTagContents(job));
            return outputDesc;
        }

        public override void UnlockReplaceableParts(ComputerSave save)
        {
            UnlockReplaceableParts(save, m_partType);
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            if (m_newPartID == null)
            {
                return false;
            }

            // Satisfied by that part id anywhere in the computer, not only in a slot of
            // m_partType.
            if (save.GetAllParts().Where(x => x.GetPartId() == m_newPartID).Count() > 0)
            {
                return true;
            }
            return false;
        }
    }
}
