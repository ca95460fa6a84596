// A bench as the workshop scenes hold it: the slot, and for a workbench its desk (peripherals, monitor, the in-game PC and its camera); and the in-game PC's program windows.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds the workshop benches and the in-game PC entirely from code, as GameObject trees wired
    /// to the game's components. RegisterPrograms must run before Bench: it fills the static
    /// templates (window frame, program icon, start menu, task-bar button, firmware row) under one
    /// holder, and registers a window and an icon for each program id. Bench makes the slot; for a
    /// workbench or office PC, Desk adds peripherals and a monitor whose screen gets the virtual
    /// computer from Computer and Bios, which hand those static templates to the OS and firmware
    /// screen. If RegisterPrograms has not run, those templates are null. Most buttons are bound
    /// through BenchButton using the target type name and method name as strings, plus an optional
    /// string argument.
    /// </summary>
    public static class WorkstationKit
    {
        /// <summary>
        /// Templates filled by RegisterPrograms and read by Computer, Bios and the program
        /// builders. They stay null until it runs, and each further call replaces them with a new
        /// set under a new holder.
        /// </summary>
        private static Transform s_prefabs;
        private static WindowFrame s_frame;
        private static ProgramIcon s_icon;
        private static StartMenu s_startMenu;
        private static OSProgramDesc s_userApp;
        private static Button s_taskButton;
        private static BiosScreenParam s_biosParam;

        // A bench slot named _name under _parent; a workbench or the office PC also gets its workstation (desk, peripherals, monitor, PC).
        public static BenchSlot Bench(Transform _parent, string _name, BenchSlot.Type _type, PerifBenchID _id = PerifBenchID.NONE)
        {
            // Runs for every bench, before any connector, route or icon is asked of PartPrefabs
            // below.
            PartPrefabs.RegisterAll();
            // The false here pairs with SetActive(true) at the end. The root stays inactive while
            // everything is wired, so Unity does not run Awake or OnEnable on the added components
            // until their fields are set.
            GameObject root = SceneKit.Obj(_name, _parent, false);
            Transform slotParent = root.transform;
            WorkStation station = null;
            // Only these two types get a desk. Any other type leaves station null and gets no
            // peripherals, monitor or PC.
            if (_type == BenchSlot.Type.WORKBENCH || _type == BenchSlot.Type.SHOP_COMPUTER)
            {
                station = Desk(root, _id);
                slotParent = station.transform;
            }
            // The slot holds nothing but the PC that sits in it (loading a PC replaces its first child).
            GameObject slotObj = SceneKit.Obj(_name + " Slot", slotParent);
            slotObj.layer = PartPrefabs.PartLayer;
            // A workbench holds the note of the job worked on it (made below); the other benches hold none. The slot itself is
            // its highlight, so an empty pad has no child and takes a delivered case.
            BenchUnfilled.Keep(slotObj, typeof(BenchSlot), _type == BenchSlot.Type.WORKBENCH ? new[] { "m_packedObject", "m_ghostVisuals", "m_interactionVisuals" } : new[] { "m_packedObject", "m_postItLocator", "m_ghostVisuals", "m_interactionVisuals" });
            // A 0.6-unit cube centred on the slot object; the same collider is handed to the slot
            // below.
            BoxCollider col = slotObj.AddComponent<BoxCollider>();
            col.size = new Vector3(0.6f, 0.6f, 0.6f);
            BenchSlot slot = slotObj.AddComponent<BenchSlot>();
            slot.m_type = _type;
            slot.col = col;
            // The orbit camera starts disabled, and its CameraOrbit target is the slot object
            // itself.
            slot.orbitCamera = SceneKit.Obj("OrbitCamera", slotParent).AddComponent<Camera>();
            slot.orbitCamera.enabled = false;
            slot.orbitCamera.gameObject.AddComponent<CameraOrbit>().m_target = slotObj.transform;
            slot.PlayerResetPosition = SceneKit.Obj("PlayerReset", slotParent);
            // One unit back along the parent's local z axis from the bench origin.
            slot.PlayerResetPosition.transform.localPosition = new Vector3(0f, 0f, -1f);
            if (station)
            {
                // Links the desk back to its slot; this only happens when a desk was built.
                station.m_slot = slot;
            }
            if (_type == BenchSlot.Type.WORKBENCH)
            {
                // Beside the slot, which holds nothing but its PC.
                slot.m_postItLocator = SceneKit.Obj("PostItLocator", slotParent).AddComponent<PostItSlot>();
            }
            // Switched on last, after every field above is assigned.
            root.SetActive(true);
            return slot;
        }

        /// <summary>
        /// Turns the bench root into a workstation with four connectors, three cable routes and
        /// four peripheral slots. The monitor's screen carries the virtual computer and, on the
        /// desk, a disabled camera for using it.
        /// </summary>
        private static WorkStation Desk(GameObject _root, PerifBenchID _id)
        {
            WorkStation station = _root.AddComponent<WorkStation>();
            station.m_benchID = _id;
            Transform t = _root.transform;
            PartPrefabs.Connector(t, "KEYBOARD", true);
            PartPrefabs.Connector(t, "MOUSE", true);
            PartPrefabs.Connector(t, "HDMI", true);
            PartPrefabs.Connector(t, "POWER", true);
            // The routes pair cable ids with named connectors: PCMains with POWER, GpuHDMI with
            // HDMI, and MotherboardUsb with both KEYBOARD and MOUSE.
            PartPrefabs.Route(t, Cable.GenericId.None, Cable.GenericId.PCMains, "POWER");
            PartPrefabs.Route(t, Cable.GenericId.None, Cable.GenericId.GpuHDMI, "HDMI");
            PartPrefabs.Route(t, Cable.GenericId.None, Cable.GenericId.MotherboardUsb, "KEYBOARD", "MOUSE");
            PeripheralSlot keyboard = Peripheral<PeripheralSlot>(t, PartDesc.Type.Keyboards, "KEYBOARD_1");
            PeripheralSlot mouse = Peripheral<PeripheralSlot>(t, PartDesc.Type.Mice, "MOUSE_1");
            PeripheralSlot pad = Peripheral<PeripheralSlot>(t, PartDesc.Type.MousePads, "MOUSEPAD_1");
            MonitorPerifSlot monitor = Peripheral<MonitorPerifSlot>(t, PartDesc.Type.Monitors, "MONITOR_1");
            // The order is keyboard, mouse, pad, monitor. The monitor fits this array because the
            // Peripheral constraint makes MonitorPerifSlot a PeripheralSlot. Any code reading the
            // array by position depends on this order.
            station.m_peripheralSlots = new PeripheralSlot[] { keyboard, mouse, pad, monitor };
            Transform screen = SceneKit.Ui("Screen", monitor.transform).transform;
            // A screen in the world: the player's screen cursor meets it only through the monitor's camera.
            screen.gameObject.AddComponent<Canvas>();
            screen.gameObject.AddComponent<GraphicRaycaster>().enabled = false;
            monitor.m_monitorDisplay = screen.gameObject;
            Computer(screen);
            // The computer camera hangs from the desk root rather than the monitor and starts
            // disabled. InteractableComputer receives it as a GameObject.
            GameObject camera = SceneKit.Obj("ComputerCamera", t);
            camera.AddComponent<Camera>().enabled = false;
            // The collider and the interaction component sit on the same Screen object that
            // carries the Canvas and the VirtualComputer.
            screen.gameObject.AddComponent<BoxCollider>();
            screen.gameObject.AddComponent<InteractableComputer>().m_camera = camera;
            return station;
        }

        /// <summary>
        /// Names the object after the enum value; for example, PartDesc.Type.Keyboards gives
        /// "KeyboardsSlot". _default is stored as the slot's default peripheral id, such as
        /// "KEYBOARD_1".
        /// </summary>
        private static T Peripheral<T>(Transform _desk, PartDesc.Type _type, string _default) where T : PeripheralSlot
        {
            GameObject go = SceneKit.Obj(_type + "Slot", _desk);
            go.AddComponent<BoxCollider>();
            T slot = go.AddComponent<T>();
            slot.m_type = _type;
            slot.m_defaultPeripheralId = _default;
            return slot;
        }

        // The monitor's picture: off screen, boot screen, firmware settings, and the OS desktop with its task bar.
        private static void Computer(Transform _screen)
        {
            VirtualComputer pc = SceneKit.Ui<VirtualComputer>("VirtualComputer", _screen);
            Transform t = pc.transform;
            pc.m_offScreen = SceneKit.Ui("OffScreen", t);
            pc.m_bootScreen = SceneKit.Ui("BootScreen", t);
            pc.m_bootText = SceneKit.Label("BootText", pc.m_bootScreen.transform);
            pc.m_bios = Bios(t);
            // The desktop is fixed at 1280 by 720 UI units; the background, wallpaper and task bar
            // are made as its children.
            RectTransform desk = (RectTransform)SceneKit.Ui("Desktop", t).transform;
            desk.sizeDelta = new Vector2(1280f, 720f);
            OS os = desk.gameObject.AddComponent<OS>();
            pc.m_os = os;
            // In a Canvas, sibling order sets draw order, so Background draws first, then
            // Wallpaper, with TaskBar on top.
            os.m_background = SceneKit.Ui<Image>("Background", desk);
            os.m_desktop = SceneKit.Ui<Image>("Wallpaper", desk);
            os.m_desktop.sprite = PartPrefabs.Icon("DefaultWallpaper");
            // These four templates come from RegisterPrograms and are null here if it has not run
            // yet.
            os.m_framePrefab = s_frame;
            os.m_programIconPrefab = s_icon;
            os.m_startMenuPrefab = s_startMenu;
            os.m_userAppDesc = s_userApp;
            os.m_exeIcon = PartPrefabs.Icon("exe");
            os.m_imageIcon = PartPrefabs.Icon("image");
            os.m_docIcon = PartPrefabs.Icon("doc");
            TaskBar bar = SceneKit.Ui<TaskBar>("TaskBar", desk);
            os.m_taskBar = bar;
            bar.m_buttons = SceneKit.Ui("Buttons", bar.transform).transform;
            // Also set by RegisterPrograms; each task-bar button is this template, with one child
            // label.
            bar.m_buttonPrefab = s_taskButton;
            // The start button calls OS.OnOpenStartMenu through a direct delegate, unlike the
            // name-bound BenchButton buttons elsewhere.
            SceneKit.Button("StartButton", bar.transform, os.OnOpenStartMenu);
        }

        // The firmware settings: a row per setting (its up and down buttons are "NAME/Up" and "NAME/Down"), the speeds, and the way out.
        private static BiosScreen Bios(Transform _pc)
        {
            // Made with false, like the bench root, so the firmware screen starts inactive.
            BiosScreen bios = SceneKit.Ui<BiosScreen>("BiosScreen", _pc, false);
            bios.m_paramWindow = SceneKit.Ui("Settings", bios.transform).transform;
            bios.m_cpuSpeedText = SceneKit.Label("CPUSpeed", bios.transform);
            bios.m_ramSpeedText = SceneKit.Label("RAMSpeed", bios.transform);
            bios.m_message = SceneKit.Label("Message", bios.transform);
            // Bound by strings ("BiosScreen", "OnSaveAndExit"), so renaming that method is not
            // caught at compile time.
            Click("SaveAndExit", bios.transform, "BiosScreen", "OnSaveAndExit");
            // The row template from RegisterPrograms, with its Name and Value labels and Up and
            // Down buttons.
            bios.m_paramPrefab = s_biosParam;
            return bios;
        }

        // Window, icon and start-menu templates, and the program windows "Programs/<id>" (built before the programs table is first read).
        public static void RegisterPrograms(Transform _holder)
        {
            // Must come first, because Window and every template below are created under
            // s_prefabs.
            s_prefabs = SceneKit.Ui("OSPrefabs", _holder).transform;
            // The generic frame each OS gets as its frame template; it is made by the same Window
            // helper as the program windows.
            s_frame = Window("WindowFrame").GetComponent<WindowFrame>();
            s_icon = SceneKit.Ui<ProgramIcon>("ProgramIcon", s_prefabs);
            s_icon.m_text = SceneKit.Label("Name", s_icon.transform);
            s_icon.m_image = SceneKit.Ui<Image>("Image", s_icon.transform);
            s_icon.m_highlight = SceneKit.Ui("Highlight", s_icon.transform);
            s_icon.m_badge = SceneKit.Ui<Image>("Badge", s_icon.transform).gameObject.AddComponent<ProgramBadge>();
            // Binds the icon's own object to ProgramIcon.OnClick, with m_nameFrom pointing at the
            // icon's Name label.
            BenchButton.Add(s_icon.gameObject, "ProgramIcon", "OnClick").m_nameFrom = s_icon.m_text;
            s_startMenu = SceneKit.Ui<StartMenu>("StartMenu", s_prefabs);
            BenchButton.Add(SceneKit.Ui("Shutdown", s_startMenu.transform), "StartMenu", "OnShutdown");
            BenchButton.Add(SceneKit.Ui("Restart", s_startMenu.transform), "StartMenu", "OnRestart");
            StartMenuItem item = SceneKit.Ui<StartMenuItem>("StartMenuItem", s_prefabs);
            item.m_name = SceneKit.Label("Name", item.transform);
            item.m_icon = SceneKit.Ui<Image>("Icon", item.transform);
            BenchButton.Add(item.gameObject, "StartMenuItem", "OnClick").m_nameFrom = item.m_name;
            s_startMenu.m_itemPrefab = item;
            // A program description whose panel is a bare object in the holder; it is marked as
            // not installable.
            s_userApp = SceneKit.Ui<OSProgramDesc>("UserFile", s_prefabs);
            s_userApp.m_panel = SceneKit.Ui("UserFilePanel", s_prefabs);
            s_userApp.m_canBeInstalled = false;
            s_taskButton = SceneKit.Ui<Button>("TaskBarButton", s_prefabs);
            // Only a child label is added here; no field keeps a reference to it.
            SceneKit.Label("Label", s_taskButton.transform);
            s_biosParam = SceneKit.Ui<BiosScreenParam>("BiosParam", s_prefabs);
            s_biosParam.m_name = SceneKit.Label("Name", s_biosParam.transform);
            s_biosParam.m_value = SceneKit.Label("Value", s_biosParam.transform);
            // Up passes "1" and Down passes "-1" to BiosScreenParam.Change as string arguments;
            // the GPU tuner rows use the same pattern.
            Click("Up", s_biosParam.transform, "BiosScreenParam", "Change", "1");
            Click("Down", s_biosParam.transform, "BiosScreenParam", "Change", "-1");
            s_biosParam.gameObject.AddComponent<NamedAfterLabel>().m_label = "Name";
            // Each window is registered under "Programs/" plus its id. The id must match exactly
            // what is looked up, including the mixed-case SpaceRacer.
            Resources.Register("Programs/ADDPROGRAM", AddProgram());
            // BENCHMARK and STRESS_TEST share one builder; they differ only in the app object's
            // name, the run button's name and m_stressTest.
            Resources.Register("Programs/BENCHMARK", Benchmark("BENCHMARK", "ThreedMarkApp", "RunBenchmark", false));
            Resources.Register("Programs/GPU_TUNER", Tuner());
            // ERROR_APP, like SpaceRacer below, is a bare frame with no app content inside.
            Resources.Register("Programs/ERROR_APP", Window("ERROR_APP"));
            Resources.Register("Programs/STRESS_TEST", Benchmark("STRESS_TEST", "StressTestApp", "RunStressTest", true));
            Resources.Register("Programs/VIRUS_SCAN", VirusScan());
            Resources.Register("Programs/HWINFO", HWInfo());
            Resources.Register("Programs/SELECTWALLPAPER", Wallpaper());
            Resources.Register("Programs/MUSICPLAYER", MusicPlayer());
            Resources.Register("Programs/DISC_SCAN", Tool<ElraTor.ITSupportAppToolDiscScan>("DISC_SCAN"));
            Resources.Register("Programs/DISC_DEFRAG", Tool<ElraTor.ITSupportAppToolDiscDefrag>("DISC_DEFRAG"));
            Resources.Register("Programs/NETWORK_ANALYSE", Tool<ElraTor.ITSupportAppToolNetworkAnalyse>("NETWORK_ANALYSE"));
            Resources.Register("Programs/REFORMAT", Tool<ElraTor.ITSupportAppToolReformat>("REFORMAT"));
            Resources.Register("Programs/LED_DRIVER", LEDDriver());
            Resources.Register("Programs/BOOT_SOUND", BootSound());
            Resources.Register("Programs/SpaceRacer", Window("SpaceRacer"));
            // These are the same sixteen ids as the windows above, so each program also gets an
            // icon under "Icons/" plus its id, taken from PartPrefabs.Icon.
            foreach (string id in new[] { "ADDPROGRAM", "ERROR_APP", "BENCHMARK", "STRESS_TEST", "VIRUS_SCAN", "GPU_TUNER", "HWINFO", "SELECTWALLPAPER", "MUSICPLAYER", "DISC_SCAN", "DISC_DEFRAG", "NETWORK_ANALYSE", "REFORMAT", "LED_DRIVER", "BOOT_SOUND", "SpaceRacer" })
            {
                Resources.Register("Icons/" + id, PartPrefabs.Icon(id));
            }
        }

        // A window with its own frame (title, icon, close button).
        private static GameObject Window(string _name)
        {
            // The frame component sits on the window's root, which is the object returned and
            // registered.
            WindowFrame frame = SceneKit.Ui<WindowFrame>(_name, s_prefabs);
            frame.m_title = SceneKit.Label("Title", frame.transform);
            frame.m_icon = SceneKit.Ui<Image>("Icon", frame.transform);
            // The close button is bound by name to WindowFrame.OnClose.
            BenchButton.Add(SceneKit.Ui("Close", frame.transform), "WindowFrame", "OnClose");
            return frame.gameObject;
        }

        /// <summary>
        /// Shorthand for a new UI object named _name and bound by BenchButton. _arg is a string
        /// such as "1", "true" or a list index, or null when the method takes none.
        /// </summary>
        private static void Click(string _name, Transform _parent, string _type, string _method, string _arg = null)
        {
            BenchButton.Add(SceneKit.Ui(_name, _parent), _type, _method, _arg);
        }

        /// <summary>
        /// The add and remove buttons call SetMode with "true" and "false". List entries use the
        /// shared program icon template, and both popups start inactive.
        /// </summary>
        private static GameObject AddProgram()
        {
            GameObject w = Window("ADDPROGRAM");
            Transform t = w.transform;
            AddProgramApp app = SceneKit.Ui<AddProgramApp>("AddProgramApp", t);
            app.m_message = SceneKit.Label("Message", app.transform);
            app.m_addButton = SceneKit.Ui<Button>("AddMode", app.transform);
            app.m_removeButton = SceneKit.Ui<Button>("RemoveMode", app.transform);
            BenchButton.Add(app.m_addButton.gameObject, "AddProgramApp", "SetMode", "true");
            BenchButton.Add(app.m_removeButton.gameObject, "AddProgramApp", "SetMode", "false");
            app.m_programList = SceneKit.Ui<ScrollRect>("ProgramList", app.transform);
            app.m_programList.content = (RectTransform)SceneKit.Ui("Content", app.m_programList.transform).transform;
            app.programIconPrefab = s_icon;
            app.m_installPopup = SceneKit.Ui("InstallPopup", app.transform, false);
            app.m_actionName = SceneKit.Label("ActionName", app.m_installPopup.transform);
            app.m_installProgramName = SceneKit.Label("ProgramName", app.m_installPopup.transform);
            app.m_installProgress = SceneKit.Ui<Image>("Progress", app.m_installPopup.transform);
            app.m_restartPopup = SceneKit.Ui("RestartPopup", app.transform, false);
            Click("RestartYes", app.m_restartPopup.transform, "AddProgramApp", "OnRestartYes");
            Click("RestartNo", app.m_restartPopup.transform, "AddProgramApp", "OnRestartNo");
            return w;
        }

        // The benchmark window, or the stress test's: the same app run for a score or under full load.
        private static GameObject Benchmark(string _id, string _app, string _run, bool _stressTest)
        {
            GameObject w = Window(_id);
            // The component is ThreedMarkApp in both cases; only the object's name follows _app.
            // That is why the run button binds to "ThreedMarkApp" even in the stress test, whose
            // object is named StressTestApp.
            ThreedMarkApp app = SceneKit.Ui<ThreedMarkApp>(_app, w.transform);
            app.m_stressTest = _stressTest;
            app.m_runButton = SceneKit.Ui<Button>(_run, app.transform);
            BenchButton.Add(app.m_runButton.gameObject, "ThreedMarkApp", "OnRun");
            app.m_progress = SceneKit.Ui<Image>("Progress", app.transform);
            app.m_result = SceneKit.Label("Result", app.transform);
            return w;
        }

        // An IT-support tool: its start button plays the progress animation, which ends in "Finished".
        private static GameObject Tool<T>(string _id) where T : ElraTor.ITSupportAppToolBase
        {
            GameObject w = Window(_id);
            // The object name and the BenchButton target both use typeof(T).Name; for example,
            // ElraTor.ITSupportAppToolDiscScan gives "ITSupportAppToolDiscScan".
            T tool = SceneKit.Ui<T>(typeof(T).Name, w.transform);
            Animator animator = tool.gameObject.AddComponent<Animator>();
            animator.AddTransition("Play", 1f, "Running");
            animator.AddExitTransition("Running", "Finished");
            // The start button object is named after the handler it calls.
            Button button = SceneKit.Ui<Button>("OnStartButtonPressed", tool.transform);
            BenchButton.Add(button.gameObject, typeof(T).Name, "OnStartButtonPressed");
            // These fields are set through SceneKit.Set by name, so the strings must match the
            // tool's field names; the compiler does not check them.
            SceneKit.Set(tool, "m_animator", animator);
            SceneKit.Set(tool, "m_button", button);
            SceneKit.Set(tool, "m_buttonText", SceneKit.Label("Label", button.transform));
            return w;
        }

        private static GameObject LEDDriver()
        {
            GameObject w = Window("LED_DRIVER");
            LEDDriverApp app = SceneKit.Ui<LEDDriverApp>("LEDDriverApp", w.transform);
            Transform t = app.transform;
            // Two dropdowns, for the light and the effect, and three input fields for red, green
            // and blue. The apply button calls LEDDriverApp.OnApply.
            app.m_lights = SceneKit.Ui<Dropdown>("Light", t);
            app.m_red = SceneKit.Ui<InputField>("Red", t);
            app.m_green = SceneKit.Ui<InputField>("Green", t);
            app.m_blue = SceneKit.Ui<InputField>("Blue", t);
            app.m_effect = SceneKit.Ui<Dropdown>("Effect", t);
            Click("ApplyLights", t, "LEDDriverApp", "OnApply");
            return w;
        }

        // The start-up sounds on offer (blank clips).
        private static GameObject BootSound()
        {
            GameObject w = Window("BOOT_SOUND");
            BootSoundApp app = SceneKit.Ui<BootSoundApp>("BootSoundApp", w.transform);
            // Each name makes an AudioClip with only its name set, kept in this order, so
            // StartupSound1 is element 0 and StartupSound3 is element 2.
            app.m_sounds = new[] { "StartupSound1", "StartupSound2", "StartupSound3" }.Select(x => new AudioClip { name = x }).ToArray();
            app.m_choice = SceneKit.Ui<Dropdown>("Sound", app.transform);
            Click("ApplySound", app.transform, "BootSoundApp", "OnApply");
            return w;
        }

        private static GameObject VirusScan()
        {
            GameObject w = Window("VIRUS_SCAN");
            VirusScanApp app = SceneKit.Ui<VirusScanApp>("VirusScanApp", w.transform);
            app.m_title = SceneKit.Label("ScanTitle", app.transform);
            app.m_body = SceneKit.Label("ScanBody", app.transform);
            // One button bound to VirusScanApp.OnButton, with its label kept in m_buttonText.
            app.m_button = SceneKit.Ui<Button>("ScanButton", app.transform);
            app.m_buttonText = SceneKit.Label("Label", app.m_button.transform);
            BenchButton.Add(app.m_button.gameObject, "VirusScanApp", "OnButton");
            return w;
        }

        private static GameObject Tuner()
        {
            GameObject w = Window("GPU_TUNER");
            GPUTuner app = SceneKit.Ui<GPUTuner>("GPUTuner", w.transform);
            app.m_sliderWindow = SceneKit.Ui("Sliders", app.transform).transform;
            app.m_clockSpeedText = SceneKit.Label("ClockSpeed", app.transform);
            app.m_memSpeedText = SceneKit.Label("MemSpeed", app.transform);
            app.m_voltageText = SceneKit.Label("Voltage", app.transform);
            Click("Apply", app.transform, "GPUTuner", "OnApply");
            Click("Reset", app.transform, "GPUTuner", "OnReset");
            // The slider-row template is made in the shared holder, not inside the window, so it
            // is not part of the object registered as GPU_TUNER.
            GPUTunerParam param = SceneKit.Ui<GPUTunerParam>("TunerParam", s_prefabs);
            param.m_name = SceneKit.Label("Name", param.transform);
            param.m_value = SceneKit.Label("Value", param.transform);
            param.m_slider = SceneKit.Ui<Slider>("Slider", param.transform);
            // Only the Up button takes its name from the row's Name label; Down is bound without
            // one.
            BenchButton.Add(SceneKit.Ui("Up", param.transform), "GPUTunerParam", "Change", "1").m_nameFrom = param.m_name;
            Click("Down", param.transform, "GPUTunerParam", "Change", "-1");
            app.m_tunerParamPrefab = param;
            return w;
        }

        private static GameObject HWInfo()
        {
            GameObject w = Window("HWINFO");
            HWInfoApp app = SceneKit.Ui<HWInfoApp>("HWInfoApp", w.transform);
            app.m_content = SceneKit.Ui("Content", app.transform).transform;
            // The row template lives in the shared holder. Its expand and collapse buttons start
            // inactive and call SetExpanded with "true" and "false".
            HWInfoRow row = SceneKit.Ui<HWInfoRow>("HWInfoRow", s_prefabs);
            row.m_key = SceneKit.Label("Key", row.transform);
            row.m_value = SceneKit.Label("Value", row.transform);
            row.m_expand = SceneKit.Ui<Button>("Expand", row.transform, false);
            row.m_collapse = SceneKit.Ui<Button>("Collapse", row.transform, false);
            BenchButton.Add(row.m_expand.gameObject, "HWInfoRow", "SetExpanded", "true").m_nameFrom = row.m_key;
            BenchButton.Add(row.m_collapse.gameObject, "HWInfoRow", "SetExpanded", "false");
            app.m_rowPrefab = row;
            return w;
        }

        private static GameObject Wallpaper()
        {
            GameObject w = Window("SELECTWALLPAPER");
            WallpaperApp app = SceneKit.Ui<WallpaperApp>("WallpaperApp", w.transform);
            Transform t = app.transform;
            app.m_title = SceneKit.Label("WallpaperTitle", t);
            PCBS.FileExplorer.FileExplorer files = SceneKit.Ui<PCBS.FileExplorer.FileExplorer>("FileExplorer", t);
            PCBS.FileExplorer.FileExplorerRow row = SceneKit.Ui<PCBS.FileExplorer.FileExplorerRow>("FileRow", s_prefabs);
            // The row's inner button starts inactive. Clicks on a row reach
            // FileExplorerRow.ClickOnItem through the BenchButton on the row object itself, named
            // from its Name label.
            SceneKit.Set(row, "m_button", SceneKit.Ui<Button>("Button", row.transform, false));
            Text rowName = SceneKit.Label("Name", row.transform);
            SceneKit.Set(row, "m_rowName", rowName);
            BenchButton.Add(row.gameObject, "FileExplorerRow", "ClickOnItem").m_nameFrom = rowName;
            SceneKit.Set(files, "m_rowPrefab", row);
            SceneKit.Set(files, "m_container", SceneKit.Ui("Files", files.transform).transform);
            SceneKit.Set(files, "m_currentPathLabel", SceneKit.Label("Path", files.transform));
            SceneKit.Set(files, "m_goToParent", SceneKit.Ui<Button>("ParentFolder", files.transform));
            SceneKit.Set(files, "m_fileFilters", new[] { "*.png", "*.jpg" });
            app.m_explorer = files;
            app.m_preview = SceneKit.Ui<Image>("Preview", t);
            app.m_preserveAspect = SceneKit.Ui<Toggle>("PreserveAspect", t);
            app.m_aspectText = SceneKit.Label("Label", app.m_preserveAspect.transform);
            app.m_apply = SceneKit.Ui<Button>("ApplyWallpaper", t);
            app.m_applyText = SceneKit.Label("Label", app.m_apply.transform);
            // Cancel is a plain UI object bound by name to WallpaperApp.OnCancel; its label is
            // kept in m_cancelText.
            GameObject cancel = SceneKit.Ui("CancelWallpaper", t);
            app.m_cancelText = SceneKit.Label("Label", cancel.transform);
            BenchButton.Add(cancel, "WallpaperApp", "OnCancel");
            return w;
        }

        private static GameObject MusicPlayer()
        {
            GameObject w = Window("MUSICPLAYER");
            MusicPlayerApp app = SceneKit.Ui<MusicPlayerApp>("MusicPlayerApp", w.transform);
            Transform t = app.transform;
            app.m_nowPlaying = SceneKit.Label("NowPlaying", t);
            Click("PlayPause", t, "MusicPlayerApp", "OnPlayPause");
            Click("NextTrack", t, "MusicPlayerApp", "OnNext");
            Click("PrevTrack", t, "MusicPlayerApp", "OnPrev");
            app.m_shuffle = SceneKit.Ui<Toggle>("Shuffle", t);
            app.m_loop = SceneKit.Ui<Toggle>("Loop", t);
            app.m_mute = SceneKit.Ui<Toggle>("Mute", t);
            // Each source button passes its index as a string: Soundtrack "0", UserFolder "1",
            // Radio "2". Reordering this array changes what OnSource receives.
            string[] sources = { "Soundtrack", "UserFolder", "Radio" };
            for (int i = 0; i < sources.Length; i++)
            {
                Click(sources[i], t, "MusicPlayerApp", "OnSource", i.ToString());
            }
            app.m_userPath = SceneKit.Ui<InputField>("UserPath", t);
            app.m_trackList = SceneKit.Ui("Tracks", t).transform;
            // The track template sits in the shared holder with a Name label and an Enabled
            // toggle; neither is stored in a field.
            app.m_trackPrefab = SceneKit.Ui<Button>("Track", s_prefabs);
            SceneKit.Label("Name", app.m_trackPrefab.transform);
            SceneKit.Ui<Toggle>("Enabled", app.m_trackPrefab.transform);
            return w;
        }
    }
}
