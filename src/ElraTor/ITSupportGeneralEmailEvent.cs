/*
 * Turns a scheduled story event into a plain email dated today, carrying the event's id, sender id
 * and raw parameter string, with null as the final argument.
 */
namespace ElraTor
{
    public class ITSupportGeneralEmailEvent : ITSupportStoryScheduleEventBase
    {
        public ITSupportGeneralEmailEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {

        }

        public override Email Trigger()
        {
            ITSupportEmailMessage email = new ITSupportEmailMessage(m_storyEventDesc.m_id, m_storyEventDesc.m_eventFrom.ID,
                m_storyEventDesc.m_parameters, CareerStatus.Get().GetToday(), null);

            return email;
        }
    }
}
