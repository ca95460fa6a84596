/*
 * Passes when the summed budget value of the job's new parts stays within the job's budget plus a
 * grace percentage.
 */
using System;
using System.Linq;

[Serializable]
public class MeetBudgetObjective : Objective
{
    public MeetBudgetObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    { }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
    }

    public override string GetTagContents(Job job)
    {
        return job.m_budget.ToCash();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        int totalCost = job.GetNewParts().Sum(x => x.GetBudgetValue());
        // Integer maths truncates: with a budget of 1000 and a grace of 10, the limit is 1000 *
        // 110 / 100 = 1100.
        return totalCost <= job.m_budget * (100 + CareerConstants.s_budgetGracePercentage) / 100;
    }
}
