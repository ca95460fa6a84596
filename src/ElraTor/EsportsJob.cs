/*
 * A Job extended with who sent it, which competitor it targets and how it is delivered. Generate
 * fills these before calling Init so the job is complete when Init runs. Its kind is read from the
 * descriptor's ID: the substrings SIDE_JOB and PHONE, matched case-insensitively, decide side,
 * phone and critical status and whether a PC must be returned. Tick keeps hidden objectives'
 * reveal state current on each call.
 */
using System;
using UnityEngine;

namespace ElraTor
{
    [Serializable]
    public class EsportsJob : Job
    {
        public enum JobDelivery
        {
            Default,
            Instant
        }

        [SerializeField] private StoryScheduleEventDesc.StoryEventFrom m_from;
        [SerializeField] private string m_fromID;
        [SerializeField] private string m_targetID;
        [SerializeField] private JobDelivery m_delivery;

        public JobDelivery DeliveryType { get { return m_delivery; } }

        public EsportsCompetitorDesc Target
        {
            // Looked up with warnings off, so a target ID the competitor registry does not know
            // gives null quietly.
            get { return string.IsNullOrEmpty(m_targetID) ? null : SceneOnlySingleton<EsportsStoryDLC>.Instance.Competitors.GetCompetitor(m_targetID, false); }
        }

        // The sender and target are set before Init, which already asks what kind of job it is.
        public static EsportsJob Generate(int _id, JobDesc _desc, StoryScheduleEventDesc.StoryEventFrom _from, string _fromID, string _targetID, JobDelivery _delivery)
        {
            EsportsJob job = new EsportsJob();
            job.m_from = _from;
            job.m_fromID = _fromID;
            job.m_targetID = _targetID;
            job.m_delivery = _delivery;
            job.Init(_desc, _id, CareerStatus.Get().GetToday(), null, EsportsStoryDLC.ShouldShowAllErrors());
            return job;
        }

        public bool IsASideJob()
        {
            // An ID containing side_job in lower case still matches.
            return m_desc.m_id.IndexOf("SIDE_JOB", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // A CEO's side job done well counts for its achievement.
        public override void OnCollected()
        {
            base.OnCollected();
            if (IsASideJob())
            {
                ESportsAchievements.CheckSideJob(this);
            }
        }

        public bool IsPhoneJob()
        {
            return m_desc.m_id.IndexOf("PHONE", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // The manager's story jobs drive the league; side and phone jobs are extras.
        public bool IsACriticalJob()
        {
            // An ID containing both substrings counts as a side job and a phone job, and so is not
            // critical.
            return !IsASideJob() && !IsPhoneJob();
        }

        // PCs built on the arena stage stay there, and phone jobs have no PC to hand back.
        public bool NeedsReturnPCObjective()
        {
            // Depends on the current scene at call time, so the same job can answer differently in
            // and out of the arena.
            return !IsPhoneJob() && !SceneOnlySingleton<EsportsStoryDLC>.Instance.IsCurrentSceneTheArena();
        }

        public StoryScheduleEventDesc.StoryEventFrom GetFromType()
        {
            return m_from;
        }

        public string GetFromAsNameNotEmail()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            if (!string.IsNullOrEmpty(m_fromID))
            {
                switch (m_from)
                {
                    case StoryScheduleEventDesc.StoryEventFrom.COMPETITOR:
                        EsportsCompetitorDesc competitor = story.Competitors.GetCompetitor(m_fromID, false);
                        if (competitor != null)
                        {
                            return competitor.GetLocalisedName();
                        }
                        break;
                    case StoryScheduleEventDesc.StoryEventFrom.SPONSOR:
                        EsportsSponsorDesc sponsor = story.Sponsors.GetSponsor(m_fromID, false);
                        if (sponsor != null)
                        {
                            return sponsor.GetLocalisedName();
                        }
                        break;
                    // Every other sender type is resolved as a team ID.
                    default:
                        EsportsTeamDesc team = story.Teams.GetTeam(m_fromID, false);
                        if (team != null)
                        {
                            return team.GetLocalisedName();
                        }
                        break;
                }
            }
            // An empty sender ID, or one no registry knows, falls back to GetFrom.
            return GetFrom();
        }

        // Hidden objectives are revealed from their reveal day on, or once the deadline has passed.
        public void Tick()
        {
            int today = CareerStatus.Get().GetToday();
            // The deadline flag is worked out over all objectives before any reveal, so every
            // objective sees the same flag; a limit of day 10 counts as passed only from day 11.
            bool pastDeadline = false;
            foreach (Objective objective in m_objectives)
            {
                TimeLimitObjective timeLimit = objective as TimeLimitObjective;
                if (timeLimit != null && today > timeLimit.GetTimeLimit())
                {
                    pastDeadline = true;
                }
            }
            foreach (Objective objective in m_objectives)
            {
                // Each objective ticks before its reveal status updates.
                objective.Tick();
                objective.GetEsportsObjective().UpdateRevealStatus(this, objective, today, pastDeadline);
            }
        }
    }
}
