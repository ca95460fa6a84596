/*
 * Turns a scheduled appraisal story event into an appraisal email dated with the career's current
 * day, carrying the event's id, sender id and raw parameter string, with null as the final
 * argument.
 */
namespace ElraTor
{
    public class ITSupportAppraisalEmailEvent : ITSupportStoryScheduleEventBase
    {
        public ITSupportAppraisalEmailEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {

        }

        public override Email Trigger()
        {
            ITSupportAppraisalEmailMessage email = new ITSupportAppraisalEmailMessage(m_storyEventDesc.m_id,
                m_storyEventDesc.m_eventFrom.ID, m_storyEventDesc.m_parameters, CareerStatus.Get().GetToday(), null);

            return email;
        }
    }
}
