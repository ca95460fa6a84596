/*
 * Applies one story unlock when its scheduled event fires, chosen by the event's parameter string
 * stored at construction. Trigger sets the matching flag on the story progression's unlock data
 * and returns no email.
 */
using UnityEngine;

namespace ElraTor
{
    public class ITSupportUnlockEvent : ITSupportStoryScheduleEventBase
    {
        private string m_unlockType;

        public ITSupportUnlockEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc) : base(id, storyEventDesc)
        {
            m_unlockType = storyEventDesc.m_parameters;
        }

        public override Email Trigger()
        {
            // Matching is exact and case-sensitive, so a string not listed here changes nothing.
            switch(m_unlockType)
            {
                case "MOTHERSHIP":
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().MothershipUnlocked = true;
                    break;
                case "UNCLE_TIM":
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().BargainBasementUnlocked = true;
                    break;
                case "SELL_PC":
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().PCSellingUnlocked = true;
                    // Records the unlock day first, then schedules the sell event on the calendar
                    // unless the debug scene config already has shop apps unlocked.
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().DayPCSellingWasUnlocked = CareerStatus.Get().GetToday();
                    if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked)
                    {
                        CareerStatus.Get().GetCalendar().ScheduleDLC2SellEvent();
                    }
                    break;
                case "WORKSHOP_2":
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().Workshop2Unlocked = true;
                    break;
                case "WORKSHOP_3":
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().Workshop3Unlocked = true;
                    break;
                case "TABLET":
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().TabletUnlocked = true;
                    break;
            }

            return null;
        }
    }
}
