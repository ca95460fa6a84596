/*
 * Objective met when the installed part of a configured type has "RGB" component lighting; it
 * leaves the start and finish computers unchanged.
 */
using System;

namespace ElraTor
{
    [Serializable]
    public class ITSupportInstallRGBPartObjective : Objective
    {
        protected string m_partId;
        private string m_refPart;
        private PartDesc.Type m_partType;

        public ITSupportInstallRGBPartObjective(ObjectiveDesc desc, Job forJob) : base(desc)
        {
            // GetSingleParam is called twice: the first result is stored as m_partId, and the
            // second is parsed against PartDesc.s_typeNames into the part type.
            m_partId = desc.GetSingleParam(forJob, ref m_invalid);
            m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(() => string.Empty, PartDesc.s_typeNames, desc.GetSingleParam(forJob, ref m_invalid));
        }

        public override string EliminateDupeParam()
        {
            return PartDesc.s_typeNames[(int)m_partType];
        }

        public override void UnlockReplaceableParts(ComputerSave save)
        {
            UnlockReplaceableParts(save, m_partType);
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {}

        public override string GetTagContents(Job job)
        {
            // Shows the localized name of the part type, not of a specific part.
            return StringExt.Localized("PartTypes/" + m_partType, true);
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            var _part = save.GetPart(m_partType);
            if (_part == null || m_refPart == string.Empty) { return false; }

            // m_refPart is overwritten with the installed part's id on every check.
            m_refPart = _part.GetPartId();
            var desc = PartsDatabase.GetPartFromID(m_refPart);
            if (desc == null) { return false; }

            // The match on "RGB" is exact and case-sensitive; any other lighting value fails.
            if (desc.m_componentLighting == "RGB") { return true; }
            return false;
        }
    }
}
