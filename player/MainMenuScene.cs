// The main menu scene: the menus, the shared UI, the persistent managers, music and sounds, achievements,
// and the buttons a scene file would wire to the menu's public methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using Crosstales.Radio;
using ElraTor;
using I2.Loc;
using PCBS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.SceneKit;

namespace Player
{
    public static class MainMenuScene
    {
        public static void Build()
        {
            Transform prefabs = Prefabs(null);
            Persistent();
            Obj("GameController").AddComponent<GameController>();
            Music();
            Sounds();
            Obj("Achievements").AddComponent<Achievements>().m_achievementDesc = Data("Achievements.html");
            Transform canvas = Canvas("MenuCanvas");
            SharedUI(canvas, prefabs);

            GameObject panel = Ui("MainMenu", canvas);
            MainMenu menu = panel.AddComponent<MainMenu>();
            menu.mainMenu = panel;
            menu.menuCanvas = canvas.gameObject;
            menu.hud = Ui("HUD", canvas).gameObject;
            Options(menu.hud.transform);
            LoadMenu(menu.hud.transform, prefabs);
            Ui<WorkshopSelectionMenu>("WorkshopSelection", canvas, false);
            menu.m_context = Context("Context", panel.transform, default(CareerID));
            MenuContextManager contexts = panel.AddComponent<MenuContextManager>();
            Set(contexts, "m_mainMenu", menu);
            Set(contexts, "m_contexts", new[] { Context("Context Esports", panel.transform, CareerID.Esports, false), Context("Context IT", panel.transform, CareerID.IT, false) });

            GameObject whatsNew = Ui("WhatsNew", canvas, false);
            TMP_Text body = Ui<TextMeshProUGUI>("Body", whatsNew.transform);
            body.gameObject.AddComponent<Localize>().Term = "Menu/WhatsNew";
            WhatsNewPopUp popup = whatsNew.AddComponent<WhatsNewPopUp>();
            Set(popup, "m_body", body);
            Button("Close", whatsNew.transform, popup.Close);

            Button("PlayCareer", panel.transform, () => menu.PlayCareer(GameMode.CAREER, false));
            Button("PlayCareer Hard", panel.transform, () => menu.PlayCareer(GameMode.CAREER, true));
            Button("PlayCareer Esports", panel.transform, () => menu.PlayCareer(GameMode.DLC_ESPORTS, false));
            Button("PlayCareer ITSupport", panel.transform, () => menu.PlayCareer(GameMode.DLC_ITSUPPORT, false));
            foreach (KeyValuePair<string, GameMode> mode in Modes)
            {
                Button("ContinueCareer" + mode.Key, panel.transform, () => menu.ContinueCareer(mode.Value));
                Button("ShowLoadMenu" + mode.Key, panel.transform, () => menu.ShowLoadMenu(mode.Value));
            }
            Button("PlayFree", panel.transform, menu.PlayFree);
            Button("ShowWhatsNew", panel.transform, menu.ShowWhatsNew);
            Button("SetContext Esports", panel.transform, () => contexts.SetContext(CareerID.Esports));
            Button("SetContext IT", panel.transform, () => contexts.SetContext(CareerID.IT));
        }

        private static readonly Dictionary<string, GameMode> Modes = new Dictionary<string, GameMode>
        {
            { "", GameMode.CAREER }, { " FreeBuild", GameMode.FREEBUILD }, { " Esports", GameMode.DLC_ESPORTS }, { " ITSupport", GameMode.DLC_ITSUPPORT },
        };

        // The managers that outlive the scene (each on its own root, as they keep it with DontDestroyOnLoad).
        public static void Persistent()
        {
            if (Singleton<LevelLoadPersistency>.Instance != null)
            {
                return;
            }
            Obj("LevelLoadPersistency").AddComponent<LevelLoadPersistency>();
            Obj("WorkshopManager").AddComponent<WorkshopManager>();
            Obj("CareerModeManager").AddComponent<CareerModeManager>();
            Transform canvas = Canvas("LoadingScreen");
            LoadingScreenContext[] contexts =
            {
                LoadingContext("Loading", canvas, default(CareerID)), LoadingContext("Loading Esports", canvas, CareerID.Esports), LoadingContext("Loading IT", canvas, CareerID.IT),
            };
            LoadingScreenManager manager = canvas.gameObject.AddComponent<LoadingScreenManager>();
            Set(manager, "m_defaultContext", contexts[0]);
            Set(manager, "m_contexts", new[] { contexts[1], contexts[2] });
        }

