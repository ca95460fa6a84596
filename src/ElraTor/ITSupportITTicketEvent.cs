using UnityEngine;

namespace ElraTor
{
    public class ITSupportITTicketEvent : ITSupportStoryEventWithJob
    {
        /// <summary>
        /// Never assigned in the code shown, so it keeps its default values.
        /// </summary>
        protected int m_dayOfEvent;
        protected bool m_didHappen;

        public ITSupportITTicketEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {
        }

        public int DayOfEvent { get { return m_dayOfEvent; } }
        public bool DidHappen { get { return m_didHappen; } }
    }
}
