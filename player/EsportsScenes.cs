// The esports story's scenes: the three team workshops and the arena, each with the story root (its registries and
// their data), the phone and its apps, the HUD, the difficulty menu and the stage workstations.
using System;
using ElraTor;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Builds each esports scene in code: Register gives the engine a builder per scene name, and
    /// Build lays down the workshop and then adds the story's objects, with fields filled through
    /// Set.
    /// </summary>
    public static class EsportsScenes
    {
        // The story's scenes in the order the debug menu's "next" button walks them (the arena is the one of a kind).
        private static readonly string[] Scenes = { "Workshop_DLC1_Starter", "Workshop_DLC1_Office", "Workshop_DLC1_TopTier", "DLC1_Arena" };
        /// <summary>
        /// Twelve competitor IDs; each gets a gift on the shelf and a face texture in the artwork.
        /// </summary>
        private static readonly string[] Competitors = { "C_1A1", "C_1A2", "COMPETITOR_1", "C_2B1", "C_2B2", "C_2B3", "C_3C1", "C_3C2", "C_3C3", "C_3B1", "C_3B2", "C_3B3" };
        /// <summary>
        /// Four team IDs, one gift watch for each on the shelf.
        /// </summary>
        private static readonly string[] Teams = { "TEAM_A_1", "TEAM_B_2", "TEAM_C_3", "TEAM_B_3" };

        public static void Register()
        {
            for (int i = 0; i < Scenes.Length; i++)
            {
                // The loop variable is copied so each builder keeps its own index; capturing i
                // itself would give every builder the value 4 that ends the loop.
                int index = i;
                Engine.RegisterScene(Scenes[i], () => Build(index));
            }
        }

        private static void Build(int _index)
        {
            // The arena is the last name in Scenes.
            bool arena = _index == Scenes.Length - 1;
            // The workshop is built first, since the GameController, CareerDesc and WorkshopUI
            // looked up afterwards are found with FindObjectOfType and must already exist.
            WorkshopScene.BuildV2();
            // The scene file holds its GameController's mode, so a scene opened on its own (the debug loads) is the story's.
            UnityEngine.Object.FindObjectOfType<GameController>().m_gameMode = GameMode.DLC_ESPORTS;
            CareerDesc career = UnityEngine.Object.FindObjectOfType<CareerDesc>();
            career.m_storyJobData = Data("DLC1 - EsportsJobs.html");
            career.m_preBuildData = Data("DLC1 - PreBuilds.html");
            // The prefab holder collects objects that are copied at run time, such as the
            // messenger entry and the spill, separate from the scene's live objects.
            Transform prefabs = Prefabs(null);
            // Story runs before ArenaShow, which looks up the EsportsStoryDLC it creates.
            Story();
            Transform canvas = Canvas("EsportsCanvas");
            Phone(canvas, prefabs);
            Hud(canvas);
            if (arena)
            {
                ArenaShow(canvas);
            }
            Stations(arena, prefabs);
            if (!arena)
            {
                // Only the workshops get the gift shelf; the arena has none.
                Gifts();
            }
            ElraTorDebugLoadWorkshop debug = Ui<ElraTorDebugLoadWorkshop>("DebugLoadWorkshop", canvas);
            Set(debug.gameObject.AddComponent<ElraTorDebugMenu>(), "m_standardDebugMenuRoot", debug.gameObject);
            // The modulo wraps around, so the arena (index 3) leads back to
            // "Workshop_DLC1_Starter" (index 0).
            debug.m_nextSceneName = Scenes[(_index + 1) % Scenes.Length];
            debug.m_uniqueSceneName = Scenes[Scenes.Length - 1];
            Button("OnNextWorkshop", debug.transform, debug.OnNextWorkshop);
            Button("OnUniqueWorkshop", debug.transform, debug.OnUniqueWorkshop);
        }

        // The shelf of gifts: one a competitor and a manager's watch a team, each named by the ID its gift is kept under.
        private static void Gifts()
        {
            GiftDisplayCase shelf = Obj("GiftDisplayCase").AddComponent<GiftDisplayCase>();
            // The gift's object name is its competitor ID, and the trophy renderer is a child of
            // the gift.
            Set(shelf, "m_gifts", Array.ConvertAll(Competitors, id =>
            {
                EsportsGift gift = Obj(id, shelf.transform).AddComponent<EsportsGift>();
                Set(gift, "m_renderer", Obj("Trophy", gift.transform).AddComponent<MeshRenderer>());
                return gift;
            }));
            Set(shelf, "m_watches", Array.ConvertAll(Teams, id => Obj(id, shelf.transform).AddComponent<EsportsGiftWatch>()));
        }

        // The story root and its holders, in the order their Awake must run (the timer is initialised by the root).
        private static void Story()
        {
            GameObject root = Obj("EsportsStoryDLC");
            root.AddComponent<EsportsStoryDLC>();
            Set(Obj("Sponsors", root.transform).AddComponent<EsportsSponsors>(), "m_sponsorData", Data("DLC1 - EsportsSponsors.html"));
            Set(Obj("Competitors", root.transform).AddComponent<EsportsCompetitors>(), "m_competitorData", Data("DLC1 - EsportsCompetitors.html"));
            GameObject teams = Obj("Teams", root.transform);
            // The Teams object carries both the team registry and its performance component.
            Set(teams.AddComponent<EsportsTeams>(), "m_teamData", Data("DLC1 - EsportsTeams.html"));
            teams.AddComponent<EsportsTeamsPerformance>();
            Set(Obj("Games", root.transform).AddComponent<EsportsGames>(), "m_gameData", Data("DLC1 - EsportsGames.html"));
            Set(Obj("Events", root.transform).AddComponent<EsportsEvents>(), "m_eventData", Data("DLC1 - EsportsEvents.html"));
            Set(Obj("Conversations", root.transform).AddComponent<MobilePhoneConversationManager>(), "m_conversationData", Data("DLC1 - Conversations.html"));
            Obj("Constants", root.transform).AddComponent<EsportsConstantValues>();
            Obj("SceneConfig", root.transform).AddComponent<ESportsSceneConfig>();
            Obj("StoryScheduler", root.transform).AddComponent<StoryScheduler>();
            Obj("Onboarding", root.transform).AddComponent<OnboardingManager>();
            Audio(root.transform);
            Artwork(root.transform);
        }

        private static void Audio(Transform _root)
        {
            EsportsAudio holder = Obj("Audio", _root).AddComponent<EsportsAudio>();
            // One sound group is made for each public field of EsportsAudio and stored in the
            // field of the same name.
            foreach (System.Reflection.FieldInfo f in typeof(EsportsAudio).GetFields())
            {
                SoundGroup(holder, f.Name);
            }
        }

        // Each sound is a group holding one variant with a blank clip, as the main menu's sounds.
        private static void SoundGroup(Component _owner, string _field)
        {
            Transform group = Obj(_field, _owner.transform).transform;
            // The blank clip carries the field's name, so a played sound can be told apart.
            Obj(_field + "1", group).AddComponent<AudioSource>().clip = new AudioClip { name = _field };
            Set(_owner, _field, group);
        }

        // A root the code shows and hides, holding its text and its looks, as the scene file nests them.
        private static void Shown(Component _owner, string _root, string _text, params string[] _looks)
        {
            // The owner's field names double as object names, so "click" and "show" see the same
            // names as the code uses.
            GameObject root = Ui(_root, _owner.transform);
            Set(_owner, _root, root);
            Set(_owner, _text, Label(_text, root.transform));
            foreach (string look in _looks)
            {
                Set(_owner, look, Ui(look, root.transform));
            }
        }

        // The artwork the descs look up by name: blank placeholders named as the data rows ask.
        private static void Artwork(Transform _root)
        {
            // Each texture's name is its asset ID: "Team_Logos" holds "COMPANY_A_Logo_Small"
            // through "COMPANY_C_Logo_Small".
            string[] franchises = { "COMPANY_A", "COMPANY_B", "COMPANY_C" };
            (string, string[])[] dirs =
            {
                ("Team_Logos", Array.ConvertAll(franchises, f => f + "_Logo_Small")),
                ("Team_Banners", Array.ConvertAll(franchises, f => f + "_Banner")),
                ("Team_Posters", Array.ConvertAll(franchises, f => f + "_Poster")),
                ("Flags", new[] { "UK", "DE", "US", "FR" }),
                ("Competitor_Faces", Array.ConvertAll(Competitors, id => id + "_Face")),
                ("Sponsor_Logos", new[] { "SPONSOR_1_Chat", "SPONSOR_2_Chat", "SPONSOR_3_Chat" }),
                ("Game_Logos", new[] { "GAME_1_Logo", "GAME_1_LogoOnly", "GAME_1_Background", "GAME_2_Logo", "GAME_2_LogoOnly", "GAME_2_Background" }),
            };
            // Each directory's ID is its folder name and its path is that name under "Artwork/";
            // the textures are 2 by 2 blanks.
            GenericAssetWrangler.AssetDirectory[] directories = Array.ConvertAll(dirs, d => new GenericAssetWrangler.AssetDirectory
            {
                m_id = d.Item1, m_path = "Artwork/" + d.Item1, m_assets = Array.ConvertAll(d.Item2, n => (UnityEngine.Object)new Texture2D(2, 2) { name = n }),
            });
            Set(Obj("GenericAssetWrangler", _root).AddComponent<GenericAssetWrangler>(), "m_assetDirectories", directories);
        }

        // The phone: its controller and animators, the shell with home and back, and the sports, messenger and settings apps.
        private static void Phone(Transform _canvas, Transform _prefabs)
        {
            GameObject root = Ui("Phone", _canvas);
            PhoneController controller = root.AddComponent<PhoneController>();
            Set(controller, "m_uiRoot", root);
            Set(controller, "m_openCloseAnimator", root.AddComponent<Animator>());
            Set(controller, "m_canvasGroup", root.AddComponent<CanvasGroup>());
            // Vibrate is a child object with its own Animator, separate from the open-and-close
            // animator on the root.
            Set(controller, "m_vibrateAnimator", Ui<Animator>("Vibrate", root.transform));
            root.AddComponent<Canvas>();
            MobilePhone phone = Ui<MobilePhone>("MobilePhone", root.transform);
            Set(controller, "m_mobilePhone", phone);
            Shown(phone, "m_dateRoot", "m_dateText");
            Shown(phone, "m_arenaTimerRoot", "m_arenaTimerText", "m_arenaTimerNormalRoot", "m_arenaTimerFrozenRoot");
            Button("OnHomeButtonPressed", phone.transform, phone.OnHomeButtonPressed);
            // The back button is the only entry in the back-button roots.
            Set(phone, "m_backButtonRoots", new[] { Button("OnBackButtonPressed", phone.transform, phone.OnBackButtonPressed).gameObject });
            // The app order sets the indices passed to OnAppIconPressed: Sports 0, Messenger 1,
            // Settings 2.
            MobilePhoneAppBase[] apps = { Sports(phone.transform), Messenger(phone.transform, _prefabs), Settings(phone.transform) };
            Set(phone, "m_apps", apps);
            for (int i = 0; i < apps.Length; i++)
            {
                int index = i;
                // The icon buttons are named after the app objects, e.g. "OnAppIconPressed
                // Messenger"; the index is copied for the same reason as in Register.
                Button("OnAppIconPressed " + apps[i].name, phone.transform, () => phone.OnAppIconPressed(index));
            }
        }

        private static MobilePhoneAppBase Sports(Transform _phone)
        {
            MobilePhoneAppSports app = Ui<MobilePhoneAppSports>("Sports", _phone);
            Transform screen = Ui("SportsScreen", app.transform, false).transform;
            Set(app, "m_uiRoot", screen.gameObject);
            GameObject home = Ui("Home", screen);
            home.AddComponent<MobilePhoneAppSportsHomeScreen>();
            Set(app, "m_homeScreen", home);
            // Each button is named after the app method it calls, so a script clicks
            // "OnTeamsButtonPressed".
            Button("OnTeamsButtonPressed", home.transform, app.OnTeamsButtonPressed);
            Button("OnLeaguesButtonPressed", home.transform, app.OnLeaguesButtonPressed);
            Button("OnGamesButtonPressed", home.transform, app.OnGamesButtonPressed);
            // The league screen is built with false for the active flag, like the other screens
            // under SportsScreen except Home.
            Set(app, "m_leagueScreen", LeagueTable("Leagues", screen, false));

            MobilePhoneAppSportsTeamList teams = Ui<MobilePhoneAppSportsTeamList>("Teams", screen, false);
            Set(teams, "m_teamEntry", Ui<MobilePhoneAppSportsTeamEntry>("TeamEntry", teams.transform));
            Set(teams, "m_pageIndicator", Pages(teams.transform));
            // The team and game lists both have buttons named "OnNextButtonPress", so a script
            // must click them by path, such as "Teams/OnNextButtonPress".
            Button("OnNextButtonPress", teams.transform, teams.OnNextButtonPress);
            Button("OnPrevButtonPress", teams.transform, teams.OnPrevButtonPress);
            Set(app, "m_teamsScreen", teams);

            MobilePhoneAppSportsGameList games = Ui<MobilePhoneAppSportsGameList>("Games", screen, false);
            Set(games, "m_gameEntry", Ui<MobilePhoneAppSportsGameEntry>("GameEntry", games.transform));
            Set(games, "m_pageIndicator", Pages(games.transform));
            Button("OnNextButtonPress", games.transform, games.OnNextButtonPress);
            Button("OnPrevButtonPress", games.transform, games.OnPrevButtonPress);
            Set(app, "m_gamesScreen", games);
            return app;
        }

        // A league table with a row a team of the biggest league, shown on the phone and on the arena's screen.
        private static MobilePhoneAppSportsLeagueTable LeagueTable(string _name, Transform _parent, bool _active)
        {
            MobilePhoneAppSportsLeagueTable table = Ui<MobilePhoneAppSportsLeagueTable>(_name, _parent, _active);
            // Four rows, named Row1 to Row4.
            MobilePhoneAppSportsLeagueTableEntry[] rows = new MobilePhoneAppSportsLeagueTableEntry[4];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = Ui<MobilePhoneAppSportsLeagueTableEntry>("Row" + (i + 1), table.transform);
            }
            Set(table, "m_leagueTableEntries", rows);
            Button("OnPrevButton", table.transform, table.OnPrevButton);
            Button("OnNextButton", table.transform, table.OnNextButton);
            return table;
        }

        private static MobilePhoneAppPageIndicator Pages(Transform _list)
        {
            MobilePhoneAppPageIndicator pages = Ui<MobilePhoneAppPageIndicator>("Pages", _list);
            GameObject[] spots = new GameObject[4];
            for (int i = 0; i < spots.Length; i++)
            {
                MobilePhoneAppPageSpot spot = Ui<MobilePhoneAppPageSpot>("Page" + (i + 1), pages.transform);
                Set(spot, "m_pageIndicator", pages);
                // Each spot knows its indicator and its index from 0 to 3, while its child is
                // named Page1 to Page4.
                Set(spot, "m_pageIndex", i);
                spots[i] = Ui("Highlight", spot.transform);
            }
            Set(pages, "m_highlightSpots", spots);
            return pages;
        }

        private static MobilePhoneAppBase Messenger(Transform _phone, Transform _prefabs)
        {
            MobilePhoneAppMessenger app = Ui<MobilePhoneAppMessenger>("Messenger", _phone);
            Transform screen = Ui("MessengerScreen", app.transform, false).transform;
            Set(app, "m_uiRoot", screen.gameObject);
            // Four emoji sprites, matching the four reply buttons below.
            Set(app, "m_emojiSprites", new[] { new Sprite { name = "Emoji0" }, new Sprite { name = "Emoji1" }, new Sprite { name = "Emoji2" }, new Sprite { name = "Emoji3" } });
            GameObject list = Ui("List", screen);
            Set(app, "m_listRoot", list);
            Set(app, "m_listContent", list.transform);
            // The conversation entry is built under the prefab holder with a Name label and a
            // Picture image, so entries are copies of it.
            Button entry = Button("Conversation", _prefabs);
            Label("Name", entry.transform);
            Ui<RawImage>("Picture", entry.transform);
            Set(app, "m_entryPrefab", entry);

            MobilePhoneAppMessengerSingleConversation view = Ui<MobilePhoneAppMessengerSingleConversation>("ConversationView", screen);
            // Messages starts with false for the active flag; its RectTransform is the root the
            // message items go under.
            GameObject viewRoot = Ui("Messages", view.transform, false);
            Set(view, "m_uiRoot", viewRoot);
            Set(view, "m_itemsRoot", viewRoot.GetComponent<RectTransform>());
            // The message item also sits under the prefabs, with thumb up and down icons in that
            // order.
            MobilePhoneAppMessengerSingleConversationItem item = Ui<MobilePhoneAppMessengerSingleConversationItem>("Message", _prefabs);
            Set(item, "m_thumbsIcons", new[] { Ui<Image>("ThumbUp", item.transform), Ui<Image>("ThumbDown", item.transform) });
            Set(view, "m_itemPrefab", item);
            MobilePhoneAppMessengerSingleConversationTypingIndicator typing = Ui<MobilePhoneAppMessengerSingleConversationTypingIndicator>("Typing", viewRoot.transform);
            Set(typing, "m_uiRoot", Ui("Bubble", typing.transform));
            Set(view, "m_typingIndicator", typing);
            GameObject replies = Ui("Replies", viewRoot.transform);
            Set(view, "m_repliesRoot", replies);
            for (int i = 0; i < 4; i++)
            {
                int emoji = i;
                // Reply i calls OnEmojiPressed with the same i, which matches emoji sprite i.
                Button("OnEmojiPressed " + i, replies.transform, () => view.OnEmojiPressed(emoji));
            }
            return app;
        }

        private static MobilePhoneAppBase Settings(Transform _phone)
        {
            MobilePhoneAppSettings app = Ui<MobilePhoneAppSettings>("Settings", _phone);
            Transform screen = Ui("SettingsScreen", app.transform, false).transform;
            Set(app, "m_uiRoot", screen.gameObject);
            // The toggles are named after their handlers, so "toggle OnMuteChange" calls
            // OnMuteChange through the listener added here.
            app.m_phoneMuteToggle = Ui<Toggle>("OnMuteChange", screen);
            app.m_phoneMuteToggle.onValueChanged.AddListener(app.OnMuteChange);
            app.m_phoneVibrateToggle = Ui<Toggle>("OnVibrateChange", screen);
            app.m_phoneVibrateToggle.onValueChanged.AddListener(app.OnVibrateChange);
            return app;
        }

        // Likes and cash, the phase timer, the end-phase prompt, the onboarding pop-up and the difficulty menu's rows.
        private static void Hud(Transform _canvas)
        {
            Ui<LikesAndMoney>("LikesAndMoney", _canvas);
            // The job timer uses the same layout as the phone's arena timer: a root holding the
            // text and the normal and frozen looks.
            Shown(Ui<JobTimer>("JobTimer", _canvas), "m_uiRoot", "m_timerText", "m_normalRoot", "m_frozenRoot");
            Ui<EndPhaseButtonPrompt>("EndPhasePrompt", _canvas);
            OnboardingUI onboarding = Ui<OnboardingUI>("OnboardingPopUp", _canvas, false);
            Button("Dismiss", onboarding.transform, onboarding.Dismiss);

            WorkshopUI ui = UnityEngine.Object.FindObjectOfType<WorkshopUI>();
            // The difficulty menu goes under the workshop's UI and is stored in that UI's DLC
            // panel field.
            DifficultySettingsMenu menu = Ui<DifficultySettingsMenu>("DifficultySettings", ui.transform, false);
            Set(ui, "m_dlcDifficultyPanel", menu);
            foreach (string setting in new[] { "Timer", "Postage", "Budget", "Objectives" })
            {
                DifficultySettingsEntry entry = Ui<DifficultySettingsEntry>(setting, menu.transform);
                entry.m_toggle = Ui<Toggle>("On" + setting + "Toggle", entry.transform);
                // The lower-cased setting names the field: "Timer" fills m_timerSetting, and its
                // toggle is named "OnTimerToggle".
                Set(menu, "m_" + setting.ToLower() + "Setting", entry);
            }
            Button("OnContinuePressed", menu.transform, menu.OnContinuePressed);
        }

        // The arena's shows: the half-time backstage, the full-time screen with the league table and podium, next week.
        private static void ArenaShow(Transform _canvas)
        {
            ArenaManager manager = Obj("ArenaManager").AddComponent<ArenaManager>();
            Obj("ArenaCameras").AddComponent<ArenaCameraManager>();
            Ui<ArenaHalfTimeBackstageAnimation>("HalfTime", _canvas);
            ArenaFullTimeAnimation fullTime = Ui<ArenaFullTimeAnimation>("FullTime", _canvas);
            // The full-time screen's Screen child is its animation root, and the team choice sits
            // inside it.
            GameObject screen = Ui("Screen", fullTime.transform, false);
            Set(fullTime, "m_animationRoot", screen);
            foreach (string sound in new[] { "m_versusSound", "m_matchWinnerIndicatedSound", "m_matchWinnerTeamLogoMoveSound", "m_leagueResultsPodiumSound", "m_endDLCSound" })
            {
                SoundGroup(fullTime, sound);
            }
            // After a league that offers teams, the podium's buttons join one of them (the arena manager shows them).
            EsportsStoryDLC story = UnityEngine.Object.FindObjectOfType<EsportsStoryDLC>();
            GameObject choices = Ui("TeamChoice", screen.transform, false);
            Set(manager, "m_teamChoice", choices);
            for (int i = 0; i < 3; i++)
            {
                int choice = i;
                // The buttons "JoinTeam 1" to "JoinTeam 3" call JoinTeam with 0 to 2.
                Button("JoinTeam " + (i + 1), choices.transform, () => story.JoinTeam(choice));
            }
            Set(fullTime, "m_screenAnimator", fullTime.gameObject.AddComponent<Animator>());
            // The same league table builder as the phone's, but made active here.
            Set(fullTime, "m_leagueTable", LeagueTable("LeagueTable", fullTime.transform, true));
            RawImage[] logos = new RawImage[3];
            Text[] names = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                logos[i] = Ui<RawImage>("Podium" + (i + 1), fullTime.transform);
                // Each podium name label is a child of its logo, PodiumName1 under Podium1.
                names[i] = Label("PodiumName" + (i + 1), logos[i].transform);
            }
            Set(fullTime, "m_podiumLogos", logos);
            Set(fullTime, "m_podiumTexts", names);
            Obj("ArenaParticles").AddComponent<ArenaParticles>();
        }

        // Pads for the story PCs that arrive together and the stage's five places, under roots the save system sorts
        // after the workshop's benches; the spawn point. A saved PC finds its bench by index, so every esports scene
        // holds the same slots: the stage's places are tables in the arena and pads at home.
        private static void Stations(bool _arena, Transform _prefabs)
        {
            Obj("SpawnPosition").AddComponent<EsportsSpawnPosition>();
            Transform root = Obj("Workshop_V2 Esports").transform;
            // Six delivery pads, "Pad 1" to "Pad 6", come before the stage's places under their
            // own root.
            for (int i = 1; i <= 6; i++)
            {
                WorkstationKit.Bench(root, "Pad " + i, BenchSlot.Type.DELIVERY);
            }
            // The spill is built under the prefabs, and every stage table gets it as the clean-up
            // object.
            ClickToCleanObject spill = Obj("Spill", _prefabs).AddComponent<ClickToCleanObject>();
            // The sponge's ray finds the spill by its box.
            spill.gameObject.AddComponent<BoxCollider>();
            Transform stage = Obj("Workshop_V2 Stage").transform;
            for (int i = 0; i < 5; i++)
            {
                // Workshops get delivery pads "Stage Pad 1" to "Stage Pad 5" where the arena has
                // tables, so both kinds of scene have five stage slots.
                if (!_arena)
                {
                    WorkstationKit.Bench(stage, "Stage Pad " + (i + 1), BenchSlot.Type.DELIVERY);
                    continue;
                }
                // Adding i to the first stage table's ID gives five consecutive IDs, one per
                // table.
                BenchSlot slot = WorkstationKit.Bench(stage, "StageTable" + (i + 1), BenchSlot.Type.WORKBENCH, PerifBenchID.ESportsDLC_StageTable1 + i);
                // The stage is not bought furniture: its tables are built, so the save system lists them (after the pads).
                slot.IsBuilt = true;
                // The bench's WorkStation is swapped for an ExtendedWorkStation before the
                // clean-up fields are set, since those fields are on the extended type.
                ExtendedWorkStation station = Extend(slot.GetComponentInParent<WorkStation>());
                Set(station, "m_cleanPrefab", spill);
                // Each table has its own SpillSpot child, marking where the spill is placed.
                Set(station, "m_cleanUpSpawnTransform", Obj("SpillSpot", station.transform).transform);
            }
        }

        // The kit's desk made a stage table: the same fields on the esports workstation.
        private static ExtendedWorkStation Extend(WorkStation _desk)
        {
            ExtendedWorkStation station = _desk.gameObject.AddComponent<ExtendedWorkStation>();
            // Every instance field WorkStation reports, public or not, is copied, so the new
            // component takes over the desk's wiring.
            foreach (System.Reflection.FieldInfo f in typeof(WorkStation).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                f.SetValue(station, f.GetValue(_desk));
            }
            // The desk is destroyed right away so that only the extended station remains for
            // lookups that follow.
            UnityEngine.Object.DestroyImmediate(_desk);
            return station;
        }
    }
}
