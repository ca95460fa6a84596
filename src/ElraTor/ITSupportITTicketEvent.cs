using UnityEngine;

namespace ElraTor
{
    public class ITSupportITTicketEvent : ITSupportStoryEventWithJob
    {
        /// <summary>
        /// Set when Trigger adds the ticket's job.
        /// </summary>
        protected int m_dayOfEvent;
        protected bool m_didHappen;

        public ITSupportITTicketEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {
        }

        /// <summary>
        /// The ticket arrives as a job on the TikkIT board, not as an email: the job is the event's
        /// desc or the story job named by the parameters, and the event happens once.
        /// </summary>
        public override Email Trigger()
        {
            JobDesc desc = m_jobDesc ?? CareerDesc.GetJobDesc(m_storyEventDesc.m_parameters);
            if (!m_didHappen && desc != null)
            {
                CareerStatus.Get().AddJobForDLC2(ITSupportJob.Generate(CareerStatus.Get().GetNextJobId(), desc));
                m_dayOfEvent = CareerStatus.Get().GetToday();
                m_didHappen = true;
            }
            return null;
        }

        public int DayOfEvent { get { return m_dayOfEvent; } }
        public bool DidHappen { get { return m_didHappen; } }
    }
}
