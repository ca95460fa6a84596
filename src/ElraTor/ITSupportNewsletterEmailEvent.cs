/*
 * Builds a newsletter email for a story event, with body and subject keys taken from the event id
 * and a fixed boss sender key.
 */
namespace ElraTor
{
    public class ITSupportNewsletterEmailEvent : ITSupportStoryScheduleEventBase
    {
        public ITSupportNewsletterEmailEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {

        }

        public override Email Trigger()
        {
            string from = "Staff/BOSS_EMAIL";
            string body = string.Format("Newsletter/{0}_BODY", m_storyEventDesc.m_id);
            string subject = string.Format("Newsletter/{0}_SUBJECT", m_storyEventDesc.m_id);

            // Passes explicit keys, so id N reads Newsletter/N_BODY and Newsletter/N_SUBJECT. The
            // remaining arguments are null.
            ITSupportEmailMessageExplicitIDs email = new ITSupportEmailMessageExplicitIDs(body, subject, from, null, 
                CareerStatus.Get().GetToday(), null, null);

            return email;
        }
    }
}
