// Jobs of the career and free-build workshops, from the main menu: new, continue, load and save a career, free build,
// the pause menu, walking, tutorial hints, the calendar, the debug panels, lights and doors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the career and free-build workshops end to end through the player's own commands,
    /// each test starting from Start, which clears the Saves folder, gives the game a fresh prefs
    /// file and clicks a mode and workshop from the main menu. The helpers chain into longer
    /// scenarios: ReadHints dismisses tutorial message boxes, EndDay and PowerOfficePC call it
    /// first, and Saved builds a $2,000 career saved as "Mine". The Saves folder under the test
    /// binaries' directory is shared by all tests, so it is deleted before each game starts and
    /// again when the test class instance is disposed. Assertions read both printed UI listings and
    /// the game's singletons such as CareerStatus and GameController.
    /// </summary>
    public class WorkshopTests : IDisposable
    {
        // No saves are left for other tests.
        public void Dispose()
        {
            // xUnit disposes the class instance after each test, so the Saves folder goes even
            // when the test failed partway; the Game itself is disposed by each test's using.
            DeleteSaves();
        }

        internal static void DeleteSaves()
        {
            // "Saves" is a relative path, so the current directory is set to the same folder Game
            // uses before deleting.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            if (Directory.Exists("Saves"))
            {
                // Recursive, so the folder goes with every save file in it.
                Directory.Delete("Saves", true);
            }
        }

        // A fresh game (prefs and saves of its own) with the menu's mode started in the first workshop.
        internal static Game Start(string _play = "PlayCareer", string _workshop = "Workshop")
        {
            DeleteSaves();
            // A new temporary file per game, so prefs written by one test are never read by the
            // next.
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            Game game = new Game();
            // _play and _workshop are main menu button names; the three seconds of waiting come
            // before the caller's first command.
            game.Do("click " + _play, "click " + _workshop, "wait 3s");
            return game;
        }

        // The office PC comes wired and switched on by itself at the start; this waits for it to boot.
        internal static void PowerOfficePC(Game _game)
        {
            ReadHints(_game);
            _game.Do("wait 5s");
        }

        // The door out ends the day (once the tutorial hints in the way are read); the summary's button starts the next.
        internal static void EndDay(Game _game)
        {
            ReadHints(_game);
            // Aims at the door and uses it, then clicks the summary's next-day button and waits
            // for the new day.
            _game.Do("look Door", "wait 1", "press Action", "wait 1", "click OnNextDay", "wait 2s", "look");
        }

        internal static void ReadHints(Game _game)
        {
            // The loop body is empty and the header does the work: one "wait 1", then, while the
            // message box is showing, "click OK" and another wait, so hints that follow one
            // another are all dismissed.
            for (_game.Do("wait 1"); CommonUI.messageBox.gameObject.activeSelf; _game.Do("click OK", "wait 1"))
            {
            }
        }

        [Fact]
        public void NewCareerStartsInTheChosenWorkshop()
        {
            using Game game = Start();
            Assert.Equal("Workshop", Engine.ActiveScene);
            Assert.Contains("$1,000", game.Do("show PlayerStatus"));
            Assert.Equal(GameMode.CAREER, GameController.Get().m_gameMode);
            EndDay(game);
            ReadHints(game);
            game.Do("press Exit", "click mainMenuButton", "wait 3s", "click PlayCareer");
            // A new career starts with $1,000, and after a finished day, starting another career
            // from the menu warns about overwriting the save.
            Assert.Contains("Starting a new game overwrites this save.", string.Join("", game.Do("show MessageBox")));
        }

        [Fact]
        public void PauseMenuSavesRenamesAndOverwrites()
        {
            using Game game = Start();
            game.Do("press Exit", "click saveGameButton", "click NewSave(Clone)", "type enterSaveName Mine", "wait 1");
            // Into an empty Saves folder the new save goes to save1.binary, under the typed name.
            Assert.Equal("Mine", SaveLoadSystem.GetHeader("Saves/save1.binary").m_saveName);
            game.Do("click SaveGame(Clone)", "wait 1", "click AcceptOverwrite", "wait 2");
            Assert.Single(Directory.GetFiles("Saves", "save*.binary"));
            // Accepting the overwrite keeps one file, and the header no longer carries the name
            // "Mine".
            Assert.NotEqual("Mine", SaveLoadSystem.GetHeader("Saves/save1.binary").m_saveName);
        }

        [Fact]
        public void BackingOutOfAnOverwriteLeavesThatSaveAlone()
        {
            using Game game = Start();
            // After saving "One", clicking that save opens the overwrite prompt and Exit backs out
            // of it without accepting.
            game.Do("press Exit", "click saveGameButton", "click NewSave(Clone)", "type enterSaveName One", "wait 1", "click SaveGame(Clone)", "wait 1", "press Exit", "wait 1");
            game.Do("click NewSave(Clone)", "type enterSaveName Two", "wait 1", "click SaveGame(Clone)", "wait 1", "click AcceptOverwrite", "wait 2");
            Assert.Equal("One", SaveLoadSystem.GetHeader("Saves/save1.binary").m_saveName);
            // The backed-out save keeps "One", while the second save, overwritten after accepting,
            // no longer holds "Two".
            Assert.NotEqual("Two", SaveLoadSystem.GetHeader("Saves/save2.binary").m_saveName);
        }

        // A career with $2,000 saved as "Mine" from the pause menu, then back on the main menu.
        private static Game Saved()
        {
            Game game = Start();
            // The career debug panel is toggled on, $1,000 gained and toggled off, so the $1,000
            // start becomes $2,000 before saving.
            game.Do("gui Career debug", "gui Gain $1000", "gui Career debug", "press Exit", "click saveGameButton", "click NewSave(Clone)", "type enterSaveName Mine");
            game.Do("press Exit", "click mainMenuButton", "wait 3s");
            return game;
        }

        [Fact]
        public void ContinueOpensTheSavedCareer()
        {
            using Game game = Saved();
            game.Do("click ContinueCareer", "wait 4s");
            Assert.Equal("Workshop", Engine.ActiveScene);
            Assert.Contains("$2,000", game.Do("show PlayerStatus"));
        }

        [Fact]
        public void LoadMenuListsLoadsAndDeletesSaves()
        {
            using Game game = Saved();
            game.Do("click ShowLoadMenu", "wait 1");
            Assert.Contains("Mine", game.Do("show LoadMenu"));
            game.Do("click SaveGame(Clone)", "wait 4s");
            Assert.Equal(2000, CareerStatus.Get().GetCash());
            // Delete asks for confirmation, which Yes gives.
            game.Do("press Exit", "click mainMenuButton", "wait 3s", "click ShowLoadMenu", "wait 1", "click Delete", "click Yes", "wait 1");
            Assert.False(File.Exists("Saves/save1.binary"));
            Assert.DoesNotContain("Mine", game.Do("show LoadMenu"));
        }

        [Fact]
        public void OfficeEmailListsTheInboxAndReadsAMail()
        {
            using Game game = Start();
            PowerOfficePC(game);
            game.Do("press Action", "wait 1", "click E-mail", "click E-mail", "wait 1");
            List<Job> jobs = CareerStatus.Get().GetJobs();
            // Every job's subject appears among the lines the inbox prints.
            Assert.Subset(game.Do("show Inbox").ToHashSet(), jobs.Select(j => j.GetSubject()).ToHashSet());
            // Exactly one job is marked read after the clicks.
            Assert.Single(jobs, j => !j.IsUnread());
        }

        [Fact]
        public void FreeBuildHasEveryPartToolsSwitchAndTheWorkshopResets()
        {
            using Game game = Start("PlayFree");
            Assert.Equal(GameMode.FREEBUILD, GameController.Get().m_gameMode);
            // Free build's inventory holds parts such as CPU_5 from the start.
            Assert.Contains(CareerStatus.Get().GetInventory(), p => p.GetPartId() == "CPU_5");
            game.Do("press Exit", "click freebuildOptionsButton", "wait 1", "toggle Tool(Clone)");
            Assert.True(CareerStatus.Get().IsUpgradeActive("AutoConnect"));
            game.Do("click ResetFreebuild(Clone)", "click Yes", "wait 4s");
            Assert.Equal(GameMode.FREEBUILD, GameController.Get().m_gameMode);
            // The reset drops the AutoConnect tool switched on above, and the game stays in free
            // build.
            Assert.False(CareerStatus.Get().IsUpgradeActive("AutoConnect"));
            // With no case chosen the parts open on All, the category that only free build shows.
            Assert.Contains("[All] (disabled)", game.Do("press Inventory", "wait 2", "show Categories"));
        }

        [Fact]
        public void PauseMenuResumesAndChangesWorkshop()
        {
            using Game game = Start("PlayCareer", "Workshop_V2");
            game.Do("gui Career debug", "gui Gain $1000", "gui Career debug", "press Exit");
            Assert.Equal(PCBS.GameState.UI, GameController.Get().GetCurrentGameState());
            // The career pause menu has no free build options button.
            Assert.DoesNotContain("[freebuildOptionsButton]", game.Do("show InGameMenu"));
            game.Do("click resumeButton", "wait 1");
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
            game.Do("press Exit", "click changeWorkshopButton", "click Workshop", "wait 4s");
            Assert.Equal("Workshop", Engine.ActiveScene);
            // The cash gained before the pause carries over into the other workshop.
            Assert.Equal(2000, CareerStatus.Get().GetCash());
        }

        [Fact]
        public void PlayerWalksAndLooksAround()
        {
            using Game game = Start();
            Transform player = GameObject.FindWithTag("Player").transform;
            Vector3 from = player.position;
            game.Do("hold MoveY", "wait 1s", "release MoveY", "hold MouseX", "wait 10", "release MouseX");
            // Holding MoveY for a second moves the player more than one unit.
            Assert.True(Vector3.Distance(from, player.position) > 1f);
            Assert.NotEqual(0f, Camera.main.GetComponent<MouseLook>().rotationX);
        }

        [Fact]
        public void TutorialHintShowsOnceAtItsEvent()
        {
            using Game game = Start();
            game.Do("look Door", "wait 1", "press Action", "wait 1", "click OnNextDay", "wait 2s", "look");
            // The first use of the door raises this hint; EndDay then dismisses it and ends a day,
            // after which it is not shown again.
            Assert.Contains("Use the door to end the day.", game.Do("show MessageBox"));
            EndDay(game);
            Assert.DoesNotContain("Use the door to end the day.", game.Do("show"));
        }

        [Fact]
        public void DebugPanelsCheatAndListParts()
        {
            using Game game = Start();
            game.Do("gui Career debug", "gui Gain $1000", "wait 1");
            Assert.Equal(2000, CareerStatus.Get().GetCash());
            game.Do("gui Parts debug", "wait 1");
            Assert.Contains("Best possible computer", game.Do("show"));
        }

        [Fact]
        public void LightSwitchAndDoorWork()
        {
            using Game game = Start();
            game.Do("look LightSwitch", "wait 1", "press Action", "wait 1");
            // One press of the switch turns off both the career's light flag and the ceiling
            // light.
            Assert.False(CareerStatus.Get().IsLightOn());
            Assert.False(GameObject.Find("Ceiling Light").GetComponent<Light>().enabled);
            game.Do("look Door", "wait 1", "press Action", "wait 1");
            // Using the door opens the day summary with its next-day button.
            Assert.Contains("[OnNextDay]", game.Do("show DaySummary"));
        }
    }
}
