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
    /// <summary>
    /// Builds the main menu scene in code, in one pass from Build. First come the persistent
    /// managers (made once per run), music, a sound player, achievements and the level thresholds.
    /// Then a menu canvas gets the shared UI, the main menu panel with its themed contexts,
    /// options, credits, load menu, workshop picker and a What's New pop-up. Last, the buttons are
    /// wired by lambdas to the menu's methods. Templates that other code copies (save rows,
    /// key-binding rows, input glyphs) go under the transform Prefabs returns, not the canvas.
    /// SceneCall lets a template's button reach the copy's own component, which a lambda capturing
    /// the template cannot.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            // The parent for every template built below; SharedUI and SaveRows put their copyable
            // rows and glyphs under it.
            Transform prefabs = Prefabs(null);
            // Persistent returns at once when a LevelLoadPersistency already exists, so coming
            // back to the menu builds no second set of managers or loading screens.
            Persistent();
            Obj("GameController").AddComponent<GameController>();
            Music();
            SoundPlayer sounds = Sounds();
            Obj("Achievements").AddComponent<Achievements>().m_achievementDesc = Data("Achievements.html");
            // The thresholds are static and outlive scene loads, so the levels data is loaded only
            // for the first menu built in a run.
            if (LevelProgression.s_levelKudosThreshold == null)
            {
                LevelProgression.Load(Data("Levels.html"));
            }
            Transform canvas = Canvas("MenuCanvas");
            SharedUI(canvas, prefabs);

            GameObject panel = Ui("MainMenu", canvas);
            MainMenu menu = panel.AddComponent<MainMenu>();
            menu.mainMenu = panel;
            menu.menuCanvas = canvas.gameObject;
            menu.hud = Ui("HUD", canvas).gameObject;
            // The options page sits under the HUD, but the credits page it is given is built under
            // the canvas; both start hidden.
            Options(menu.hud.transform).m_credits = Credits(canvas);
            LoadMenu(menu.hud.transform, prefabs);
            // The picker starts inactive; the WorkshopButton with its Name label is what the
            // picker's m_workshopButton field points at.
            WorkshopSelectionMenu picker = Ui<WorkshopSelectionMenu>("WorkshopSelection", canvas, false);
            Button workshop = Button("WorkshopButton", picker.transform);
            Label("Name", workshop.transform);
            Set(picker, "m_workshopButton", workshop);
            Set(menu, "m_textsAffectedByColorTheme", new[] { Label("Title", panel.transform) });
            // The plain context is built active with the default CareerID and a white theme; the
            // two handed to the manager below are built inactive.
            menu.m_context = Context("Context", panel.transform, default(CareerID), Color.white);
            MenuContextManager contexts = panel.AddComponent<MenuContextManager>();
            Set(contexts, "m_mainMenu", menu);
            Set(contexts, "m_contexts", new[] { Context("Context Esports", panel.transform, CareerID.Esports, new Color(1f, 0.5f, 0f), false), Context("Context IT", panel.transform, CareerID.IT, new Color(0.2f, 0.6f, 1f), false) });
            menu.socialGlobal = Ui("socialGlobal", panel.transform);
            Button("Website", menu.socialGlobal.transform).gameObject.AddComponent<WebLink>().m_url = "https://example.org/pcbuilding";
            Button("SteamNews", menu.socialGlobal.transform).gameObject.AddComponent<SteamWebLink>().m_url = "https://example.org/pcbuilding/news";

            GameObject whatsNew = Ui("WhatsNew", canvas, false);
            TMP_Text body = Ui<TextMeshProUGUI>("Body", whatsNew.transform);
            body.gameObject.AddComponent<Localize>().Term = "Menu/WhatsNew";
            body.gameObject.AddComponent<OpenTMPLinks>();
            WhatsNewPopUp popup = whatsNew.AddComponent<WhatsNewPopUp>();
            Set(popup, "m_body", body);
            Button("Close", whatsNew.transform, popup.Close);

            // The hard career differs from the first button only in its second argument.
            Button("PlayCareer", panel.transform, () => menu.PlayCareer(GameMode.CAREER, false));
            Button("PlayCareer Hard", panel.transform, () => menu.PlayCareer(GameMode.CAREER, true));
            Button("PlayCareer Esports", panel.transform, () => menu.PlayCareer(GameMode.DLC_ESPORTS, false));
            Button("PlayCareer ITSupport", panel.transform, () => menu.PlayCareer(GameMode.DLC_ITSUPPORT, false));
            foreach (KeyValuePair<string, GameMode> mode in Modes)
            {
                // The foreach variable is fresh on each pass, so every lambda keeps its own mode
                // rather than the last one.
                Button("ContinueCareer" + mode.Key, panel.transform, () => menu.ContinueCareer(mode.Value));
                Button("ShowLoadMenu" + mode.Key, panel.transform, () => menu.ShowLoadMenu(mode.Value));
            }
            Button("PlayFree", panel.transform, menu.PlayFree);
            Button("ShowWhatsNew", panel.transform, menu.ShowWhatsNew);
            Button("SetContext Esports", panel.transform, () => contexts.SetContext(CareerID.Esports));
            Button("SetContext IT", panel.transform, () => contexts.SetContext(CareerID.IT));
            // The click sound is the group Transform that Sounds built for the m_mouseClickSounds
            // field.
            canvas.gameObject.AddComponent<UISounds>().m_buttonSound = sounds.m_mouseClickSounds;
        }

        /// <summary>
        /// Keys are appended to button names: the empty key gives "ContinueCareer" and
        /// "ShowLoadMenu" for the base career, and " FreeBuild" gives "ContinueCareer FreeBuild".
        /// </summary>
        private static readonly Dictionary<string, GameMode> Modes = new Dictionary<string, GameMode>
        {
            { "", GameMode.CAREER }, { " FreeBuild", GameMode.FREEBUILD }, { " Esports", GameMode.DLC_ESPORTS }, { " ITSupport", GameMode.DLC_ITSUPPORT },
        };

        // The managers that outlive the scene (each on its own root, as they keep it with DontDestroyOnLoad).
        public static void Persistent()
        {
            // Only this one singleton is checked; when it exists, none of the managers or the
            // loading canvas are built again.
            if (Singleton<LevelLoadPersistency>.Instance != null)
            {
                return;
            }
            Obj("LevelLoadPersistency").AddComponent<LevelLoadPersistency>();
            Obj("WorkshopManager").AddComponent<WorkshopManager>();
            Obj("CareerModeManager").AddComponent<CareerModeManager>();
            Transform canvas = Canvas("LoadingScreen");
            // Index 0 holds the default CareerID and becomes m_defaultContext; indices 1 and 2 are
            // the career-specific ones passed as m_contexts.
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
            // Every loading context starts inactive with a fade time of 0.5.
            LoadingScreenContext context = Ui<LoadingScreenContext>(_name, _parent, false);
            Set(context, "m_id", _id);
            Set(context, "m_fadeTime", 0.5f);
            return context;
        }

        private static MenuContext Context(string _name, Transform _parent, CareerID _id, Color _theme, bool _active = true)
        {
            MenuContext context = Ui<MenuContext>(_name, _parent, _active);
            context.m_id = _id;
            context.m_colorTheme = _theme;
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
            // The two tunes are empty clips that carry only names.
            manager.m_tunes = new[] { new AudioClip { name = "Soundtrack1" }, new AudioClip { name = "Soundtrack2" } };
        }

        // Each sound the game plays is a group holding its variants (one here, with a blank clip).
        internal static SoundPlayer Sounds()
        {
            // Made inactive so SoundPlayer does not wake before its group fields are filled; Unity
            // holds Awake for a component added to an inactive object until the SetActive(true)
            // below.
            GameObject sounds = Obj("Sounds", null, false);
            SoundPlayer player = sounds.AddComponent<SoundPlayer>();
            // Only public instance Transform fields become groups: a field m_mouseClickSounds gets
            // a child "m_mouseClickSounds" holding "m_mouseClickSounds1", whose clip is named
            // after the field.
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
            return player;
        }

        // The message box, key bindings and input glyphs that every scene shares.
        public static void SharedUI(Transform _canvas, Transform _prefabs)
        {
            // CommonUI goes on whichever canvas is passed, so every scene that calls this gets its
            // own.
            CommonUI common = _canvas.gameObject.AddComponent<CommonUI>();
            Set(common, "m_pipeNodePreview", Ui<PipeNodePreview>("PipeNodePreview", _canvas, false).gameObject);
            Set(common, "m_pipeDepthHint", Ui<PipeDepthHint>("PipeDepthHint", _canvas, false));
            MessageBox box = Ui<MessageBox>("MessageBox", _canvas, false);
            // Yes and OK both call OnYes; only No calls OnNo.
            box.m_apply = Button("Yes", box.transform, box.OnYes);
            box.m_no = Button("No", box.transform, box.OnNo);
            box.m_ok = Button("OK", box.transform, box.OnYes);
            InputIcon icons = Ui<InputIcon>("InputIcon", _canvas);
            // The glyph images are templates for InputIcon and go under the prefabs parent, not
            // the canvas.
            icons.m_key = Ui<Image>("Key", _prefabs);
            Label("Name", icons.m_key.transform);
            icons.m_mouseDir = Ui<Image>("MouseDir", _prefabs);
            Label("Arrows", icons.m_mouseDir.transform);
            icons.m_mouseWheelDir = Ui<Image>("MouseWheel", _prefabs);
            Label("Arrows", icons.m_mouseWheelDir.transform);
            icons.m_mouseButtons = new[] { Ui<Image>("Mouse0", _prefabs), Ui<Image>("Mouse1", _prefabs), Ui<Image>("Mouse2", _prefabs) };
            GameObject keys = Ui("KeyBindings", _canvas, false);
            KeyBindingMenu bindings = keys.AddComponent<KeyBindingMenu>();
            // The row template also goes under prefabs; NamedAfterLabel renames each copy after
            // its Name label, and both its buttons go through Call so that a copy's click reaches
            // that copy's row.
            KeyBinding row = Ui<KeyBinding>("KeyBinding", _prefabs);
            row.m_text = Label("Name", row.transform);
            row.gameObject.AddComponent<NamedAfterLabel>().m_label = "Name";
            row.m_keyboard = Call("Keyboard", row.transform, row, "OnRedefineKey");
            row.m_joystick = Call("Joystick", row.transform, row, "OnRedefineJoystick");
            bindings.m_bindingPrefab = row;
            bindings.m_bindings = Ui<ScrollRect>("Bindings", keys.transform);
            bindings.m_bindings.content.gameObject.AddComponent<NavigateChildren>();
            // The reset button is another template under prefabs, not a child of the key-binding
            // page.
            bindings.m_resetButton = Button("Reset", _prefabs);
            bindings.m_redefinePrompt = Ui("RedefinePrompt", keys.transform, false);
            bindings.m_redefineText = Label("Text", bindings.m_redefinePrompt.transform);
            Button("OnApply", keys.transform, bindings.OnApply);
            Button("OnBack", keys.transform, bindings.OnBack);
        }

        // A button whose click calls a method of a component in its prefab, kept in the prefab's copies.
        private static Button Call(string _name, Transform _parent, Component _target, string _method)
        {
            // The target and method name are kept as fields because Unity points a copied prefab's
            // references to its own components at the copy's components; a lambda captured here
            // would keep calling the template.
            Button button = Button(_name, _parent);
            SceneCall call = button.gameObject.AddComponent<SceneCall>();
            call.m_target = _target;
            call.m_method = _method;
            return button;
        }

        internal static OptionsMenu Options(Transform _hud)
        {
            OptionsMenu options = Ui<OptionsMenu>("Options", _hud, false);
            Button("OnKeyBindings", options.transform, options.OnKeyBindings);
            Button("OnCredits", options.transform, options.OnCredits);
            // Look sensitivity runs from 1 to 30; cursor and zoom sensitivity run from 0.1 to 3.
            options.lookSens = Range("lookSens", options.transform, 1f, 30f);
            options.cursorSens = Range("cursorSens", options.transform, 0.1f, 3f);
            options.zoomSens = Range("zoomSens", options.transform, 0.1f, 3f);
            options.m_language = Ui<Dropdown>("m_language", options.transform);
            // The dropdown indices follow this fixed order of ten names.
            options.m_language.AddOptions(new List<string> { "English", "Français", "Русский", "Deutsch", "Português", "日本語", "简体中文", "Español", "한국어", "Polski" });
            options.quality = Ui<Dropdown>("quality", options.transform);
            options.quality.AddOptions(new List<string> { "Low", "Medium", "High", "Ultra" });
            // Each name must match a public field of OptionsMenu: GetField returns null for any
            // other name, and SetValue then throws.
            foreach (string name in new[] { "enableChroma", "enableAura" })
            {
                Toggle toggle = Ui<Toggle>(name, options.transform);
                // One Check image serves as both the toggle's on-mark and its click target.
                toggle.graphic = toggle.targetGraphic = Ui<Image>("Check", toggle.transform);
                typeof(OptionsMenu).GetField(name).SetValue(options, toggle);
            }
            return options;
        }

        private static Slider Range(string _name, Transform _parent, float _min, float _max)
        {
            Slider slider = Ui<Slider>(_name, _parent);
            // The minimum is set before the maximum; Slider clamps its value to the range as each
            // bound changes.
            slider.minValue = _min;
            slider.maxValue = _max;
            return slider;
        }

        // The credits page, its links in the text.
        private static GameObject Credits(Transform _canvas)
        {
            GameObject credits = Ui("Credits", _canvas, false);
            TextMeshProUGUI text = Ui<TextMeshProUGUI>("CreditsText", credits.transform);
            text.text = "Made with the help of <link=\"https://example.org/pcbuilding/credits\">our friends</link>";
            // The link markup stays in the text itself; OpenTMPLinks sits on the same object as
            // that text.
            text.gameObject.AddComponent<OpenTMPLinks>();
            return credits;
        }

        private static void LoadMenu(Transform _hud, Transform _prefabs)
        {
            SaveLoadMenu menu = Ui<SaveLoadMenu>("LoadMenu", _hud, false);
            // The load menu starts hidden under the HUD, and the overwrite prompt with its accept
            // and cancel buttons is hidden inside it.
            menu.overwritePrompt = Ui("OverwritePrompt", menu.transform, false);
            menu.acceptOverwrite = Button("acceptOverwrite", menu.overwritePrompt.transform);
            menu.cancelOverwrite = Button("cancelOverwrite", menu.overwritePrompt.transform);
            SaveRows(menu, _prefabs);
        }

        // The save menus' rows: a save with its delete button and PCs, and the new-save button.
        internal static void SaveRows(SaveLoadMenu _menu, Transform _prefabs)
        {
            // The row template goes under prefabs. Its select button is a Button on the row
            // itself, while Delete is a child of the row.
            GameObject row = Ui("SaveGame", _prefabs);
            SaveGameDisplay display = row.AddComponent<SaveGameDisplay>();
            display.selectButton = row.AddComponent<Button>();
            display.m_deleteButton = Button("Delete", row.transform);
            display.workbenches = new[] { Ui<Image>("PC1", row.transform), Ui<Image>("PC2", row.transform), Ui<Image>("PC3", row.transform) };
            _menu.saveGameDisplayPrefab = display;
            // The new-save entry is a bare button template, also under prefabs.
            _menu.newSaveGameDisplayPrefab = Button("NewSave", _prefabs);
        }
    }

    // A button's call as a scene file keeps it: the method of a component, which in a copy is the copy's own.
    public class SceneCall : MonoBehaviour
    {
        public Component m_target;
        public string m_method;

        private void Awake()
        {
            // Listeners added at runtime are not copied with an object, so each copy adds its own
            // in Awake. The method is looked up by name on every click and must be public,
            // instance and parameterless, since it gets a null argument list. Call adds the Button
            // before SceneCall, so GetComponent finds it.
            GetComponent<Button>().onClick.AddListener(() => m_target.GetType().GetMethod(m_method).Invoke(m_target, null));
        }
    }
}
