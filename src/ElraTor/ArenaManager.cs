using System.Linq;
using PCBS;
using UnityEngine;

namespace ElraTor
{
    // The arena scene's presenter: plays the half-time, full-time and next-week shows for the story, keeps the
    // phone away while one runs, and times each set-up phase (from arriving or leaving a match to the next match).
    // The end-phase key moves the match day on: set-up, first half, half time, second half, full time, next week.
    public class ArenaManager : SceneOnlySingleton<ArenaManager>
    {
        enum Phase { SetUp, FirstHalf, HalfTime, SecondHalf, FullTime, NextWeek }

        const int c_likesPerObjective = 10;

        [SerializeField] ArenaFullTimeAnimation m_fullTime;
        [SerializeField] ArenaHalfTimeBackstageAnimation m_halfTime;
        [SerializeField] float m_halfLength = 120f;
        [SerializeField] GameObject m_teamChoice;

        Phase m_phase;

        bool m_halfTimeShowing;
        bool m_fullTimeShowing;
        bool m_inMatch;
        int m_setUpsDone;
        float m_setUpStart;

        void Start()
        {
            m_setUpStart = Time.time;
        }

        public bool IsPhoneAllowed()
        {
            return !m_halfTimeShowing && !m_fullTimeShowing;
        }

        public void ShowHalfTime(bool _show)
        {
            m_halfTimeShowing = _show;
            m_halfTime.Show(_show);
        }

        public void ShowFullTime()
        {
            ShowHalfTime(false);
            m_fullTimeShowing = true;
            m_fullTime.SetUpScreenDisplay();
            m_fullTime.Show();
            // The buttons to join another team are offered at the end of a league that has a choice of teams only.
            m_teamChoice.SetActive(SceneOnlySingleton<EsportsStoryDLC>.Instance.NeedToChangeTeam());
        }

        // Null means the story is over, which plays the end show.
        public void ShowNextWeek(EsportsGameDesc _nextGame)
        {
            m_fullTimeShowing = true;
            m_teamChoice.SetActive(false);
            m_fullTime.ShowNextWeekAnimation(_nextGame);
        }

        void Update()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            bool halfOver = (m_phase == Phase.FirstHalf || m_phase == Phase.SecondHalf) && story.Progression.PhaseTimer == 0f;
            if (PCBSInput.m_dlcEndPhase.IsDown() || halfOver)
            {
                EndPhase(story);
            }
            bool inMatch = GameController.Get().GetCurrentGameState() == GameState.DLC_ArenaState;
            if (inMatch == m_inMatch)
            {
                return;
            }
            m_inMatch = inMatch;
            if (inMatch)
            {
                // The first set-up is the arena build; later ones are fixes during the interval.
                ESportsAchievements.CheckCompleteArenaSetUp(Time.time - m_setUpStart, m_setUpsDone > 0);
                m_setUpsDone++;
            }
            else
            {
                m_setUpStart = Time.time;
            }
        }

        void EndPhase(EsportsStoryDLC _story)
        {
            GameController gc = GameController.Get();
            switch (m_phase)
            {
                case Phase.SetUp:
                case Phase.HalfTime:
                    if (gc.GetCurrentGameState() != GameState.WalkingState)
                    {
                        return;
                    }
                    ShowHalfTime(false);
                    gc.SetCurrentState(new ArenaState());
                    _story.StartPhaseTimer(m_halfLength);
                    m_phase = m_phase == Phase.SetUp ? Phase.FirstHalf : Phase.SecondHalf;
                    break;
                case Phase.FirstHalf:
                    _story.StartPhaseTimer(-1f);
                    gc.GoToPreviousState();
                    ShowHalfTime(true);
                    m_phase = Phase.HalfTime;
                    break;
                case Phase.SecondHalf:
                    _story.StartPhaseTimer(-1f);
                    PlayMatch(_story);
                    ShowFullTime();
                    m_phase = Phase.FullTime;
                    break;
                case Phase.FullTime:
                    // A league that ends with a choice of teams waits for the player to join one.
                    if (_story.NeedToChangeTeam())
                    {
                        return;
                    }
                    // Today's round is one past the rounds played; after joining a team its league's first round is next.
                    int next = _story.GetCurrentRound() + (_story.IsArenaDay(CareerStatus.Get().GetToday()) ? 2 : 1);
                    ShowNextWeek(_story.ShouldShowPodium() ? null : _story.Progression.CurrentEvent.GetGameForRound(next));
                    m_phase = Phase.NextWeek;
                    break;
                case Phase.NextWeek:
                    gc.GoToPreviousState();
                    _story.EndArenaDay();
                    m_phase = Phase.SetUp;
                    break;
            }
        }

