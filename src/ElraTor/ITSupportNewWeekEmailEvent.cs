/*
 * Creates the weekly email that carries a budget. The event's parameter string is parsed as an
 * integer once, at construction, then passed along with today's date and keys built from the event
 * id.
 */
using System;
using UnityEngine;

namespace ElraTor
{
    public class ITSupportNewWeekEmailEvent : ITSupportStoryScheduleEventBase
    {
        private int m_budget;

        public ITSupportNewWeekEmailEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {
            if (!Int32.TryParse(m_storyEventDesc.m_parameters, out m_budget))
            {
                Debug.LogErrorFormat("ITSupportBudgetEmailEvent:Unable to parse budget: [{0}] for event [{1}]",
                    m_storyEventDesc.m_parameters, m_storyEventDesc.m_id);
            }

            // A failed parse leaves m_budget at 0, so unparsable input logs here as well. Negative
            // values such as -50 also log.
            if(m_budget <= 0)
            {
                Debug.LogErrorFormat("ITSupportBudgetEmailEvent:Budget looks wrong: [{0}] for event [{1}]", m_budget, m_storyEventDesc.m_id);
            }
        }

        public override Email Trigger()
        {
            // The keys are upper-case: id N gives Email/N_BODY and Email/N_SUBJECT. The raw
            // parameter string travels alongside the parsed budget.
            return new ITSupportNewWeekEmail("Email/" + m_storyEventDesc.m_id + "_BODY", "Email/" + m_storyEventDesc.m_id + "_SUBJECT",
                m_storyEventDesc.m_eventFrom, m_storyEventDesc.m_parameters, CareerStatus.Get().GetToday(), m_budget);
        }
    }
}
