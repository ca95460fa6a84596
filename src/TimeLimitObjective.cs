/*
 * Gives a job a deadline a number of working days after its creation day. Accepting a visible job
 * schedules a timeout in the career calendar. The tag shows the due date and how far away it is.
 * The check passes while today has not gone past that date, except that esports jobs also need
 * every visible objective met and the computer's status check passed.
 */
using System;

[Serializable]
public class TimeLimitObjective : Objective {
    private int m_days;
    private int m_creationDay;

    public TimeLimitObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        m_creationDay = forJob.GetCreationDay();
        m_days = desc.GetTarget();
    }

    public int GetTimeLimit() {
        // Recomputed through the calendar on each call from the creation day and the day count,
        // not stored.
        return CareerStatus.Get().GetCalendar().GetWorkingDaysAfter(m_creationDay, m_days);
    }

    public override void OnAccept(Job job) {
        // Hidden time limits schedule no timeout.
        if (!m_hidden)
            CareerStatus.Get().GetCalendar().ScheduleJobTimeOut(GetTimeLimit(),
                job.GetId(), job.GetSubject());
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {

    }

    public override string GetTagContents(Job job) {
        int dueDate = GetTimeLimit();
        Calendar cal = CareerStatus.Get().GetCalendar();
        int daysUntilDue = dueDate - cal.GetToday();
        string due = cal.GetDateString(dueDate, "d");
        // A collected job shows only the date; otherwise a word for how near the date is follows,
        // e.g. due on day 12 and viewed on day 10 gives the N-days text with 2.
        if (job.GetStatus() != Job.Status.COLLECTED) {
            due += " ";
            if (daysUntilDue < 0)
                due += I2.Loc.ScriptLocalization.Objectives.MISSED_DEADLINE;
            else if (daysUntilDue == 0)
                due += I2.Loc.ScriptLocalization.Objectives.TODAY;
            else if (daysUntilDue == 1)
                due += I2.Loc.ScriptLocalization.Objectives.TOMORROW;
            else
                due += string.Format(I2.Loc.ScriptLocalization.Objectives.N_DAYS, daysUntilDue);
        }
        return due;
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        bool inTime = CareerStatus.Get().GetCalendar().GetToday() <= GetTimeLimit();
        
        // esports
        ElraTor.EsportsJob esJob = job as ElraTor.EsportsJob;
        if(esJob != null)
        {
            int numSatisified = inTime ? 1 : 0; // start with time limit objective satisifed if in time
            // This count includes the time limit itself, whose share comes from the starting value
            // above while the loop skips it; hidden objectives are subtracted. E.g. a time limit,
            // one met visible objective and one hidden objective give 2 of 2 when in time.
            int numSatisfiables = job.GetObjectives().Count;
            inTime = false;
            bool HasReturnPCObjective = false;
            
            foreach (Objective o in job.GetObjectives())
            {
                // Checked before the time-limit skip so a return objective is noticed whatever its
                // type position.
                if (o.GetType() == Objective.Type.RETURN_PC)
                    HasReturnPCObjective = true;

                ElraTor.EsportsObjective esO = o.GetEsportsObjective();

                if (o.GetType() == Objective.Type.TIME_LIMIT)
                    continue;
                
                if(!o.IsHidden())
                {
                    if (o.IsSatisified())
                        ++numSatisified;
                }
                else
                    numSatisfiables--;
            }

            if(esJob.NeedsReturnPCObjective() && !HasReturnPCObjective)
                return false;
            else
            {
                string dummyFailMsg;
                // Even with all objectives met, the computer's own status check must pass; its
                // failure message is discarded.
                if (numSatisified == numSatisfiables && save.CheckStatus(out dummyFailMsg))
                    inTime = true;
            }
        }

        return inTime;
    }

    public override void FixForVersion(Job job, int version) {
        m_creationDay = job.GetCreationDay();
    }
}
