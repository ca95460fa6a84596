// The esports story's jobs, started from the main menu as the player does.
using System;
using System.IO;
using System.Linq;
using ElraTor;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;
using static Tests.WorkshopTests;

namespace Tests
{
    /// <summary>
    /// Each test gets a fresh game through Start, which first clears the Saves folder. xUnit builds
    /// one instance per test and calls Dispose after it, so one test's saves never reach the next.
    /// Story and StoryJob read the live singleton and career state on every call, so they follow
    /// scene loads made within a test.
    /// </summary>
    public class EsportsTests : IDisposable
    {
        /// <summary>
        /// Read anew on every access and never cached, so after a scene change the test sees the
        /// story instance of the scene now loaded.
        /// </summary>
        private static EsportsStoryDLC Story { get { return SceneOnlySingleton<EsportsStoryDLC>.Instance; } }

        // A new story in the starter workshop, past the difficulty menu and its last pop-up.
        private Game Start(params string[] _inMenu)
        {
            // Saves left by an earlier test are cleared before the game is made, so "PlayCareer
            // Esports" starts a new story instead of meeting an old save.
            Dispose();
            Game game = new Game();
            // Each game stores its preferences in a new GUID-named JSON file under the temp
            // folder, so difficulty toggles and other settings start unset in every test.
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            game.Do("click PlayCareer Esports", "wait 3s");
            // Difficulty-menu commands from the caller run here, between opening the story and
            // continuing, e.g. "toggle OnBudgetToggle" in E10 or "toggle OnTimerToggle" in E11.
            // With no arguments the menu's defaults are kept.
            game.Do(_inMenu);
            // OK closes the pop-up that follows the difficulty menu, leaving the player in the
            // starter workshop on day 0.
            game.Do("click OnContinuePressed", "click OK", "wait 2");
            return game;
        }

        // Ends days at the workshop door until the match day takes the story to the arena.
        private static void EndDays(Game _game, int _days)
        {
            // Each pass ends exactly one day, so the count maps straight onto the calendar. From
            // day 0, four passes reach day 4, the first match day. From day 5, after a match, six
            // passes reach the next round on day 11.
            for (int i = 0; i < _days; i++)
            {
                // Action on the door brings up the day's end and OnNextDay moves on. The three
                // seconds cover loading whatever scene the new day opens, which is the arena on
                // match days.
                _game.Do("look Door", "press Action", "wait 2", "click OnNextDay", "wait 3s");
            }
        }

        // The match day: the arena with its tutorial read.
        private static void ToArena(Game _game)
        {
            // Day 0 plus four day ends is day 4, the first league round (E15). This holds only
            // straight after Start; from any later day four ends would miss the match day.
            EndDays(_game, 4);
            // The two-second wait lets the arena's tutorial pop-up appear, and Dismiss closes it.
            _game.Do("wait 2s", "click Dismiss", "wait 1");
        }

