using UnityEngine;

namespace ElraTor
{
    // The weekly side of the esports story: the team's budget and the likes lost each week.
    public class StoryScheduler : MonoBehaviour
    {
        // Day 0 (the start date) is a Monday.
        public static bool IsThursday(int _day)
        {
            return _day % 7 == 3;
        }

        public static bool IsMonday(int _day)
        {
            return _day % 7 == 0;
        }

        // Pays the week's budget (the easy one with the extra-budget aid) and takes the week's
        // punishment likes. The budget can be switched until the arena is entered.
        public void StartNewWeek()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            EsportsTeamDesc team = story.Progression.CurrentTeam;
            if (team == null)
            {
                return;
            }
            int round = story.GetCurrentRound();
            var easyMode = story.Progression.EasyModeData;
            CareerStatus.Get().AddCash(easyMode.ExtraBudget ? team.GetEasyBudget(round) : team.GetBudget(round));
            story.Progression.WeekBudgetWasEasy = easyMode.ExtraBudget;
            story.Progression.LeagueLikes -= team.GetPunishmentLikesForRound(round);
            easyMode.BudgetLocked = false;
        }

        // Switching the aid mid-week pays or takes back the difference for this week; the menu also
        // calls this with an unchanged setting.
        public void BudgetCheatChanged()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            EsportsTeamDesc team = story.Progression.CurrentTeam;
            bool extra = story.Progression.EasyModeData.ExtraBudget;
            if (team == null || extra == story.Progression.WeekBudgetWasEasy)
            {
                return;
            }
            story.Progression.WeekBudgetWasEasy = extra;
            int round = story.GetCurrentRound();
            int difference = team.GetEasyBudget(round) - team.GetBudget(round);
            if (extra)
            {
                CareerStatus.Get().AddCash(difference);
            }
            else
            {
                CareerStatus.Get().SpendCash(difference, true);
            }
        }
    }
}
