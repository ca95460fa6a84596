/*
 * Awake initialises the registries in dependency order and gives the stage workstations their save
 * indices. Start either sets up a new game or leaves that to a save load. SetProgression delivers
 * the loaded data and can arrive before or after Start. Each frame, Update counts down the phase
 * timer and ticks esports jobs. It also spots a change of day, which starts the week's story jobs
 * on Mondays and loads the arena on match days. EndArenaDay advances the day, then saves and loads
 * the team's workshop. The progression object is shared state that a load replaces as a whole.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElraTor
{
    // The esports story: its registries and holders, the save data, the weekly league with a match
    // in the arena every Friday, and the scene queries the objectives and UI use.
    public partial class EsportsStoryDLC : SceneOnlySingleton<EsportsStoryDLC>
    {
        /// <summary>
        /// Days whose number modulo 7 equals this are match days. StartWithTeam picks the first
        /// such day after today.
        /// </summary>
        private const int c_arenaWeekDay = 4;

        [SerializeField] private EsportsSponsors m_sponsors;
        [SerializeField] private EsportsCompetitors m_competitors;
        [SerializeField] private EsportsTeams m_teams;
        [SerializeField] private EsportsGames m_games;
        [SerializeField] private EsportsEvents m_events;
        [SerializeField] private MobilePhoneConversationManager m_conversations;
        [SerializeField] private OnboardingManager m_onboardingManager;
        [SerializeField] private EsportsAudio m_audio;
        [SerializeField] private EsportsConstantValues m_constants;
        [SerializeField] private ESportsSceneConfig m_debugSceneConfig;
        [SerializeField] private StoryScheduler m_storyScheduler;
        [SerializeField] private JobTimer m_jobTimer;
        [SerializeField] private PhoneController m_phoneController;

        [Header("Misc")]
        [SerializeField] private Color m_calendarColour = Color.cyan;
        [SerializeField] private string m_arenaScene = "DLC1_Arena";
        [SerializeField] private string m_starterScene = "Workshop_DLC1_Starter";
        [SerializeField] private bool m_standAloneTestScene;

        /// <summary>
        /// SetProgression replaces this whole object, so anything that holds it must notice the new
        /// reference; GiftDisplayCase compares references for this.
        /// </summary>
        private EsportsProgression m_progression = new EsportsProgression();
        private List<ExtendedWorkStation> m_stageWorkStations = new List<ExtendedWorkStation>();
        /// <summary>
        /// Set only by SetProgression. Start reads it to decide on new-game setup, so a save
        /// applied after Start arrives once SetUpNewGame has already run.
        /// </summary>
        private bool m_loadedFromSave;
        /// <summary>
        /// Tells SetProgression whether Start has already registered the stations. If so, a later
        /// load registers them again against the new data.
        /// </summary>
        private bool m_started;
        private bool m_moveCaseDialogueRequested;
        /// <summary>
        /// -1 until the first Update, which records today without treating it as a new day.
        /// </summary>
        private int m_lastDay = -1;

        public EsportsProgression Progression { get { return m_progression; } }
        public EsportsSponsors Sponsors { get { return m_sponsors; } }
        public EsportsCompetitors Competitors { get { return m_competitors; } }
        public EsportsTeams Teams { get { return m_teams; } }
        public EsportsGames Games { get { return m_games; } }
        public EsportsEvents Events { get { return m_events; } }
        public MobilePhoneConversationManager Conversations { get { return m_conversations; } }
        public OnboardingManager Onboarding { get { return m_onboardingManager; } }
        public EsportsAudio Audio { get { return m_audio; } }
        public EsportsConstantValues Constants { get { return m_constants; } }
        public ESportsSceneConfig DebugSceneConfig { get { return m_debugSceneConfig; } }
        public StoryScheduler StoryScheduler { get { return m_storyScheduler; } }
        public Color EsportsCalendarColour { get { return m_calendarColour; } }
        public bool IsStandAloneTestScene { get { return m_standAloneTestScene; } }
        public bool NewGameDialogueRequested { get; set; }

        // Also asked outside the esports story (career jobs), so it never creates the singleton.
        public static bool ShouldShowAllErrors()
        {
            // With no story present every error is shown; in the standalone test scene they are
            // not.
            return !InstanceExists || !_instance.IsStandAloneTestScene;
        }

        // Sponsors and competitors come first (teams look them up), then teams, then games and
        // the events, which refer to teams.
        protected override void Awake()
        {
            base.Awake();
            m_sponsors.Initialise();
            m_competitors.Initialise();
            m_teams.Initialise();
            m_games.Initialise();
            m_events.Initialise();
            // The stage stations get their save slots before their own Awake stores their peripherals.
            m_stageWorkStations = FindObjectsOfType<ExtendedWorkStation>().OrderBy(x => (int)x.m_benchID).ToList();
            // Because the list was sorted by bench ID first, index i refers to the same station on
            // every load, whatever order FindObjectsOfType returns.
            for (int i = 0; i < m_stageWorkStations.Count; i++)
            {
                m_stageWorkStations[i].SetIndex(i);
            }
            // A scene may have no job timer.
            if (m_jobTimer != null)
            {
                m_jobTimer.Initialise(this);
            }
        }

        private void Start()
        {
            m_started = true;
            RegisterStageWorkStations();
            // A loaded save or the standalone test scene skips new-game setup.
            if (!m_loadedFromSave && !m_standAloneTestScene)
            {
                SetUpNewGame();
            }
            // The arena locks the budget on every start. SetProgression does the same, because a
            // load brings a fresh settings object.
            if (IsCurrentSceneTheArena())
            {
                m_progression.EasyModeData.BudgetLocked = true;
            }
            if (!m_standAloneTestScene)
            {
                StartCoroutine(DelayedStart());
            }
        }

        // Lets the workshop settle (and a save load) before jobs and pop-ups arrive.
        private IEnumerator DelayedStart()
        {
            yield return new WaitForSeconds(0.11f);
            m_storyScheduler.IssueStoryJobs();
            m_onboardingManager.TriggerStartMessages();
        }

        private void SetUpNewGame()
        {
            int day;
            string teamID;
            // The debug scene config can force a start day and team. A day of 0 or less keeps the
            // calendar's current day.
            m_debugSceneConfig.GetForcedStartDayAndTeam(out day, out teamID);
            if (day > 0)
            {
                CareerStatus.Get().GetCalendar().SetToday(day);
            }
            StartWithTeam(m_teams.GetTeam(teamID));
            m_storyScheduler.StartNewWeek();
        }

        // The team's league starts on the first Friday after today, one round a week.
        private void StartWithTeam(EsportsTeamDesc _team)
        {
            EsportsEventDesc league = _team == null ? null : m_events.GetEventFromTeam(_team, m_progression.CurrentEvent);
            if (league == null)
            {
                Debug.LogError("EsportsStoryDLC:StartWithTeam:No team, or no league for it: " + (_team == null ? "null" : _team.ID));
                return;
            }
            m_progression.JoinTeam(_team);
            // Counting starts from tomorrow, so today is never chosen even if it is a match
            // weekday. Example: today 10 gives day 11 (11 % 7 = 4); today 11 steps through 12 to
            // 17 and lands on 18.
            int firstRound = CareerStatus.Get().GetToday() + 1;
            while (firstRound % 7 != c_arenaWeekDay)
            {
                firstRound++;
            }
            m_progression.CurrentEvent = league;
            m_progression.EventStartDay = firstRound;
            // Puts the league's first match on the career calendar.
            CareerStatus.Get().GetCalendar().ScheduleEsportsEvent(league, firstRound);
        }

        // Brings back each station's spill and peripherals from its save-data slot.
        private void RegisterStageWorkStations()
        {
            for (int i = 0; i < m_stageWorkStations.Count; i++)
            {
                m_stageWorkStations[i].RefreshData();
                m_stageWorkStations[i].SetUpPeripherals();
            }
        }

        public void SetProgression(EsportsProgression _progression)
        {
            m_progression = _progression;
            m_loadedFromSave = true;
            if (IsCurrentSceneTheArena())
            {
                m_progression.EasyModeData.BudgetLocked = true;
            }
            // If Start has not yet run, it will register the stations itself against this
            // progression.
            if (m_started)
            {
                RegisterStageWorkStations();
            }
        }

        public bool IsNewGame()
        {
            return !m_loadedFromSave;
        }

        public bool IsCurrentSceneTheArena()
        {
            return SceneManager.GetActiveScene().name == m_arenaScene;
        }

        public bool IsCurrentSceneTheStarter()
        {
            return SceneManager.GetActiveScene().name == m_starterScene;
        }

        // A round is played every seventh day from the league's start; the round played on a match
        // day counts from then on.
        public int GetCurrentRound()
        {
            EsportsEventDesc league = m_progression.CurrentEvent;
            if (league == null)
            {
                return 0;
            }
            // Example with start day 11: day 11 gives 0, days 12 to 18 give (1+6)/7 = 1 up to
            // (7+6)/7 = 1, and day 19 gives 2. On the k-th match day the round is k - 1, and it
            // rises the day after. The result is clamped to Rounds.
            int sinceStart = CareerStatus.Get().GetToday() - m_progression.EventStartDay;
            return Mathf.Clamp(sinceStart <= 0 ? 0 : (sinceStart + 6) / 7, 0, league.Rounds);
        }

        public bool IsArenaDay(int _day)
        {
            EsportsEventDesc league = m_progression.CurrentEvent;
            int sinceStart = _day - m_progression.EventStartDay;
            // True on the start day and every seventh day after it, for Rounds match days. With
            // start 11 and 3 rounds, the match days are 11, 18 and 25.
            return league != null && sinceStart >= 0 && sinceStart % 7 == 0 && sinceStart / 7 < league.Rounds;
        }

        // The league's last match day ends with the podium.
        public bool ShouldShowPodium()
        {
            int today = CareerStatus.Get().GetToday();
            // On the last match day the round is Rounds - 1: start 11, 3 rounds and day 25 give
            // (14+6)/7 = 2. IsArenaDay fails first when there is no event, so CurrentEvent is not
            // read when it is null.
            return IsArenaDay(today) && GetCurrentRound() == m_progression.CurrentEvent.Rounds - 1;
        }

        // After a league that offers a choice of teams, the player must pick one before the day ends.
        public bool NeedToChangeTeam()
        {
            if (!ShouldShowPodium())
            {
                return false;
            }
            EsportsTeamDesc[] choice = m_progression.CurrentEvent.EndLeagueTeamChoice;
            // A null or empty choice means the league offers no next team.
            return choice != null && choice.Length > 0;
        }

        // The full-time screen's buttons: the player joins a team by its place in the league's choice, once one is due.
        public void JoinTeam(int _choice)
        {
            EsportsTeamDesc[] choice = m_progression.CurrentEvent.EndLeagueTeamChoice;
            // Choices past the end of the list, or made when no choice is due, do nothing.
            if (NeedToChangeTeam() && _choice < choice.Length)
            {
                // Rejoining makes the new team current and replaces the current event with the
                // team's league, starting on the next match weekday.
                StartWithTeam(choice[_choice]);
                ESportsAchievements.CheckTeamJoinAchievements();
            }
        }

        // Ends the match day in the arena: the day advances, then the team's workshop is loaded. The
        // last league's final (no team to choose) ends the story.
        public void EndArenaDay()
        {
            // Awarded only at the final podium, where there is no team to choose, and only if no
            // cheat was ever recorded for this save.
            if (ShouldShowPodium() && !NeedToChangeTeam() && !m_progression.EasyModeData.IsNoCheatsAchievementDisabled)
            {
                ESportsAchievements.TriggerNoCheatAchievement();
            }
            StartCoroutine(EndArenaDayRoutine());
        }

        private IEnumerator EndArenaDayRoutine()
        {
            // Stops any running phase timer before leaving the arena.
            m_progression.PhaseTimer = -1f;
            yield return CareerStatus.Get().AdvanceDay(false);
            // Read after the day advances, so a team joined from the podium decides which workshop
            // loads.
            string workshop = m_progression.CurrentTeam.WorkshopScene;
            ESportsAchievements.CheckNewWorkshop(workshop);
            // A team without a workshop scene goes to the starter workshop.
            GoToScene(string.IsNullOrEmpty(workshop) ? m_starterScene : workshop);
        }

        private void GoToScene(string _scene)
        {
            // Saves the current game for the target scene, then loads it into that scene.
            WorkshopController.Get().slsys.SaveCurrentGameForDLC(_scene);
            PCBS.Singleton<LevelLoadPersistency>.Instance.LoadCurrentGame(_scene);
        }

        public void StartPhaseTimer(float _seconds)
        {
            m_progression.PhaseTimer = _seconds;
        }

        public bool TimerFrozenForEasyMode()
        {
            return m_progression.EasyModeData.FreezeTimers;
        }

        public ExtendedWorkStation FindStageWorkStationForJob(Job _job)
        {
            // Matches on the job ID held in the station's slot status. Destroyed stations and
            // stations without a slot are skipped.
            return m_stageWorkStations.FirstOrDefault(x => x != null && x.m_slot != null && x.m_slot.m_status.jobID == _job.GetId());
        }

        public ExtendedWorkStation FindStageWorkStationForCompetitorID(string _id)
        {
            // Checks every career esports job aimed at this competitor and returns the first one
            // that has a stage station. Returns null when none does.
            foreach (Job job in CareerStatus.Get().GetJobs())
            {
                EsportsJob esportsJob = job as EsportsJob;
                if (esportsJob != null && esportsJob.Target != null && esportsJob.Target.ID == _id)
                {
                    ExtendedWorkStation station = FindStageWorkStationForJob(job);
                    if (station != null)
                    {
                        return station;
                    }
                }
            }
            return null;
        }

        public Transform GetSpawnPosition(EsportsSpawnPosition.SpawnPosType _type)
        {
            return EsportsSpawnPosition.Find(_type);
        }

        public void PlayNewPhoneMessageSound()
        {
            EsportsProgression.EasyModeSettings settings = m_progression.EasyModeData;
            // Muting and vibration are separate: a muted phone can still vibrate, and the reverse.
            if (!settings.m_phoneMuted)
            {
                SoundPlayer.Get().Play2DSound(m_audio.m_newPhoneMessage);
            }
            if (!settings.m_phoneVibrateDisabled && m_phoneController != null)
            {
                m_phoneController.TriggerVibrate();
            }
        }

        public void RequestMoveCaseDialogue()
        {
            m_moveCaseDialogueRequested = true;
        }

        private void OnNewDay(int _today)
        {
            // A Monday starts a new week and issues its story jobs.
            if (StoryScheduler.IsMonday(_today))
            {
                m_storyScheduler.StartNewWeek();
                m_storyScheduler.IssueStoryJobs();
            }
            // Reaching a match day outside the arena loads the arena. If the player is already
            // there, nothing happens.
            if (IsArenaDay(_today) && !IsCurrentSceneTheArena())
            {
                GoToScene(m_arenaScene);
            }
        }

        private void Update()
        {
            // Easy mode's frozen timers hold their value. A timer that reaches 0 stays at 0, which
            // differs from -1 (no timer).
            if (m_progression.PhaseTimer > 0f && !TimerFrozenForEasyMode())
            {
                m_progression.PhaseTimer = Mathf.Max(0f, m_progression.PhaseTimer - Time.deltaTime);
            }

            // Esports jobs tick even in the standalone test scene, because the early return comes
            // after this.
            foreach (Job job in CareerStatus.Get().GetJobs())
            {
                (job as EsportsJob)?.Tick();
            }

            if (m_standAloneTestScene)
            {
                return;
            }
            m_onboardingManager.Tick();

            int today = CareerStatus.Get().GetToday();
            // Compared with the day seen on the previous frame. A jump of several days calls
            // OnNewDay once, with only the new day.
            int lastDay = m_lastDay;
            m_lastDay = today;
            if (lastDay >= 0 && today != lastDay)
            {
                OnNewDay(today);
            }

            // Dialogues wait until the player is walking about.
            if (GameController.Get().GetCurrentGameState() == PCBS.GameState.WalkingState)
            {
                // The new-game dialogue goes first. A pending moved-cases message waits until a
                // later frame.
                if (NewGameDialogueRequested)
                {
                    NewGameDialogueRequested = false;
                    InGameMenu.OpenDLCDifficultyOptions();
                }
                else if (m_moveCaseDialogueRequested)
                {
                    m_moveCaseDialogueRequested = false;
                    MessageBox.Show("Email/EMAIL_MOVED_CASES_SUBJECT".Localized(), "Email/EMAIL_MOVED_CASES_BODY".Localized(), null, false);
                }
            }
        }
    }
}
