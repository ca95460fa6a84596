/*
 * Objective met when the summed budget values of the job's new parts reach the limit. The running
 * total is shown after the objective text, and the limit is shown as its tag.
 */
using System;
using System.Linq;

namespace ElraTor {
    [Serializable]
    public class EsportsSpendMoreThanObjective : Objective {
        private int m_limit;

        public EsportsSpendMoreThanObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
            m_limit = desc.GetTarget();
        }

        private int GetInvoiceValue(Job job) {
            return job.GetNewParts().Sum(x => x.GetBudgetValue());
        }

        public override string GetObjectivePostText(Job job) {
            return string.Format(" ({0})", GetInvoiceValue(job).ToCash());
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        }

        public override string GetTagContents(Job job) {
            return m_limit.ToCash();
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            // With a limit of 500, parts worth 300 and 250 sum to 550 and pass; a total equal to
            // the limit also passes.
            return GetInvoiceValue(job) >= m_limit;
        }
    }
}
