/*
 * Marks a list of BargainBasement shop items as last-chance on one scheduled day. The item ids
 * come from the event's comma-separated parameters. A caller polls TrySetItemsLastChance with the
 * current day, and the first call on the event's day flags every item through the scene's story
 * singleton and latches m_didHappen. Trigger separately builds a plain email from this event's id
 * and parameters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportBargainBasementLastChanceEvent : ITSupportStoryScheduleEventBase
    {
        protected List<string> m_items = new List<string>();
        protected bool m_didHappen;

        public ITSupportBargainBasementLastChanceEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {
            // With the wrong event type, parsing is skipped and m_items stays the empty list from
            // its initializer, so TrySetItemsLastChance later marks nothing.
            if (storyEventDesc.m_eventType != ITSupportStoryScheduleEventDesc.ITEventType.UNCLE_TIM_LASTCHANCE)
            {
                Debug.LogErrorFormat("BargainBasementLastChanceEvent: Wrong event type");
                return;
            }

            ParseParameters(storyEventDesc.m_parameters, out m_items);
        }

        public int DayOfEvent { get { return m_storyEventDesc.m_day; } }
        public bool DidHappen { get { return m_didHappen; } }

        /// <summary>
        /// Removes every space, then splits on commas, e.g. "a, b" gives a and b.
        /// </summary>
        private void ParseParameters(string _parameters, out List<string> _parts)
        {
            _parts = new List<string>();
            _parameters = _parameters.Replace(" ", string.Empty);
            _parts.AddRange(_parameters.Split(','));
        }

        /// <summary>
        /// Only an exact match with the event's day counts, so a later day returns false. Any call
        /// after the event has happened also returns false.
        /// </summary>
        public bool TrySetItemsLastChance(int _today)
        {
            if(m_didHappen)
            {
                return false;
            }

            if(_today == DayOfEvent)
            {
                foreach(string item in m_items)
                {
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetShop().SetItemLastChance(item);
                }

                m_didHappen = true;
                return true;
            }

            return false;
        }

        public override Email Trigger()
        {
            ITSupportEmailMessage email = new ITSupportEmailMessage(m_id, m_storyEventDesc.m_eventFrom.ID,
                m_storyEventDesc.m_parameters, CareerStatus.Get().GetToday(), null);

            return email;
        }
    }
}
