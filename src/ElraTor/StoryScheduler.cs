using System;
using UnityEngine;

namespace ElraTor
{
    // The weekly side of the esports story: the team's budget, the likes lost each week, and the
    // story jobs.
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
    
        // Sends each story job once: the stage set-up jobs in the arena, the others in the workshop.
        // The ID names the sender and, where it names a competitor, the job's target
        // (MANAGER_C_1A1: from the manager, for competitor C_1A1).
        public void IssueStoryJobs()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            EsportsTeamDesc team = story.Progression.CurrentTeam;
            if (CareerDesc.Get() == null || team == null)
            {
                return;
            }
            bool arena = story.IsCurrentSceneTheArena();
            CareerStatus career = CareerStatus.Get();
            foreach (JobDesc desc in CareerDesc.GetStoryJobs())
            {
                if ((desc.m_type == JobDesc.Type.DLC1_SETUP) != arena || CareerStatus.GetState().m_generatedJobs.Contains(desc.m_id))
                {
                    continue;
                }
                int split = desc.m_id.IndexOf('_');
                StoryScheduleEventDesc.StoryEventFrom from;
                if (split < 0 || !Enum.TryParse(desc.m_id.Substring(0, split), out from))
                {
                    from = StoryScheduleEventDesc.StoryEventFrom.MANAGER;
                }
                EsportsCompetitorDesc target = split < 0 ? null : story.Competitors.GetCompetitor(desc.m_id.Substring(split + 1), false);
                string fromID = team.ID;
                if (from == StoryScheduleEventDesc.StoryEventFrom.COMPETITOR && target != null)
                {
                    fromID = target.ID;
                }
                else if (from == StoryScheduleEventDesc.StoryEventFrom.SPONSOR && team.InitialSponsor != null)
                {
                    fromID = team.InitialSponsor.ID;
                }
                CareerStatus.GetState().m_generatedJobs.Add(desc.m_id);
                career.AddJob(EsportsJob.Generate(career.GetNextJobId(), desc, from, fromID, target == null ? null : target.ID, arena ? EsportsJob.JobDelivery.Instant : EsportsJob.JobDelivery.Default));
            }
        }
    }
}
