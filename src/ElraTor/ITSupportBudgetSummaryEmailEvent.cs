/*
 * Builds the budget summary email for a scheduled story event from the event's id, sender id and
 * raw parameters, dated with the career's current day.
 */
namespace ElraTor
{
    public class ITSupportBudgetSummaryEmailEvent : ITSupportStoryScheduleEventBase
    {
        public ITSupportBudgetSummaryEmailEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {

        }

        public override Email Trigger()
        {
            // The keys follow Email/<id>_Body and Email/<id>_Subject, so id X gives Email/X_Body
            // and Email/X_Subject.
            string body = string.Format("Email/{0}_Body", m_storyEventDesc.m_id);
            string subject = string.Format("Email/{0}_Subject", m_storyEventDesc.m_id);

            ITSupportBudgetSummaryEmailMessage email = new ITSupportBudgetSummaryEmailMessage(m_storyEventDesc.m_id,
                m_storyEventDesc.m_eventFrom.ID, m_storyEventDesc.m_parameters, CareerStatus.Get().GetToday(), null);

            return email;
        }
    }
}