        // The stage jobs' objectives decide today's round against the rival (all met wins, half met is a toss-up by
        // ability), the other teams' matches are simulated, and each competitor answers with thumbs; a happy one gives
        // a gift, a better one each time. A stage job counts for this match only: then it is done. The league's last
        // round ends with the manager's watch for a podium place.
        void PlayMatch(EsportsStoryDLC _story)
        {
            EsportsStoryDLC.EsportsProgression progression = _story.Progression;
            var gifts = progression.GetGiftData().Dictionary;
            EsportsGift.GiftLevel level;
            EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo total = new EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo();
            _story.Teams.EvaluateTeamPerformance();
            foreach (Job job in CareerStatus.Get().GetJobs().ToList())
            {
                EsportsJob esportsJob = job as EsportsJob;
                if (esportsJob == null || job.GetJobType() != JobDesc.Type.DLC1_SETUP)
                {
                    continue;
                }
                job.UpdateCompletion();
                foreach (EsportsObjective.EsportsObjectiveType giver in new[] { EsportsObjective.EsportsObjectiveType.MANAGER, EsportsObjective.EsportsObjectiveType.COMPETITOR, EsportsObjective.EsportsObjectiveType.SPONSOR })
                {
                    EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo score = EsportsPlayerScoring.ScoreObjectives(job, giver);
                    total.m_numObjectivesAvailable += score.m_numObjectivesAvailable;
                    total.m_numObjectivesCompleted += score.m_numObjectivesCompleted;
                    if (giver == EsportsObjective.EsportsObjectiveType.COMPETITOR && esportsJob.Target != null && score.m_numObjectivesAvailable > 0)
                    {
                        ESportsAchievements.CheckCompetitorLikes(score.m_numObjectivesCompleted * c_likesPerObjective);
                        EsportsPlayerScoring.HappinessLevel happiness = EsportsPlayerScoring.GetHappinessLevel(score);
                        if (happiness == EsportsPlayerScoring.HappinessLevel.UNHAPPY)
                        {
                            score.m_numObjectivesCompleted -= score.m_numObjectivesAvailable;
                        }
                        else if (happiness == EsportsPlayerScoring.HappinessLevel.HAPPY)
                        {
                            gifts[esportsJob.Target.ID] = gifts.TryGetValue(esportsJob.Target.ID, out level) ? (EsportsGift.GiftLevel)Mathf.Min((int)level + 1, (int)EsportsGift.GiftLevel.High) : EsportsGift.GiftLevel.Low;
                        }
                        _story.Conversations.SendThumbs(esportsJob.Target.ID, score);
                    }
                }
                job.OnDiscard();
            }
            EsportsTeamDesc ours = progression.CurrentTeam;
            EsportsTeamDesc rival = progression.GetCurrentRival();
            EsportsPlayerScoring.HappinessLevel result = EsportsPlayerScoring.GetHappinessLevel(total);
            bool won = result == EsportsPlayerScoring.HappinessLevel.HAPPY || (result == EsportsPlayerScoring.HappinessLevel.NEUTRAL && Random.Range(0f, ours.Ability + rival.Ability) < ours.Ability);
            progression.SetArenaScore(won ? 2 : result == EsportsPlayerScoring.HappinessLevel.UNHAPPY ? 0 : 1, won ? (result == EsportsPlayerScoring.HappinessLevel.HAPPY ? 0 : 1) : 2);
            progression.LeagueLikes += total.m_numObjectivesCompleted * c_likesPerObjective;
            int round = _story.GetCurrentRound() + 1;
            EsportsEventResults results = _story.Events.GetResults(progression.CurrentEvent);
            results.RecordMatch(round, won ? ours : rival, won ? rival : ours);
            results.SimulateRound(round);
            int place = results.GetLeagueTable().FindIndex(x => x.Team == ours);
            if (_story.ShouldShowPodium() && place < 3)
            {
                gifts[ours.ID] = (EsportsGift.GiftLevel)(2 - place);
            }
            ESportsAchievements.CheckGiftAchievements();
            ESportsAchievements.CheckPlayedAgainstAchievement(rival);
            ESportsAchievements.CheckMatchResultsAchievements(won);
        }
    }

    // The match itself: the player watches from the stage, and only the end-phase key moves on.
    public class ArenaState : State
    {
        public override GameState GetState()
        {
            return GameState.DLC_ArenaState;
        }

        public override void Tick()
        {
        }

        public override bool HandleExit()
        {
            return true;
        }
    }
}
