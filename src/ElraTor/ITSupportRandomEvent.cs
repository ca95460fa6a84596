/*
 * Represents a scheduled story event whose Trigger produces no email and changes no state.
 */
using UnityEngine;

namespace ElraTor
{
    public class ITSupportRandomEvent : ITSupportStoryScheduleEventBase
    {
        public ITSupportRandomEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {
        }

        public override Email Trigger()
        {
            return null;
        }
    }
}
