// Jobs of the start and the menus, from the main menu as the player has it: each in a clean save folder and prefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Crosstales.Radio;
using ElraTor;
using I2.Loc;
using PCBS;
using Player;
using Razer;
using RazerSignIn;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary save folder
    /// and prefs file, set up in the constructor and removed in Dispose. The tests still share
    /// static state (engine, input, prefs path), which is why Game.cs turns off parallel test runs.
    /// </summary>
    public sealed class MainMenuTests : IDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits with no dashes, so each instance has a folder name that
        /// no other test uses.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "menu" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Both paths are set here, before the test builds any Game, because booting the menu reads
        /// the prefs and saves from them.
        /// </summary>
        public MainMenuTests()
        {
            Directory.CreateDirectory(m_dir);
            // The prefs file sits beside the folder, not inside it, so Dispose deletes it
            // separately after the folder.
            PlayerPrefs.FilePath = m_dir + ".json";
            SaveLoadSystem.s_saveDir = m_dir;
        }

        /// <summary>
        /// Resets input prefs and puts the save folder back to the relative "Saves", which resolves
        /// against the base directory that Game sets. Only then are this test's folder and prefs
        /// file deleted.
        /// </summary>
        public void Dispose()
        {
            PCBSInput.ResetPrefs();
            SaveLoadSystem.s_saveDir = "Saves";
            Directory.Delete(m_dir, true);
            File.Delete(m_dir + ".json");
        }

        // A save as the game writes its header (the load menu reads no more), written _age minutes ago.
        private void Save(string _file, GameMode _mode, int _age, string _scene = "Workshop_V2", string _name = "", int _kudos = 0, int _cash = 0, params string[] _pcs)
        {
            string path = Path.Combine(m_dir, _file);
            // The stream is closed before the write time is set, because the flush on close would
            // move the time back to now.
            using (FileStream fs = File.Create(path))
            {
                // Version fields are the same in every header written here. The load test passes
                // two empty PC names and later expects two PC lines in the tree.
                new BinaryFormatter().Serialize(fs, new SaveGameHeader { m_version = 666, m_gameMode = _mode, m_scene = _scene, m_saveName = _name, m_kudos = _kudos, m_cash = _cash, m_workbenchPCs = _pcs, m_appVersionMajor = 1, m_appVersionMinor = 13 });
            }
            // The age orders the saves. In the Continue test, ages 20, 10 and 1 make save2 the
            // newest career save; the freebuild save, though newer, belongs to another mode.
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-_age));
        }

        // The workshops are built by their own scene builders: here they open empty, as far as the menus take the game.
        private static void Workshops(params string[] _scenes)
        {
            foreach (string scene in _scenes)
            {
                // Each scene gets a builder that adds nothing, so loading it simply leaves that
                // name as the active scene, which is what LoadsThroughLoadingScreen checks.
                Engine.RegisterScene(scene, () => { });
            }
        }

        // The loading screen covers the menu with input off, then the scene opens and input comes back.
        private static void LoadsThroughLoadingScreen(Game _game, string _scene)
        {
            // One second in, the loading screen is up: input is off and the main menu is still the
            // active scene.
            _game.Do("wait 1s");
            Assert.False(PCBSInput.m_isInputEnabled);
            Assert.Equal(SceneBuilders.MainMenu, SceneManager.GetActiveScene().name);
            // Four more seconds are enough here for the load to finish and input to come back.
            _game.Do("wait 4s");
            Assert.Equal(_scene, SceneManager.GetActiveScene().name);
            Assert.True(PCBSInput.m_isInputEnabled);
        }

        [Fact]
        public void MenuShowsThemedWithTheVersionAndWhatsNewOncePerText()
        {
            using (Game game = new Game())
            {
                List<string> screen = game.Do("show");
                // The shown menu has a line with the platform tag and the application version.
                Assert.Contains(screen, l => l.Contains("x64 " + Application.version));
                Assert.NotNull(CommandRunner.Find("WhatsNew"));
                // Closing the WhatsNew panel first lets the context button be clicked; the IT
                // context then changes the title's colour.
                game.Do("click Close", "click SetContext IT");
                Assert.NotNull(CommandRunner.Find("Context IT"));
                Assert.Equal(new Color(0.2f, 0.6f, 1f), CommandRunner.Find("Title").GetComponent<UnityEngine.UI.Text>().color);
            }
            // What a run of the player (README's command) stored for this text: the next run, in another process, reads the same.
            Assert.Equal(-721221744, PlayerPrefs.GetInt("LastWhatsNewHash"));
            // Disposing the first Game reset the engine but kept this test's prefs file, so the
            // second boot finds the stored hash and does not open WhatsNew.
            using (Game game = new Game())
            {
                Assert.Null(CommandRunner.Find("WhatsNew"));
            }
        }

        [Fact]
        public void NewCareerWarnsOfTheAutosaveThenLoadsTheChosenWorkshop()
        {
            // A career autosave is what makes PlayCareer show the new-game warning.
            Save("auto.binary", GameMode.CAREER, 1);
            using Game game = new Game();
            Workshops("Workshop");

            Assert.Contains(ScriptLocalization.Menu.NewGameWarning, game.Do("click PlayCareer", "show MessageBox"));
            // Yes accepts the warning, then the workshop is chosen from the selection.
            game.Do("click Yes", "click Workshop");

            LoadsThroughLoadingScreen(game, "Workshop");
            // A new career carries no save name, unlike Continue and Load, which pass the save's
            // path.
            Assert.Null(LevelLoadPersistency.Instance.SaveName);
        }

        [Fact]
        public void ContinueLoadsTheNewestSaveOfTheMode()
        {
            Save("save1.binary", GameMode.CAREER, 20, "Workshop_V2");
            Save("save2.binary", GameMode.CAREER, 10, "Workshop");
            Save("freebuild1.binary", GameMode.FREEBUILD, 1, "Workshop_V2");
            using Game game = new Game();
            Workshops("Workshop");

            game.Do("click ContinueCareer");

            LoadsThroughLoadingScreen(game, "Workshop");
            // The expected name joins the folder and file with a forward slash rather than
            // Path.Combine, matching how the name is built.
            Assert.Equal(m_dir + "/save2.binary", LevelLoadPersistency.Instance.SaveName);
        }

        [Fact]
        public void LoadMenuListsTheModesSavesDeletesOneAfterAskingAndLoadsOne()
        {
            // Only save1 has workbench PCs (two, both unnamed), a kudos value and cash; save2 is
            // named Gone so its removal can be seen later.
            Save("save1.binary", GameMode.CAREER, 20, "Workshop", "Old bench", 120, 1500, "", "");
            Save("save2.binary", GameMode.CAREER, 10, "Workshop", "Gone");
            Save("ESports_save1.binary", GameMode.DLC_ESPORTS, 1, "Workshop_DLC1_Starter", "Team");
            using Game game = new Game();
            Workshops("Workshop");

            List<string> rows = game.Do("click ShowLoadMenu", "show LoadMenu");
            // Only career saves are listed, newest first: Gone (10 minutes old) before Old bench
            // (20); the esports save is left out.
            Assert.Equal(new[] { "Gone", "Old bench" }, rows.Where(r => r == "Gone" || r == "Old bench" || r == "Team"));
            // The date row is the file's write time in the current culture's default format.
            Assert.Contains(File.GetLastWriteTime(Path.Combine(m_dir, "save1.binary")).ToString(), rows);
            Assert.Contains("2", rows);
            // Cash gets a thousands separator, so 1500 shows as 1,500.
            Assert.Contains("1,500", rows);
            // Two tree lines start with PC, one for each workbench entry of save1.
            Assert.Equal(2, game.Do("tree LoadMenu").Count(l => l.Trim().StartsWith("PC")));

            // Delete acts on the first row, save2; answering No keeps its file.
            game.Do("click Delete", "click No");
            Assert.True(File.Exists(Path.Combine(m_dir, "save2.binary")));
            // After Yes and a wait, the file is gone and its row no longer shows.
            game.Do("click Delete", "click Yes", "wait 1");
            Assert.False(File.Exists(Path.Combine(m_dir, "save2.binary")));
            Assert.DoesNotContain("Gone", game.Do("show LoadMenu"));

            // With save2 gone, the first cloned save row is save1's, as the final path check
            // confirms.
            game.Do("click SaveGame(Clone)");
            LoadsThroughLoadingScreen(game, "Workshop");
            Assert.Equal(m_dir + "/save1.binary", LevelLoadPersistency.Instance.SaveName);
        }

        [Fact]
        public void HowToBuildAPCLoadsItsSceneThroughTheLoadingScreen()
        {
            using Game game = new Game();

            game.Do("click howToBuildAPC");

            LoadsThroughLoadingScreen(game, "HowToBuildAPC_V2");
            // The loaded scene runs in the how-to-build mode, and a screenshot of the main menu is
            // kept for it.
            Assert.Equal(GameMode.HOW_TO_BUILD_A_PC, GameController.Get().m_gameMode);
            Assert.NotNull(LevelLoadPersistency.Instance.MainMenuScreenshot);
            // The pause menu of this mode: no save and no change of workshop; then the inventory with its panel switcher.
            Assert.Equal(new[] { "[resumeButton]", "[mainMenuButton]" }, game.Do("press Exit", "show InGameMenu").Where(l => l.EndsWith("Button]")));
            // Resume closes the pause menu so that the Inventory press reaches the game.
            game.Do("click resumeButton", "press Inventory");
            Assert.Contains("[x] InventoryTab", game.Do("show PanelSwitcher"));
        }

        [Fact]
        public void OptionsApplyIntoThePrefsAndBackWithChangesAsksFirst()
        {
            using Game game = new Game();
            // A clean prefs file shows the default look sensitivity of 15.
            Assert.Contains("lookSens = 15", game.Do("click Options", "wait 1", "show Options"));

            game.Do("select m_language 1", "select quality 2", "select screenResolution 2", "toggle fullscreen", "toggle vsync", "toggle invertY", "toggle tooltips",
                "slide lookSens 20", "slide cursorSens 2", "slide zoomSens 0.5", "slide musicVolume 0.4", "slide soundVolume 0.3", "toggle hideTabletWhenMinimised");
            // Back with unapplied changes asks first. No keeps the menu open so that apply can
            // store the changes, and the next back closes it without asking.
            Assert.Contains(ScriptLocalization.Menu.DiscardChangesBody, game.Do("click back", "show MessageBox"));
            game.Do("click No", "click apply", "click back");

            Assert.Null(CommandRunner.Find("HUD/Options"));
            Assert.Equal("English (United Kingdom)", LocalizationManager.CurrentLanguage);
            Assert.Contains(Engine.Errors, e => e.Contains("No valid language selected"));
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            // Resolution choice 2 is 1600 wide, and the fullscreen toggle turns it off.
            Assert.Equal((1600, false), (Screen.width, Screen.fullScreen));
            // Each toggle flips its starting state and is stored as 0 or 1: VSync and tooltips end
            // off, InvertY and hide-tablet end on.
            Assert.Equal((0, 1, 0, 1), (PlayerPrefs.GetInt("VSync"), PlayerPrefs.GetInt("InvertY"), Convert.ToInt32(ToolTips.AllowTooltips()), PlayerPrefs.GetInt("HideTabletWhenMinimised")));
            Assert.Equal((20f, 2f, 0.5f), (PlayerPrefs.GetFloat(MouseLook.Pref), PlayerPrefs.GetFloat("CursorSensitivity"), PlayerPrefs.GetFloat("ZoomSensitivity")));
            Assert.Equal((0.4f, 0.3f), (MusicManager.Get().m_volume, PlayerPrefs.GetFloat(SoundPlayer.Pref)));
            // Disposing by hand resets the engine before the next Game is built; the using
            // declaration disposes this Game again at the end, which runs Reset once more.
            game.Dispose();

            // The next run reads its prefs file afresh.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            using Game next = new Game();
            List<string> options = next.Do("click Options", "wait 1", "show Options");
            // Subset takes the larger set first, so every listed line must appear among the shown
            // options, which may hold more lines.
            Assert.Subset(options.ToHashSet(), new HashSet<string> { "quality = High (4 options)", "screenResolution = 1600x900 (4 options)", "[ ] fullscreen", "[ ] vsync", "[x] invertY", "[ ] tooltips", "lookSens = 20", "cursorSens = 2", "zoomSens = 0.5", "musicVolume = 0.4", "soundVolume = 0.3", "[x] hideTabletWhenMinimised" });
        }

        // Presses the keyboard button of the control's row, as the player picks it by its name.
        private static void Rebind(Game _game, InputBase _control)
        {
            // The button is found by the control's UI name followed by /Keyboard.
            _game.Do("click " + _control.m_uiName + "/Keyboard");
        }

        /// <summary>
        /// Returns the names of the keyboard keys mapped to the control's action for player 0,
        /// joined by commas; an action with no key gives an empty string.
        /// </summary>
        private static string Key(InputBase _control)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
            List<Rewired.ActionElementMap> maps = new List<Rewired.ActionElementMap>();
            player.controllers.maps.GetElementMapsWithAction(player.controllers.Keyboard, _control.GetActionId(), true, maps);
            return string.Join(",", maps.Select(m => m.elementIdentifierName));
        }

        [Fact]
        public void KeyBindingRebindsWithTimeOutAndConflictResetsAndApplyKeepsIt()
        {
            using Game game = new Game();
            Assert.Contains(PCBSInput.m_inventory.m_uiName, game.Do("click Options", "wait 1", "click OnKeyBindings", "wait 1", "show KeyBindings"));

            Rebind(game, PCBSInput.m_inventory);
            Assert.Contains(string.Format(ScriptLocalization.Input.PressNew, PCBSInput.m_inventory.m_uiName), game.Do("show RedefinePrompt"));
            game.Do("wait 6s", "key I");
            Assert.Null(CommandRunner.Find("RedefinePrompt"));
            Assert.Equal("Tab", Key(PCBSInput.m_inventory));

            Rebind(game, PCBSInput.m_inventory);
            // P already belongs to Power, so a message asks whether to move it and leave Power
            // with no key.
            Assert.Contains(game.Do("key P", "show MessageBox"), x => x.Contains("Use it here instead? " + PCBSInput.m_power.m_uiName + " will then have no key."));
            game.Do("click Yes", "wait 1");
            Assert.Equal(("P", ""), (Key(PCBSInput.m_inventory), Key(PCBSInput.m_power)));
            // Apply stores P for Inventory; the reset button then brings back the default keys,
            // Tab and P.
            game.Do("click OnApply", "click Reset(Clone)");
            Assert.Equal(("Tab", "P"), (Key(PCBSInput.m_inventory), Key(PCBSInput.m_power)));

            game.Do("click OnBack");
            // Back goes back to the applied keys, not the reset ones, and closes the key bindings.
            Assert.Equal(("P", ""), (Key(PCBSInput.m_inventory), Key(PCBSInput.m_power)));
            Assert.Null(CommandRunner.Find("KeyBindings"));
        }

        [Fact]
        public void KeyBindingBackWhileListeningStopsListening()
        {
            using Game game = new Game();
            game.Do("click Options", "wait 1", "click OnKeyBindings", "wait 1");

            Rebind(game, PCBSInput.m_inventory);
            game.Do("click OnBack", "key I");

            Assert.Null(CommandRunner.Find("RedefinePrompt"));
            Assert.Equal("Tab", Key(PCBSInput.m_inventory));
        }

        [Fact]
        public void MessageBoxesRunTheirActionsAndBackAnswersNo()
        {
            // The autosave makes PlayCareer open a message box for these checks.
            Save("auto.binary", GameMode.CAREER, 1);
            using Game game = new Game();

            // Exit on the box answers it like No, closing it.
            game.Do("click PlayCareer", "press Exit");
            Assert.Null(CommandRunner.Find("MessageBox"));
            game.Do("click PlayCareer", "click No");
            Assert.Null(CommandRunner.Find("MessageBox"));
            // No closes the box and does not go on to the workshop selection.
            Assert.Null(CommandRunner.Find("WorkshopSelection"));

            int answers = 0;
            // The action counts the answers. OK runs it for the first box, and Exit on the second
            // box runs it too, so the count is 2.
            MessageBox.Show("Note", "Read me", () => answers++, false);
            game.Do("click OK");
            MessageBox.Show("Note", "Read me", () => answers++, false);
            game.Do("press Exit");
            Assert.Equal(2, answers);
        }

        [Fact]
        public void AchievementsProgressPerModeInTheirFilesAndSteamStats()
        {
            using (Game game = new Game())
            {
                // Close dismisses WhatsNew, then a career workshop runs for ten seconds.
                game.Do("click Close", "click PlayCareer", "click Workshop", "wait 10s");
                int crysis = Achievements.GetProgress("CRYSIS");
                // CRYSIS has some progress, and the Steam stat of the same name holds the same
                // number.
                Assert.True(crysis > 0 && SteamUserStats.GetStat("CRYSIS", out int stat) && stat == crysis);

                // Goes back to the main menu, starts an IT support career and dismisses its
                // opening screens.
                game.Do("press Exit", "click mainMenuButton", "wait 6s", "click PlayCareer ITSupport", "wait 4s", "click Yes", "wait 1s", "click OnContinuePressed", "wait 1s", "click Dismiss", "wait 1s", "click Dismiss", "wait 1s");
                // Progress is kept per mode, so CRYSIS reads 0 in the IT support career.
                Assert.Equal(0, Achievements.GetProgress("CRYSIS"));
                ITSupportTests.BuyPlant(game);
                Assert.Equal(1, Achievements.GetProgress("DLC_ITSUPPORT_MOTHERSHIP_PURCHASES"));
                // The IT support progress file does not name CRYSIS.
                Assert.DoesNotContain("CRYSIS", File.ReadAllText(Path.Combine(m_dir, "DLCITSupportAchievementProgress.binary")));
            }
            // A fresh boot reads the career progress again: CRYSIS is above 0 and the IT support
            // purchase count is 0.
            using (Game game = new Game())
            {
                Assert.Equal(0, Achievements.GetProgress("DLC_ITSUPPORT_MOTHERSHIP_PURCHASES"));
                Assert.True(Achievements.GetProgress("CRYSIS") > 0);
            }
        }

        [Fact]
        public void MusicPlaysTheSoundtrackTheUsersFolderOrRadioKeepingItsSettingsAndSoundsPlay()
        {
            string folder = Directory.CreateDirectory(Path.Combine(m_dir, "Music")).FullName;
            // An empty file with an mp3 name is enough for it to appear in the user file list.
            File.WriteAllText(Path.Combine(folder, "song.mp3"), "");
            using (Game game = new Game())
            {
                MusicManager music = MusicManager.Get();
                Assert.True(music.IsPlaying() && music.GetComponent<AudioSource>().isPlaying);
                // The radio stations' names are the localized CHILL and ROCK entries, in that
                // order.
                Assert.Equal(new[] { "Radios/CHILL", "Radios/ROCK" }.Select(ScriptLocalization.Get), music.m_internetSources.Select(s => s.Name));
                music.SetUserPath(folder);
                Assert.Equal(new[] { Path.Combine(folder, "song.mp3") }, music.m_userFiles);
                music.SetShuffle(true);
                music.SetLoop(true);
                // Picks radio station 1, which plays through the RadioPlayer.
                music.PlayTrack(MusicManager.MusicSource.Internet, 1);
                Assert.True(music.GetComponent<RadioPlayer>().isAudioPlaying);
                game.Do("click Options", "wait 1", "slide musicVolume 0.5", "click apply");
                Assert.Equal(0.5f, music.GetComponent<AudioSource>().volume);

                int sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying);
                game.Do("click back");
                // Going back from the options plays a sound, seen as one more playing AudioSource.
                Assert.Equal(sounds + 1, UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying));
            }
            using (Game game = new Game())
            {
                MusicManager music = MusicManager.Get();
                // The next boot restores the user folder, shuffle, loop, volume and the chosen
                // internet source.
                Assert.Equal((folder, true, true, 0.5f, MusicManager.MusicSource.Internet), (music.m_userPath, music.IsShuffle(), music.IsLoop(), music.m_volume, music.m_musicSource));
            }
        }

        [Fact]
        public void LinksOpenTheirPagesFromTheMenuAndTheCredits()
        {
            using Game game = new Game();

            game.Do("click Website", "click SteamNews", "click Options", "wait 1", "click OnCredits", "wait 1", "click CreditsText");

            // Steam news opens in Steam's own web page view, while the website and credits go to
            // the host's browser.
            Assert.Equal("https://example.org/pcbuilding/news", SteamFriends.LastWebPage);
            Assert.Contains("https://example.org/pcbuilding", HostScreen.OpenedUrls);
            Assert.Contains("https://example.org/pcbuilding/credits", HostScreen.OpenedUrls);
        }

        [Fact]
        public void RazerSignInRedeemsOnlyTheServicesCodeForATokenAndWelcomesTheSignedInUser()
        {
            using Game game = WorkshopTests.Start();
            WorkshopTests.ReadHints(game);
            // Action on the log-in screen switches to web browsing and opens the sign-in service's
            // authorize page.
            game.Do("look RazerLogIn", "press Action", "wait 1");
            Assert.Equal(GameState.WebBrowsingState, GameController.Get().GetCurrentGameState());
            Assert.StartsWith("https://oauth2.razer.com/authorize?", RazerSignInPage.OpenUrl);
            // A code the service did not issue is refused with status 400, and the game stays in
            // web browsing.
            RazerSignInPage.OtherCode = "not-from-the-service";
            game.Do("wait 1");
            RazerSignInPage.OtherCode = null;
            Assert.Equal(GameState.WebBrowsingState, GameController.Get().GetCurrentGameState());
            Assert.Contains(game.Output, l => l.Contains("Razer sign-in refused: 400"));

            game.Do("press Exit", "press Action", "wait 1");
            // This time the service signs a user in, and the next wait finishes the sign-in.
            RazerSignInPage.User = "player@example.org";
            game.Do("wait 1");
            RazerSignInPage.User = null;
            Assert.Contains("Log in to link your account.", string.Join("", game.Do("show MessageBox")));
            game.Do("click Yes");
            Assert.Contains("https://example.org/razer/welcome", HostScreen.OpenedUrls);
            // After Yes opens the welcome page, no sign-in page is left open.
            Assert.Null(RazerSignInPage.OpenUrl);
        }
    }
}