        // A match day from its set-up to the full-time screen.
        private static void Match(Game _game)
        {
            // DLCEndPhase ends the phase in play without waiting for its clock. In E9 one press
            // starts the half, the clock's end brings half time, and two more presses reach full
            // time; here the second press ends the first half early instead. The match is scored
            // by the time full time shows, so stage jobs must be finished before this is called.
            _game.Do("wait 2s", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1");
        }

        // Next week's show, then the day ends in the team's workshop.
        private static void Home(Game _game)
        {
            // Valid only from the full-time screen that Match leaves. The first press shows next
            // week's game and the second loads the team's workshop on the next day, which E9 shows
            // as day 5 after the first match.
            _game.Do("press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 4s");
        }

        // Carries the stage job's PC from its delivery pad to a stage table, as the player does.
        private static void OnStage(Game _game, string _jobID, int _table)
        {
            // The pad is found by the job ID stored in the PC's status, not by the pad's name, so
            // any delivery pad can hold the job's PC. First throws if no pad holds it, for
            // instance when the PC has already been carried off.
            BenchSlot pad = Object.FindObjectsOfType<BenchSlot>().First(x => x.GetComputer() != null && x.GetComputer().m_status.jobID == StoryJob(_jobID).GetId());
            // SecondaryAction lifts the PC off the pad, and Action sets it down in the numbered
            // stage table's slot.
            _game.Do("look " + pad.name, "press SecondaryAction", "wait 1", "look StageTable" + _table + " Slot", "press Action", "wait 1");
            // An empty pad shows the PC really left it; a failed pick-up would leave the case in
            // the slot and stop the test here.
            Assert.Null(pad.GetCaseInSlot());
        }

        // Works on the PC at the stage table, past the bench's hints.
        private static void AtTable(Game _game, int _table)
        {
            // Action on the table's slot starts work on the PC that OnStage placed there.
            _game.Do("look StageTable" + _table + " Slot", "press Action", "wait 1");
            ReadHints(_game);
        }

        // The PC at the table plugged into the mains and switched on, until it has booted.
        private static void SwitchOn(Game _game, int _table)
        {
            // Connectors can only be used in cabling mode, so it is entered first.
            _game.Do("press CablingMode", "wait 1");
            LongPress(_game, "StageTable" + _table + " Slot/CASE_1(Clone)/PSUSlot/PSU_1(Clone)/Connector MAINS");
            // After the mains lead, the table's own POWER connector takes a plain Action, and the
            // case's power button starts the boot that the five seconds wait out.
            _game.Do("look StageTable" + _table + "/Connector POWER", "press Action", "wait 1", "look StageTable" + _table + " Slot/CASE_1(Clone)/PowerButton", "wait 1", "press Action", "wait 5s");
        }

        // The sponge chosen from the inventory's tools.
        private static void Sponge(Game _game)
        {
            // Hints are read both before and after the choice, because entering assembly mode and
            // picking the sponge can each bring up their own.
            ReadHints(_game);
            _game.Do("press AssemblyMode", "wait 1", "click Misc", "wait 2", "click Sponge/installBtn", "wait 1");
            ReadHints(_game);
        }

        // The action held on what is looked at until its long press is done.
        private static void LongPress(Game _game, string _on)
        {
            // One second of holding is enough for fitting parts and connecting leads. The spill in
            // E4 needs three seconds, so the tests hold on it directly rather than through this
            // helper.
            _game.Do("look " + _on, "hold Action", "wait 1s", "release Action", "wait 1");
        }

        /// <summary>
        /// Tests treat a found path as the object being present or shown, and a null as gone or
        /// hidden, as with the wiped spill in E4 or the stopped clock in E9.
        /// </summary>
        private static bool Active(string _path)
        {
            return Player.CommandRunner.Find(_path) != null;
        }

        private static Job StoryJob(string _id)
        {
            // Done jobs are searched as well as open ones, so a job still resolves after it has
            // finished and moved on, as when E3 checks STAGE_SETUP_1 reaching DONE. First throws
            // if the ID is in neither list.
            return CareerStatus.Get().GetJobs().Concat(CareerStatus.Get().GetDoneJobs()).First(x => x.GetDesc().m_id == _id);
        }

        public void Dispose()
        {
            // The whole Saves folder is deleted recursively. The existence check stops the first
            // call in a run from failing when nothing has been saved yet.
            if (Directory.Exists("Saves"))
            {
                Directory.Delete("Saves", true);
            }
        }

        [Fact]
        public void E1_NewStoryStartsWithTheFirstTeamAndContinuesFromItsSave()
        {
            using Game game = Start();
            Assert.Equal("Workshop_DLC1_Starter", Engine.ActiveScene);
            Assert.Equal("TEAM_A_1", Story.Progression.CurrentTeam.ID);
            Assert.Equal("LEAGUE_1", Story.Progression.CurrentEvent.ID);
            // Four day ends take day 0 to the first match day, which loads the arena.
            EndDays(game, 4);
            Assert.Equal("DLC1_Arena", Engine.ActiveScene);

            // The story is left for the main menu and resumed with Continue. No save is made by
            // hand in this test.
            game.Do("load MainMenu", "wait 2", "click ContinueCareer Esports", "wait 4s");
            Assert.Equal("DLC1_Arena", Engine.ActiveScene);
            // A resumed story no longer counts as new, and the day counter and team come back as
            // they were at the arena on day 4.
            Assert.False(Story.IsNewGame());
            Assert.Equal(4, CareerStatus.Get().GetToday());
            Assert.Equal("TEAM_A_1", Story.Progression.CurrentTeam.ID);
        }

        [Fact]
        public void E2_TablesGiveTeamsCompetitorsSponsorsGamesAndEvents()
        {
            using Game game = Start();
            EsportsTeamDesc team = Story.Teams.GetTeam("TEAM_B_2");
            // Budgets are looked up by round index. TEAM_B_2 has 800 at round 0, and the same 1100
            // is returned at round 3 and at round 9.
            Assert.Equal(new[] { 800, 1100, 1100 }, new[] { team.GetBudget(0), team.GetBudget(3), team.GetBudget(9) });
            Assert.Equal(20, Story.Teams.GetTeam("TEAM_C_3").GetPunishmentLikesForRound(1));
            Assert.Equal("Workshop_DLC1_Office", team.WorkshopScene);
            Assert.Equal("SPONSOR_2", team.InitialSponsor.ID);
            Assert.Equal("COMPANY_B_Logo_Small", team.LogoSmall.name);
            // Assert.Same compares by reference, so the competitor must resolve to the very team
            // object the table holds, not an equal copy.
            Assert.Same(team, Story.Teams.GetTeamFromCompetitor(Story.Competitors.GetCompetitor("C_2B1")));
            Assert.Equal("C_2B1_Face", Story.Competitors.GetCompetitor("C_2B1").Face.name);
            EsportsEventDesc league = Story.Events.GetEvent("LEAGUE_2");
            Assert.Equal("GAME_1", league.GetGameForRound(2).ID);
            // LEAGUE_2 has no game for round 4, and the lookup returns null rather than throwing.
            Assert.Null(league.GetGameForRound(4));
            // Order matters: in E9, "JoinTeam 2" picks the second entry here, TEAM_C_3.
            Assert.Equal(new[] { "TEAM_B_2", "TEAM_C_3" }, Story.Events.GetEvent("LEAGUE_1").EndLeagueTeamChoice.Select(x => x.ID));
        }

        [Fact]
        public void E3_StoryJobObjectivesAreCheckedHiddenOnesShowFromTheirDayAndABoughtKeyboardIsSwappedInOnStage()
        {
            using Game game = Start();
            // Buying goes through the office PC, so that PC is powered before the keyboard is
            // bought.
            PowerOfficePC(game);
            CareerTests.Buy(game, "Same Day", "KEYBOARD_2");
            Job job = StoryJob("MANAGER_C_1A1");
            // Objectives are read only after UpdateCompletion. The test calls it again after the
            // keyboard swap before reading the peripheral flag a second time.
            job.UpdateCompletion();
            Objective installGPU = job.GetObjectives().First(x => x.GetType() == Objective.Type.ESPORTS_DLC_INSTALL_SPECIFIC_PART);
            Objective keyboard = job.GetObjectives().First(x => x.GetType() == Objective.Type.ESPORTS_DLC_HAS_SPECIFIC_PERIPHERAL);
            // The hidden objective is picked by its esports objective reporting a hidden type, not
            // by an Objective.Type value like the other two.
            Objective lights = job.GetObjectives().First(x => x.GetEsportsObjective().IsHiddenObjectiveType());
            Assert.True(installGPU.IsSatisified());
            Assert.False(keyboard.IsSatisified());
            // On day 0 the hidden objective stays off the job's UI entirely. Two day ends later,
            // on day 2, it shows but only as optional.
            Assert.Equal(Objective.ObjectiveVisibilty.DoNotShow, lights.GetObjectUIVisibility(job));
            EndDays(game, 2);
            Assert.Equal(Objective.ObjectiveVisibilty.ShowAsVisibleButOptional, lights.GetObjectUIVisibility(job));

            // At the arena the manager's PC is carried to a stage table (placed once the team-PC pop-up is read), whose
            // keyboard is swapped for the bought one.
            EndDays(game, 2);
            game.Do("wait 2s", "click Dismiss", "wait 1");
            // The manager's PC goes to table 3. The Dismiss that follows reads the team-PC pop-up
            // that placing it brings up.
            OnStage(game, "MANAGER_C_1A1", 3);
            // The keyboard slot is opened with Action, and the bought "Gaming Keyboard" is
            // installed from its list, replacing the table's own keyboard.
            game.Do("wait 2s", "click Dismiss", "wait 1", "look StageTable3 Slot", "press Action", "wait 1", "look StageTable3/KeyboardsSlot", "wait 1", "press Action", "wait 2", "click Gaming Keyboard/installBtn", "wait 1");
            // The bought part's clone now sits in table 3's keyboard slot. The peripheral
            // objective counts as met only after completion is recomputed.
            Assert.True(Active("StageTable3/KeyboardsSlot/KEYBOARD_2(Clone)"));
            job.UpdateCompletion();
            Assert.True(keyboard.IsSatisified());
        }

        [Fact]
        public void E3_StageJobsAreMetAtTheTablesSoTheMatchIsWonAndTheHudShowsItsLikesOnceAndTheWeeksBudget()
        {
            using Game game = Start();
            ToArena(game);
            OnStage(game, "STAGE_SETUP_1", 1);
            AtTable(game, 1);
            SwitchOn(game, 1);
            Sponge(game);
            // The spill needs three seconds of held Action, longer than LongPress's one second. E4
            // shows that one second leaves it in place.
            game.Do("look Spill(Clone)", "hold Action", "wait 3s", "release Action", "wait 1");
            // Looked at, the PC's job panel checks its objectives.
            Assert.Contains("Required 3/3", game.Do("press Exit", "wait 1", "look StageTable1 Slot", "wait 1", "show JobStatus"));
            // Once its objectives are met the set-up job is FINISHED. It reaches DONE only later,
            // after the match it counts at, as asserted further down.
            Assert.Equal(Job.Status.FINISHED, StoryJob("STAGE_SETUP_1").GetStatus());

            // The competitor's PC came without its graphics card: one bought at the office PC goes in and is wired.
            CareerTests.Buy(game, "Same Day", "GPU_1");
            OnStage(game, "COMPETITOR_COMPETITOR_1", 2);
            AtTable(game, 2);
            // Both paths are given in full because a PC now sits on each of the two stage tables.
            // The GPU path names the clone that fitting the card will create in the board's first
            // PCI slot.
            const string pc = "StageTable2 Slot/CASE_1(Clone)", gpu = pc + "/MotherboardSlot/MB_1(Clone)/PCISlot1/GPU_1(Clone)";
            // The side panel comes off in disassembly mode so the card can be fitted.
            game.Do("press DisassemblyMode", "look " + pc + "/SidePanel", "press Action", "wait 1s");
            // The card is picked by its shop category and display name. The long press on the slot
            // path then fits it.
            CareerTests.Choose(game, "Graphics cards", "Radeon RX 560");
            LongPress(game, gpu);
            game.Do("press CablingMode", "wait 1");
            // The card's power lead runs from PSU connector 122 to the card's connector 011a.
            CareerTests.Cable(game, pc + "/PSUSlot/PSU_1(Clone)/Connector 122", gpu + "/Connector 011a");
            SwitchOn(game, 2);
            Assert.Contains("Required 2/2", game.Do("press Exit", "wait 1", "look StageTable2 Slot", "wait 1", "show JobStatus"));
            // Every objective met wins the match outright.
            Match(game);
            // With both stage jobs complete the score is 2-0. In E9, with one job of two done, the
            // match is lost 0-2.
            Assert.Contains("2-0", game.Do("show FullTime"));
            // The HUD's first two entries are cash and then likes: 1,330 and 55 after the win.
            Assert.Equal(new[] { "1,330", "55" }, game.Do("show LikesAndMoney").Take(2));
            Home(game);
            EndDays(game, 2);
            // After going home (day 5) and two more day ends (day 7), cash has risen by 600 to
            // 1,930 and likes have fallen by 10 to 45.
            Assert.Equal(new[] { "1,930", "45" }, game.Do("show LikesAndMoney").Take(2));
            // The set-up counted at its match, and is done: next week's match, with no stage job, adds no likes.
            Assert.Equal(Job.Status.DONE, StoryJob("STAGE_SETUP_1").GetStatus());
            // Four more day ends take day 7 to day 11, the next round.
            EndDays(game, 4);
            Match(game);
            // Only the likes entry is read. It stays at 45, so a set-up already counted at its own
            // match adds nothing at the next.
            Assert.Equal("45", game.Do("show LikesAndMoney")[1]);
        }

        [Fact]
        public void E4_StageJobsSpillIsWipedWithTheSpongeAndTheTableKeepsItsPCAndPeripheralsNextWeek()
        {
            using Game game = Start();
            ToArena(game);
            OnStage(game, "STAGE_SETUP_1", 1);
            AtTable(game, 1);
            // Once the PC is placed and worked on, the stage table has a spill in its spot.
            Assert.True(Active("StageTable1/SpillSpot/Spill(Clone)"));
            Sponge(game);
            // One second of holding with the sponge is not enough; the spill is still there.
            game.Do("look Spill(Clone)", "hold Action", "wait 1s");
            Assert.True(Active("StageTable1/SpillSpot/Spill(Clone)"));
            // Two more seconds, three in all, wipe the spill away.
            game.Do("wait 2s", "release Action", "wait 1");
            Assert.False(Active("StageTable1/SpillSpot/Spill(Clone)"));

            // Leaving the bench and playing out the match and the show takes the story home on day
            // 5.
            game.Do("press Exit", "wait 1");
            Match(game);
            Home(game);
            // The stage's PC waits at home on the pad that takes the stage table's place.
            Assert.True(Active("Stage Pad 1 Slot/CASE_1(Clone)"));
            // Six day ends take day 5 to day 11. The extra two-second wait lets the arena finish
            // loading before the checks.
            EndDays(game, 6);
            game.Do("wait 2s");
            Assert.Equal("DLC1_Arena", Engine.ActiveScene);
            // The PC is back on its stage table without the spill, and the four peripherals on the
            // table have been kept for the new week.
            Assert.True(Active("StageTable1 Slot/CASE_1(Clone)"));
            Assert.False(Active("StageTable1/SpillSpot/Spill(Clone)"));
            Assert.All(new[] { "KeyboardsSlot/KEYBOARD_1(Clone)", "MiceSlot/MOUSE_1(Clone)", "MousePadsSlot/MOUSEPAD_1(Clone)", "MonitorsSlot/MONITOR_1(Clone)" }, x => Assert.True(Active("StageTable1/" + x)));
        }

        [Fact]
        public void E5_PhoneOpensItsAppsGoesHomeAndPutsAway()
        {
            using Game game = Start();
            // The phone's state is read from its animator's base layer, index 0.
            Animator phone = GameObject.Find("Phone").GetComponent<Animator>();
            // The first use of the phone brings up the onboarding pop-up from E14, which Dismiss
            // closes before the phone is checked.
            game.Do("press DLCUsePhone", "wait 1", "click Dismiss", "wait 1");
            Assert.True(phone.GetCurrentAnimatorStateInfo(0).IsName("Maximised"));
            Assert.Equal(PCBS.GameState.DLC_UsingPhoneState, GameController.Get().GetCurrentGameState());
            game.Do("click OnAppIconPressed Settings", "wait 1");
            Assert.True(Active("SettingsScreen"));
            // The back button closes the Sports screen that was just opened.
            game.Do("click OnAppIconPressed Sports", "click OnBackButtonPressed", "wait 1");
            Assert.False(Active("SportsScreen"));
            // A second DLCUsePhone puts the phone away and gives control back to walking.
            game.Do("press DLCUsePhone", "wait 1");
            Assert.True(phone.GetCurrentAnimatorStateInfo(0).IsName("Minimised"));
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
        }

        [Fact]
        public void E6_SportsAppShowsTheLeagueBeforeItsFirstRoundTheTeamsAndTheGames()
        {
            using Game game = Start();
            // Opening the league list before any round is played checks that the first league and
            // its teams are listed from day 0.
            game.Do("press DLCUsePhone", "wait 1", "click Dismiss", "click OnAppIconPressed Sports", "click OnLeaguesButtonPressed", "wait 1");
            var league = game.Do("show Leagues");
            Assert.Contains("League 1", league);
            Assert.Contains("Alpha Gaming", league);
            game.Do("click OnBackButtonPressed", "click OnTeamsButtonPressed", "wait 1");
            Assert.Contains("A young team with big dreams.", game.Do("show SportsScreen"));
            // Next moves from the first team's page to the second.
            game.Do("click SportsScreen/Teams/OnNextButtonPress", "wait 1");
            Assert.Contains("A steady mid-table team.", game.Do("show SportsScreen"));
            // One Prev press from the games page's opening entry shows Star Racers.
            game.Do("click OnBackButtonPressed", "click OnGamesButtonPressed", "click SportsScreen/Games/OnPrevButtonPress", "wait 1");
            Assert.Contains("Star Racers", game.Do("show SportsScreen"));
        }

        [Fact]
        public void E7_FirstLookAtTheMonitorStartsTheWelcomeChatAnsweredWithAnEmojiThenMessengerIsLeft()
        {
            using Game game = Start();
            // Looking at the calendar, leaving it and then waiting five seconds brings in the
            // first message. The Vibrate animator being in its Vibrate state shows that the phone
            // buzzed.
            game.Do("look Calendar", "press Action", "wait 1", "press Exit", "wait 5s");
            Assert.True(GameObject.Find("Vibrate").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"));
            game.Do("press DLCUsePhone", "wait 1", "click Dismiss", "click OnAppIconPressed Messenger", "click Conversation(Clone)", "wait 1");
            var chat = game.Do("show MessengerScreen");
            Assert.Contains("Hi! Welcome to the team.", chat);
            Assert.Contains("Message me if you need anything.", chat);
            // The count waits three seconds and leaves out time-marker entries, so only real
            // messages make up the four.
            game.Do("click OnEmojiPressed 2", "wait 3s");
            Assert.Equal(1, Story.Progression.NumEmojisSent);
            Assert.Equal(4, Story.Conversations.GetConversation("TEAM_A_1").m_messages.Count(x => !(x is MobilePhoneConversationManager.TimeMarkerSinglePhoneMessage)));
            // Leaving Messenger (its hidden list rebuilt) leaves the phone free for the next app.
            game.Do("click OnHomeButtonPressed", "click OnAppIconPressed Sports", "wait 1");
            Assert.True(Active("SportsScreen"));
        }

        [Fact]
        public void E8_PhoneSettingsMuteAndStopTheVibrationOfNewMessages()
        {
            using Game game = Start();
            // Each toggle flips one flag in the story's easy-mode data, so both flags are set
            // after the two toggles.
            game.Do("press DLCUsePhone", "wait 1", "click Dismiss", "click OnAppIconPressed Settings", "toggle OnMuteChange", "toggle OnVibrateChange");
            Assert.True(Story.Progression.EasyModeData.m_phoneMuted);
            Assert.True(Story.Progression.EasyModeData.m_phoneVibrateDisabled);
            // Mute is turned back off but vibration stays disabled. The same calendar visit as in
            // E7 then brings a message in.
            game.Do("toggle OnMuteChange", "press DLCUsePhone", "wait 1", "look Calendar", "press Action", "wait 1", "press Exit", "wait 5s");
            Assert.False(Story.Progression.EasyModeData.m_phoneMuted);
            Assert.NotEmpty(Story.Conversations.Conversations);
            // A conversation has arrived, yet the Vibrate animator is not in its Vibrate state.
            // Vibration stayed off even though sound was back on.
            Assert.False(GameObject.Find("Vibrate").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"));
        }

        [Fact]
        public void E9_MatchDayPlaysHalvesHalfTimeFullTimeAndNextWeekThenGoesHomeAndTheLeaguesEndOffersATeamWhosePCsAreFound()
        {
            using Game game = Start();
            ToArena(game);
            // Only the competitor's PC goes on stage; STAGE_SETUP_1's PC stays on its pad, which
            // is why the match below is lost.
            OnStage(game, "COMPETITOR_COMPETITOR_1", 2);
            // The first press starts the half and puts the game in the arena state with its timers
            // showing.
            game.Do("press DLCEndPhase", "wait 1");
            Assert.Equal(PCBS.GameState.DLC_ArenaState, GameController.Get().GetCurrentGameState());
            Assert.True(Active("JobTimer/m_uiRoot") && Active("m_arenaTimerRoot"));
            // 121 seconds is just past the 120 that E11 shows the phase timer holding at the
            // start, so half time comes from the clock rather than from a press.
            game.Do("wait 121s");
            Assert.True(Active("HalfTime/m_root"));
            // At half time the player walks again.
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
            // The stopped clock is hidden: the phone shows the date again.
            Assert.False(Active("JobTimer/m_uiRoot") || Active("m_arenaTimerRoot"));
            Assert.True(Active("m_dateRoot"));
            // The full-time screen's first sound plays after 3.75 s.
            var log = game.Do("press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 4s");
            // No exception is logged on the way to full time.
            Assert.DoesNotContain(log, x => x.StartsWith("Exception"));
            Assert.False(Active("JobTimer/m_uiRoot"));
            // One stage PC of two is set up as asked: the match is lost, but its competitor is happy.
            var fullTime = game.Do("show FullTime");
            Assert.Contains("0-2", fullTime);
            // A lost match offers no team to join.
            Assert.False(Active("JoinTeam 1"));
            Assert.Contains(Story.Progression.GetCurrentRival().GetLocalisedName(), fullTime);
            EsportsEventResults results = Story.Events.GetResults(Story.Progression.CurrentEvent);
            // After one round every row of the league table shows one match played, and the
            // player's team has one loss.
            Assert.All(results.GetLeagueTable(), x => Assert.Equal(1, x.Played));
            Assert.Equal(1, results.GetLeagueTable().First(x => x.Team == Story.Progression.CurrentTeam).Losses);
            // The cast throws unless the competitor's last message is a thumbs-up. Its score info
            // counts the one objective met at table 2.
            var thumbs = (MobilePhoneConversationManager.OtherThumbsUpSinglePhoneMessage)Story.Conversations.GetConversation("COMPETITOR_1").m_messages.Last();
            Assert.Equal(1, thumbs.m_scoreInfo.m_numObjectivesCompleted);
            game.Do("press DLCEndPhase", "wait 1");
            // The next press shows the next-week screen with GAME_2's logo.
            Assert.Equal("GAME_2_LogoOnly", Player.CommandRunner.Find("FullTime/m_nextWeekGameLogo").GetComponent<RawImage>().texture.name);
            game.Do("press DLCEndPhase", "wait 4s");
            Assert.Equal("Workshop_DLC1_Starter", Engine.ActiveScene);
            // The last press goes home: the day after match day 4 is day 5.
            Assert.Equal(5, CareerStatus.Get().GetToday());

            // The league's last round: the day waits for a team to be chosen on the podium's screen.
            EndDays(game, 6);
            Match(game);
            Home(game);
            EndDays(game, 6);
            Match(game);
            // This time the first press after full time brings up the podium's team choice instead
            // of the next-week screen.
            game.Do("press DLCEndPhase", "wait 1");
            Assert.Equal("DLC1_Arena", Engine.ActiveScene);
            Assert.True(Active("JoinTeam 1"));
            // JoinTeam 2 picks the second team of LEAGUE_1's end choice, TEAM_C_3 (E2).
            log = game.Do("click JoinTeam 2", "wait 1");
            Assert.Equal("TEAM_C_3", Story.Progression.CurrentTeam.ID);
            // Log lines are collected across all the following steps, so the warning check covers
            // every one of them.
            log.AddRange(game.Do("press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 4s", "click Dismiss", "wait 1"));
            // The new team's workshop loads, and the story moves on to LEAGUE_2.
            Assert.Equal("Workshop_DLC1_TopTier", Engine.ActiveScene);
            Assert.Equal("LEAGUE_2", Story.Progression.CurrentEvent.ID);
            // The new team's first match finds each of its competitors' PCs, and no table warns on the way.
            EndDays(game, 6);
            log.AddRange(game.Do("wait 2s", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1"));
            // Exactly one evaluation per competitor PC of TEAM_C_3 is expected, in this order.
            Assert.Equal(new[] { "EvaluatePC for: PC_C_3C1", "EvaluatePC for: PC_C_3C2", "EvaluatePC for: PC_C_3C3" }, log.Where(x => x.StartsWith("EvaluatePC")));
            Assert.DoesNotContain(log, x => x.StartsWith("Warning"));
        }

        [Fact]
        public void E10_HudShowsCashAndLikesWithNegativeLikesAsNoneAndTheEasyBudgetLook()
        {
            using Game game = Start("toggle OnBudgetToggle");
            var hud = game.Do("show LikesAndMoney");
            // With the easy budget the cash reads 1,800. League likes of -5 are shown as 0 rather
            // than as a negative number.
            Assert.Contains("1,800", hud);
            Assert.Equal(-5, Story.Progression.LeagueLikes);
            Assert.Contains("0", hud);
            // The HUD's easy root is shown and its normal root hidden.
            Assert.True(Active("LikesAndMoney/m_easyRoot"));
            Assert.False(Active("LikesAndMoney/m_normalRoot"));
        }

        [Fact]
        public void E11_FrozenTimersHoldTheMatchClockAndTheBudgetLocksInTheArena()
        {
            using Game game = Start("toggle OnTimerToggle");
            // Freezing the timers also disables the no-cheats achievement.
            Assert.True(Story.Progression.EasyModeData.FreezeTimers);
            Assert.True(Story.Progression.EasyModeData.IsNoCheatsAchievementDisabled);
            ToArena(game);
            // In the arena the difficulty menu opens from the pause menu, and its budget toggle
            // can no longer be changed.
            game.Do("press Exit", "wait 1", "click dlcDifficultyButton", "wait 1");
            Assert.False(Player.CommandRunner.Find("OnBudgetToggle").GetComponent<Toggle>().interactable);
            game.Do("click OnContinuePressed", "press Exit", "wait 1", "press DLCEndPhase", "wait 5s");
            // After the match starts and five seconds pass, the phase timer still reads 120 and
            // the frozen marker is shown.
            Assert.Equal(120f, Story.Progression.PhaseTimer);
            Assert.True(Active("JobTimer/m_uiRoot/m_frozenRoot"));
        }

        [Fact]
        public void E12_AHappyCompetitorsGiftStandsOnTheShelfAtHome()
        {
            using Game game = Start();
            ToArena(game);
            // Only the competitor's PC is placed, which E9 shows is enough to leave its competitor
            // happy.
            OnStage(game, "COMPETITOR_COMPETITOR_1", 2);
            Match(game);
            Home(game);
            // The gift on the shelf is keyed by the competitor's ID. Neither the manager's ID nor
            // the team's has one.
            Assert.True(Active("GiftDisplayCase/COMPETITOR_1"));
            Assert.False(Active("GiftDisplayCase/C_1A1"));
            Assert.False(Active("GiftDisplayCase/TEAM_A_1"));
            // Looking at the gift shows who sent it, with the team and the league.
            Assert.Contains("Jo - Alpha Gaming (League 1)", game.Do("look COMPETITOR_1", "wait 1", "show"));
        }

        [Fact]
        public void E13_AchievementsCountEveryTeamsWatchAndOnlyTheSetUpTimesMet()
        {
            using Game game = Start();
            // Gift levels are written straight into the progression's gift data rather than earned
            // in play: high for TEAM_A_1 and low for TEAM_B_2.
            var gifts = Story.Progression.GetGiftData().Dictionary;
            gifts["TEAM_A_1"] = EsportsGift.GiftLevel.High;
            gifts["TEAM_B_2"] = EsportsGift.GiftLevel.Low;
            // The CEO's side job is named from its sender, and done well it counts when collected.
            EsportsJob side = (EsportsJob)StoryJob("CEO_SIDE_JOB_1");
            Assert.Equal(StoryScheduleEventDesc.StoryEventFrom.CEO, side.GetFromType());
            // Every objective is marked met by setting its m_satisfied field through Game.Set, so
            // collecting the job sees it done well without any play.
            side.GetObjectives().ForEach(x => Game.Set(x, "m_satisfied", true));
            side.OnCollected();
            Assert.True(Achievements.IsCompleted("DLC_ESPORTS_CEO_SIDE_JOB"));
            ToArena(game);
            // The phases are ended only after waiting 70 seconds, so the set-up counts as slow:
            // the slow achievement is granted and the fast one is not.
            game.Do("wait 70s", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1");
            Assert.True(Achievements.IsCompleted("DLC_ESPORTS_SETUP_SLOW"));
            Assert.False(Achievements.IsCompleted("DLC_ESPORTS_SETUP_FAST"));
            Assert.True(Achievements.IsCompleted("DLC_ESPORTS_GOLD_WATCH"));
        }

        [Fact]
        public void E14_OnboardingPopUpShowsOnceOnTheFirstPhoneUse()
        {
            using Game game = Start();
            game.Do("press DLCUsePhone", "wait 1");
            Assert.Contains("Messages from teams arrive on your phone.", game.Do("show OnboardingPopUp"));
            game.Do("click Dismiss", "wait 1");
            // Dismissing the pop-up records it as seen in the story's progression.
            Assert.True(Story.Progression.HasOnboardingMessageBeenSeen(OnboardingManager.OnboardingMessages.TUTORIAL_POPUP_PHONE));
            // Triggering the same message again after it has been seen shows nothing.
            Story.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_POPUP_PHONE);
            game.Do("wait 1");
            Assert.False(Active("OnboardingPopUp"));
        }

        [Fact]
        public void E15_CalendarHoldsTheLeagueRoundsOnFridays()
        {
            using Game game = Start();
            // Day indices count from 0, which the long date string shows as a Monday. Day 4 is
            // then the first Friday, and day 18, fourteen days later, is the Friday two weeks on.
            Calendar calendar = CareerStatus.Get().GetCalendar();
            // Only visible events are compared, so hidden entries on the same day do not affect
            // the check.
            Assert.Equal(new[] { "League 1: round 1" }, calendar.GetEventsOnDay(4).Where(x => x.IsVisible()).Select(x => x.GetDescription()));
            Assert.Equal(new[] { "League 1: round 3" }, calendar.GetEventsOnDay(18).Where(x => x.IsVisible()).Select(x => x.GetDescription()));
            // Day 25, the following Friday, has no visible event; E9 ends LEAGUE_1 with its round
            // on day 18.
            Assert.Empty(calendar.GetEventsOnDay(25).Where(x => x.IsVisible()));
            Assert.Equal("Monday, 04 May", calendar.GetLongDateString(0));
        }

        [Fact]
        public void E16_DebugMenuLoadsTheNextWorkshopAndTheArenaInEsportsMode()
        {
            using Game game = Start();
            // The debug menu's OnNextWorkshop loads the office workshop, and OnUniqueWorkshop
            // loads the arena. In both cases the game stays in esports mode.
            var log = game.Do("click OnNextWorkshop", "wait 3s");
            Assert.Equal("Workshop_DLC1_Office", Engine.ActiveScene);
            Assert.True(GameController.IsEsportsDLC());
            // Logs from both loads are kept together so the exception check covers each.
            log.AddRange(game.Do("click OnUniqueWorkshop", "wait 3s"));
            Assert.Equal("DLC1_Arena", Engine.ActiveScene);
            Assert.True(GameController.IsEsportsDLC());
            Assert.DoesNotContain(log, x => x.StartsWith("Exception"));
        }

        [Fact]
        public void E17_MatchEvaluatesTheCurrentTeamsPCs()
        {
            using Game game = Start();
            ToArena(game);
            // These are the same four presses as Match. Log lines starting with "EvaluatePC" name
            // each PC the match evaluates.
            var log = game.Do("press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1", "press DLCEndPhase", "wait 1");
            // Exactly the current team's two PCs and the competitor's are evaluated, in this
            // order.
            Assert.Equal(new[] { "EvaluatePC for: PC_C_1A1", "EvaluatePC for: PC_C_1A2", "EvaluatePC for: PC_COMPETITOR_1" }, log.Where(x => x.StartsWith("EvaluatePC")));
        }
    }
}