        private static LoadingScreenContext LoadingContext(string _name, Transform _parent, CareerID _id)
        {
            LoadingScreenContext context = Ui<LoadingScreenContext>(_name, _parent, false);
            Set(context, "m_id", _id);
            Set(context, "m_fadeTime", 0.5f);
            return context;
        }

        private static MenuContext Context(string _name, Transform _parent, CareerID _id, bool _active = true)
        {
            MenuContext context = Ui<MenuContext>(_name, _parent, _active);
            context.m_id = _id;
            context.options = Button("Options", context.transform);
            context.exit = Button("Exit", context.transform);
            context.copyrightVersion = Label("Copyright", context.transform);
            return context;
        }

        private static void Music()
        {
            GameObject music = Obj("Music");
            music.AddComponent<AudioSource>();
            MusicManager manager = music.AddComponent<MusicManager>();
            manager.m_tunes = new[] { new AudioClip { name = "Soundtrack1" }, new AudioClip { name = "Soundtrack2" } };
        }

        // Each sound the game plays is a group holding its variants (one here, with a blank clip).
        private static void Sounds()
        {
            GameObject sounds = Obj("Sounds", null, false);
            SoundPlayer player = sounds.AddComponent<SoundPlayer>();
            foreach (FieldInfo f in typeof(SoundPlayer).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType == typeof(Transform))
                {
                    Transform group = Obj(f.Name, sounds.transform).transform;
                    Obj(f.Name + "1", group).AddComponent<AudioSource>().clip = new AudioClip { name = f.Name };
                    f.SetValue(player, group);
                }
            }
            sounds.SetActive(true);
        }

        // The message box, key bindings and input glyphs that every scene shares.
        public static void SharedUI(Transform _canvas, Transform _prefabs)
        {
            _canvas.gameObject.AddComponent<CommonUI>();
            Ui<MessageBox>("MessageBox", _canvas, false);
            InputIcon icons = Ui<InputIcon>("InputIcon", _canvas);
            icons.m_key = Ui<Image>("Key", _prefabs);
            Label("Name", icons.m_key.transform);
            icons.m_mouseButtons = new[] { Ui<Image>("Mouse0", _prefabs), Ui<Image>("Mouse1", _prefabs), Ui<Image>("Mouse2", _prefabs) };
            GameObject keys = Ui("KeyBindings", _canvas, false);
            KeyBindingMenu bindings = keys.AddComponent<KeyBindingMenu>();
            bindings.m_bindingPrefab = Ui<KeyBinding>("KeyBinding", _prefabs);
            bindings.m_bindings = Ui<ScrollRect>("Bindings", keys.transform);
        }

        private static void Options(Transform _hud)
        {
            OptionsMenu options = Ui<OptionsMenu>("Options", _hud, false);
            options.m_language = Ui<Dropdown>("m_language", options.transform);
            options.m_language.AddOptions(new List<string> { "English", "Français", "Русский", "Deutsch", "Português", "日本語", "简体中文", "Español", "한국어", "Polski" });
            options.quality = Ui<Dropdown>("quality", options.transform);
            options.quality.AddOptions(new List<string> { "Low", "Medium", "High", "Ultra" });
        }

        private static void LoadMenu(Transform _hud, Transform _prefabs)
        {
            SaveLoadMenu menu = Ui<SaveLoadMenu>("LoadMenu", _hud, false);
            GameObject row = Ui("SaveGame", _prefabs);
            SaveGameDisplay display = row.AddComponent<SaveGameDisplay>();
            display.selectButton = row.AddComponent<Button>();
            menu.saveGameDisplayPrefab = display;
            menu.newSaveGameDisplayPrefab = Button("NewSave", _prefabs);
        }
    }
}
