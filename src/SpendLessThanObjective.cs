/*
 * Caps the summed budget value of the job's new parts at a target. The limit is shown as the tag
 * and the current invoice after it.
 */
using System;
using System.Linq;

[Serializable]
public class SpendLessThanObjective : Objective {
    private int m_limit;

    public SpendLessThanObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        m_limit = desc.GetTarget();
    }

    private int GetInvoiceValue(Job job) {
        return job.GetNewParts().Sum(x => x.GetBudgetValue());
    }

    public override string GetDescription(Job job) {
        string baseDescription = ("Objectives/" + m_type.ToString()).Localized();
        // The localized text takes the limit as {0} and the current invoice total as {1}.
        string finalDescription = string.Format(baseDescription, GetTagContents(job), GetObjectivePostText(job));
        return finalDescription;
    }

    public override string GetObjectivePostText(Job job) {
        return GetInvoiceValue(job).ToCash();
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {

    }

    public override string GetTagContents(Job job) {
        return m_limit.ToCash();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        // The limit itself passes: a 500 limit with parts worth 200 and 300 sums to 500 and
        // succeeds.
        return GetInvoiceValue(job) <= m_limit;
    }
}
