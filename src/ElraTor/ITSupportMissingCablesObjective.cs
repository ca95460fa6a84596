/*
 * Objective that changes no computer, has an empty tag, and whose TestSatisifiedBy always returns
 * false, so that check can never complete it.
 */
using System;

namespace ElraTor
{
    [Serializable]
    public class ITSupportMissingCablesObjective : Objective
    {
        public ITSupportMissingCablesObjective(ObjectiveDesc desc, Job forJob) : base(desc) {}

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {}

        public override string GetTagContents(Job job)
        {
            return string.Empty;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            return false;
        }
    }
}
