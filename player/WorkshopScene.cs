// The career and free-build workshops ("Workshop", "Workshop_V2"): the player, the workshop's hub with its save system,
// career and calendar, the benches, the whiteboard, cupboard, doors, lights, the office PC, the workshop UI and the pause menu.
using System.Collections.Generic;
using PCBS;
using UnityEngine;
using UnityEngine.UI;
using static Player.SceneKit;

namespace Player
{
    public static class WorkshopScene
    {
        public static void BuildV1()
        {
            Build(false);
        }

        public static void BuildV2()
        {
            Build(true);
        }

        /// <summary>
        /// Builds both workshops, and the flag sets the three ways they differ: the scene root's
        /// name, the number of workbenches (two or three), and whether the lift pair and sliding
        /// door exist. The order matters: shared persistent objects and data come first, then the
        /// canvas, then the world, and the UI panels last. Objects created under the inactive
        /// "Prefabs" holder act only as templates for Instantiate.
        /// </summary>
        private static void Build(bool _v2)
        {
            MainMenuScene.Persistent();
            // The threshold table is static, so it survives scene loads; once loaded, later builds
            // of either workshop skip parsing Levels.html again.
            if (LevelProgression.s_levelKudosThreshold == null)
            {
                LevelProgression.Load(Data("Levels.html"));
            }
            // A parentless, inactive holder, so every template placed under it stays inactive
            // while its copies can be shown.
            Transform prefabs = Prefabs(null);
            Obj("GameController").AddComponent<GameController>();
            Obj("Achievements").AddComponent<Achievements>().m_achievementDesc = Data("Achievements.html");
            Obj("ScreenFade").AddComponent<ScreenFade>();
            // Kept for the lift doors below, which take their up and down door sounds from it.
            SoundPlayer sounds = MainMenuScene.Sounds();
            // The shared UI first: its Start draws the back button's glyph before the walk state hides the button.
            Transform canvas = Canvas("WorkshopCanvas");
            MainMenuScene.SharedUI(canvas, prefabs);
            Transform scene = Obj(_v2 ? "Workshop_V2" : "Workshop").transform;

            // One hub object carries the save system, controller, career status, career data,
            // notes, free-build config and debug menu, so they can find one another on the same
            // object.
            GameObject hub = Obj("WorkshopController", scene);
            hub.AddComponent<SaveLoadSystem>();
            WorkshopController ctrl = hub.AddComponent<WorkshopController>();
            hub.AddComponent<CareerStatus>();
            // The workshop passes its own story-job and prebuild files; the other tables are the
            // same for every caller of CareerData.
            CareerDesc desc = CareerData(hub, "StoryJobs.html", "Prebuilds.html");
            // Thirteen empty entries; no icon sprites are assigned here.
            desc.m_jobIcons = new Sprite[13];
            hub.AddComponent<NotesAppCloud>();
            hub.AddComponent<FreebuildConfig>();
            hub.AddComponent<DebugMenu>();
            // The post-it template lives under the inactive prefabs holder, and its text label is
            // created as its child so copies carry their own label.
            GameObject postIt = Obj("PostIt", prefabs);
            ctrl.m_postItPrefab = postIt.AddComponent<PostIt>();
            ctrl.m_postItPrefab.m_text = Label("Text", postIt.transform);

            PlayerRig(scene);
            // Version two gets three workbenches; version one gets two.
            Benches(scene, _v2 ? 3 : 2);
            Rooms(scene, ctrl);
            SkyAndVRSet(scene);
            // The sign-in stand: its action opens the sign-in page (its camera and the OAuth link are filled by the scene).
            GameObject razer = Obj("RazerLogIn", scene);
            razer.AddComponent<BoxCollider>();
            Razer.RazerOAuth oauth = razer.AddComponent<Razer.RazerOAuth>();
            oauth.m_clientId = "pcbuilding";
            oauth.m_redirectUri = "https://example.org/razer/welcome";
            razer.AddComponent<RazerLogInInteraction>();
            if (_v2)
            {
                // The lift between the two floors: each door takes the player to the other floor.
                for (int floor = 0; floor < 2; floor++)
                {
                    // Positions worked through: floor 0's lift stands at y 1 and its arrival at
                    // world y 5, while floor 1's lift stands at y 5 and its arrival at y 1. Each
                    // door therefore sends the player to the other door's height.
                    GameObject lift = Obj(floor == 0 ? "Elevator" : "Elevator Upstairs", scene);
                    lift.transform.localPosition = new Vector3(4f, 1f + 4f * floor, 0f);
                    lift.AddComponent<BoxCollider>();
                    // The arrival point is set with world position after parenting, so with the
                    // lift at x 4 it ends up at world x 3 whatever the lift's offset.
                    Transform arrival = Obj("Arrival", lift.transform).transform;
                    arrival.position = new Vector3(3f, 5f - 4f * floor, 0f);
                    WorkshopElevatorDoor door = lift.AddComponent<WorkshopElevatorDoor>();
                    // These fields are set by name through SceneKit.Set, which also searches base
                    // classes; a renamed field throws ArgumentException while the scene is being
                    // built.
                    Set(door, "m_teleportPoint", arrival);
                    Set(door, "m_soundToPlay", floor == 0 ? sounds.m_elevatorDoorsUp : sounds.m_elevatorDoorsDown);
                }
                // The sliding door ahead of the player's start: it opens while someone stands in its doorway.
                GameObject sliding = Obj("SlidingDoor", scene);
                sliding.transform.localPosition = new Vector3(0f, 1f, 3f);
                // The door drives an Animator that sits on its own object.
                sliding.AddComponent<AutomaticDoor>().m_animator = sliding.AddComponent<Animator>();
                BoxCollider doorway = sliding.AddComponent<BoxCollider>();
                doorway.isTrigger = true;
                doorway.size = new Vector3(2f, 3f, 1f);
            }
            // Built at most once per run and kept across scene loads, so loading either workshop
            // again reuses the same apps.
            Programs();
            Panels(canvas, prefabs);
            Hud(canvas, prefabs, ctrl);
        }

        // The career's tables; a mode gives its own story jobs and prebuilds.
        internal static CareerDesc CareerData(GameObject _hub, string _storyJobs, string _prebuilds)
        {
            // Every table is read from the Data folder when this is called; a missing file makes
            // the read throw and stops the scene build.
            CareerDesc desc = _hub.AddComponent<CareerDesc>();
            desc.m_storyJobData = Data(_storyJobs);
            desc.m_randomJobData = Data("RandomJobs.html");
            desc.m_objectiveData = Data("Objectives.html");
            desc.m_randomObjectiveData = Data("RandomObjectives.html");
            desc.m_preBuildData = Data(_prebuilds);
            desc.m_programRequirementsData = Data("ProgramRequirements.html");
            desc.m_furnitureData = Data("Furniture.html");
            return desc;
        }

        /// <summary>
        /// Shared with other scenes' builders. With the player at y 1 and the camera 0.7 above it,
        /// the eyes start at world height 1.7.
        /// </summary>
        internal static void PlayerRig(Transform _scene)
        {
            GameObject player = Obj("Player", _scene);
            player.tag = "Player";
            player.transform.position = new Vector3(0f, 1f, 0f);
            player.AddComponent<CharacterController>();
            Walk walk = player.AddComponent<Walk>();
            walk.walkSpeed = 2f;
            walk.stepFrequency = 0.5f;
            PlayerController controller = player.AddComponent<PlayerController>();
            GameObject eyes = Obj("MainCamera", player.transform);
            eyes.tag = "MainCamera";
            eyes.transform.localPosition = new Vector3(0f, 0.7f, 0f);
            Camera camera = eyes.AddComponent<Camera>();
            eyes.AddComponent<MouseLook>();
            eyes.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            eyes.AddComponent<CheckWorkshopLights>();
            // Walk moves relative to this camera transform; the controller's private camera field
            // is filled by name just after.
            walk.cam = eyes.transform;
            Set(controller, "m_camera", camera);
        }

        // Slot types the workshop holds: delivery pads, the office PC on its desk, storage, and the workbenches bought as furniture.
        private static void Benches(Transform _scene, int _workbenches)
        {
            for (int i = 1; i <= 2; i++)
            {
                // What Bench returns sits under the bench's root, so its parent is the object
                // moved; the pads land at z 1 and z 2.
                WorkstationKit.Bench(_scene, "Delivery " + i, BenchSlot.Type.DELIVERY).transform.parent.localPosition = new Vector3(-3f, 1f, i);
            }
            // The office PC sits on a desk like a workbench's.
            WorkstationKit.Bench(_scene, "OfficePC", BenchSlot.Type.SHOP_COMPUTER, (PerifBenchID)20).transform.parent.localPosition = new Vector3(0f, 1f, 3f);
            WorkstationKit.Bench(_scene, "Storage", BenchSlot.Type.STORAGE).transform.parent.localPosition = new Vector3(-3f, 1f, -2f);
            for (int i = 1; i <= _workbenches; i++)
            {
                // Workbench i gets bench id 20 + i (21, 22, and 23 in version two) and built z of
                // 2i. The lambda captures the loop variable, which works only because Furniture
                // calls it at once; a deferred call would see the loop's final value.
                Furniture("Workbench " + i, _scene, "WORKBENCH", t => WorkstationKit.Bench(t, "Workbench", BenchSlot.Type.WORKBENCH, (PerifBenchID)(20 + i))).transform.localPosition = new Vector3(3f, 1f, 2f * i);
            }
        }

        // The furniture to buy, and what it builds (returned).
        private static GameObject Furniture(string _name, Transform _parent, string _id, System.Action<Transform> _fill)
        {
            // The object the player buys from, with a collider and the furniture id to buy.
            GameObject go = Obj(_name, _parent);
            go.AddComponent<BoxCollider>();
            BuildFurniture furniture = go.AddComponent<BuildFurniture>();
            furniture.m_furnitureId = _id;
            // The built version is a sibling under the same parent, filled by the callback.
            // Because it is what gets returned, callers position the built object and not the
            // purchase point.
            furniture.m_target = Obj(_name + " Built", _parent);
            _fill(furniture.m_target.transform);
            return furniture.m_target;
        }

        // The whiteboard with its post-it slots, the calendar, the cupboard, the door out, the light switch.
        private static void Rooms(Transform _scene, WorkshopController _ctrl)
        {
            GameObject board = Obj("Whiteboard", _scene);
            // Four post-it slots on the whiteboard, each with its own collider.
            for (int i = 1; i <= 4; i++)
            {
                GameObject slot = Obj("PostIt " + i, board.transform);
                slot.AddComponent<BoxCollider>();
                slot.AddComponent<PostItSlot>();
            }
            GameObject pcBay = Obj("PCBayPad", _scene);
            pcBay.AddComponent<BoxCollider>();
            // A separate slot flagged for auctions, which the controller keeps as its PC-bay
            // post-it holder.
            pcBay.AddComponent<PostItSlot>().m_isAuctionSlot = true;
            _ctrl.m_pcBayPostIts = pcBay;
            GameObject calendar = Obj("Calendar", _scene);
            calendar.AddComponent<BoxCollider>();
            // The calendar's camera starts inactive, and the Camera component is added to it
            // through the interaction just created.
            calendar.AddComponent<CalendarInteraction>().m_camera = Obj("CalendarCamera", calendar.transform, false);
            calendar.GetComponent<CalendarInteraction>().m_camera.AddComponent<Camera>();
            // The cupboard's fill does nothing, so its built target is an empty object.
            Furniture("Cupboard", _scene, "CUPBOARD", t => { });
            GameObject door = Obj("Door", _scene);
            door.AddComponent<BoxCollider>();
            door.AddComponent<WorkshopDoor>();
            Lights(_scene);
        }

        // The light switch with the ceiling light it turns on and off.
        internal static void Lights(Transform _scene)
        {
            GameObject lights = Obj("LightSwitch", _scene);
            lights.AddComponent<BoxCollider>();
            // The switch controls a one-element array holding the ceiling light.
            lights.AddComponent<LightSwitch>().m_lights = new[] { Obj("Ceiling Light", _scene).AddComponent<Light>() };
        }

        // The sky seen through the windows, lit by its sun at the scene's time of day; the VR set with its own camera and screen.
        private static void SkyAndVRSet(Transform _scene)
        {
            // The sun light and the default time of day are private fields, set by name.
            DayNightCycle sky = Obj("DayNightCycle", _scene).AddComponent<DayNightCycle>();
            Set(sky, "m_sun", Obj("Sun", _scene).AddComponent<Light>());
            Set(sky, "m_defaultTimeOfDay", 0.25f);
            GameObject vr = Obj("SelteviaVRGlasses", _scene);
            vr.AddComponent<BoxCollider>();
            vr.AddComponent<MeshRenderer>();
            SelteviaVRGlasses glasses = vr.AddComponent<SelteviaVRGlasses>();
            // The VR camera and canvas both start inactive, as children of the glasses.
            Set(glasses, "m_vrCamera", Obj("VRCamera", vr.transform, false).AddComponent<Camera>());
            Set(glasses, "m_vrCanvas", Ui<Canvas>("VRCanvas", vr.transform, false));
        }

        /// <summary>
        /// Builds the workshop's panels on the given canvas, with their templates under the prefabs
        /// holder; it is internal, so other scenes can reuse it.
        /// </summary>
        internal static void Panels(Transform _canvas, Transform _prefabs)
        {
            _canvas.gameObject.AddComponent<WorkshopUI>();
            // The inventory's widgets wake before it, as it hides itself on waking.
            GameObject panel = Ui("Inventory", _canvas);
            ScrollRect items = Ui<ScrollRect>("Items", panel.transform);
            items.content.gameObject.AddComponent<GridLayoutGroup>();
            TabContainer tabs = Ui<TabContainer>("Tabs", panel.transform);
            // Tab order is parts, water cooling, peripherals, and the listeners below index this
            // array 0 to 2, so the two must match.
            tabs.m_tabs = new[] { Tab(tabs, PartDesc.ShopID.PartsShop, "OnParts"), Tab(tabs, PartDesc.ShopID.WaterShop, "OnWaterCooling"), Tab(tabs, PartDesc.ShopID.PeripheralShop, "OnPeripherals") };
            GameObject info = Ui("ItemInfo", panel.transform, false);
            SearchFiltersPanel filters = Ui<SearchFiltersPanel>("SearchFilters", panel.transform, false);
            // Category and filter templates go under the prefabs holder, and each filter toggle
            // gets a child label named "Text".
            filters.m_categoryPrefab = Labelled("FilterCategory", _prefabs);
            filters.m_filterPrefab = Ui<Toggle>("Filter", _prefabs);
            Label("Text", filters.m_filterPrefab.transform);
            SearchFiltersButton filterButton = Ui<Button>("SearchFiltersButton", panel.transform).gameObject.AddComponent<SearchFiltersButton>();
            InventoryPanelSwitcher switcher = Ui<InventoryPanelSwitcher>("PanelSwitcher", panel.transform);
            switcher.gameObject.AddComponent<ToggleGroup>();
            // The inventory tab controls the item list; the notes tab controls a notes panel that
            // starts hidden.
            switcher.m_inventoryPanelData = Switch("InventoryTab", switcher, (RectTransform)items.transform, switcher.OnInventoryPanelToggleChanged);
            switcher.m_notesPanelData = Switch("NotesTab", switcher, (RectTransform)Ui("Notes", panel.transform, false).transform, switcher.OnNotesPanelToggleChanged);
            // Added only after every widget above exists, which keeps the wake order the comment
            // above relies on.
            Inventory inventory = panel.AddComponent<Inventory>();
            // The tab buttons get their listeners here because the inventory they call exists only
            // now.
            tabs.m_tabs[0].GetComponent<Button>().onClick.AddListener(inventory.OnParts);
            tabs.m_tabs[1].GetComponent<Button>().onClick.AddListener(inventory.OnWaterCooling);
            tabs.m_tabs[2].GetComponent<Button>().onClick.AddListener(inventory.OnPeripherals);
            inventory.inventory = panel;
            inventory.m_itemList = items;
            inventory.m_tabs = tabs;
            inventory.m_itemInfo = info;
            inventory.m_searchFiltersPanel = filters;
            inventory.m_searchFiltersButton = filterButton;
            inventory.m_panelSwitcher = switcher;
            // The sell button is kept on the inventory, while the leave button is only wired to
            // its call.
            inventory.m_infoSell = Button("SellItem", info.transform, inventory.SellItem);
            Button("LeaveItemInfo", info.transform, inventory.LeaveItemInfo);
            inventory.categories = Ui("Categories", panel.transform).transform;
            inventory.categoryButtonPrefab = Labelled("Category", _prefabs);
            // Looks for "Text", the name Labelled gives the button's child label.
            inventory.categoryButtonPrefab.gameObject.AddComponent<NamedAfterLabel>().m_label = "Text";
            inventory.caseSpecificOnly = Ui<Toggle>("caseSpecificOnly", panel.transform);
            inventory.searchBar = Ui<InputField>("searchBar", panel.transform);
            GameObject item = Ui("Item", _prefabs);
            // The item template carries its auction status template, category icon and three
            // labelled buttons as children.
            ItemDisplay display = item.AddComponent<ItemDisplay>();
            item.AddComponent<NamedAfterLabel>().m_label = "title";
            display.m_auctionStatusPrefab = AuctionPrefab(_prefabs);
            display.m_shopCategoryIcon = Ui<ShopCategoryIcon>("Category", item.transform);
            display.installBtn = Labelled("installBtn", item.transform);
            display.m_sellButton = Labelled("m_sellButton", item.transform);
            display.m_pcBayButton = Labelled("m_pcBayButton", item.transform);
            inventory.itemDisplayPrefab = item;

            // The job status, the job result and the day summary are separate canvas children; the
            // result and summary start hidden.
            JobStatus status = Ui<JobStatus>("JobStatus", _canvas);
            status.gameObject.AddComponent<CanvasGroup>();
            status.m_objectiveTabText = Label("Text", Button("ObjectivesTab", status.transform, status.ShowObjectives).transform);
            status.m_partsTabText = Label("Text", Button("PartsTab", status.transform, status.ShowParts).transform);
            // A single objective template is shared by the status pane and by both panes of the
            // job result.
            JobStatusObjective objective = Ui<JobStatusObjective>("Objective", _prefabs);
            status.m_objectiveContainer = Objectives("Objectives", status.transform, objective);
            // Each call to Parts makes its own "Part" template, so the job parts and non-job parts
            // panes hold different templates.
            status.m_partsContainer = Parts("Parts", status.transform, _prefabs);
            status.m_nonJobPartsContainer = Parts("NonJobParts", status.transform, _prefabs);
            status.m_pcStatus = Ui<JobStatusObjective>("PCStatus", status.transform);
            status.m_jobHeader = Ui<JobStatusHeader>("Header", status.transform);
            JobResult result = Ui<JobResult>("JobResult", _canvas, false);
            result.m_objectivePane = Objectives("Objectives", result.transform, objective);
            result.m_hiddenObjectivePane = Objectives("Hidden", result.transform, objective);
            result.m_jobHeader = Ui<JobStatusHeader>("Header", result.transform);
            // The result's rating is a five-star widget, the same kind the HUD uses for the
            // player's stars.
            result.m_rating = Stars("Rating", result.transform);
            Button("OnOK", result.transform, result.OnOK);
            DaySummary summary = Ui<DaySummary>("DaySummary", _canvas, false);
            Button("OnNextDay", summary.transform, summary.OnNextDay);
            // The bench panel starts hidden; it has five mode buttons, two labelled item buttons,
            // a busy indicator and a hidden no-space warning with its label.
            WorkingOnPC bench = Ui<WorkingOnPC>("WorkingOnPC", _canvas, false);
            bench.assemblyModeButton = Ui<WorkingOnPCButton>("AssemblyMode", bench.transform);
            bench.disassemblyModeButton = Ui<WorkingOnPCButton>("DisassemblyMode", bench.transform);
            bench.cablingModeButton = Ui<WorkingOnPCButton>("CablingMode", bench.transform);
            bench.pipingModeButton = Ui<WorkingOnPCButton>("PipingMode", bench.transform);
            bench.powerOnButton = Ui<WorkingOnPCButton>("PowerOn", bench.transform);
            bench.currentItemButton = Labelled("CurrentItem", bench.transform);
            bench.secondaryItemButton = Labelled("SecondaryItem", bench.transform);
            bench.busyProgress = Ui<HourglassUI>("BusyProgress", bench.transform);
            bench.noSpaceWarning = Ui("NoSpaceWarning", bench.transform, false);
            Label("Text", bench.noSpaceWarning.transform);
            // The pipe routing panel starts hidden and holds its bend and remove-corner buttons.
            PipeRoutingUI pipes = Ui<PipeRoutingUI>("PipeRouting", _canvas, false);
            pipes.m_bend = Ui<WorkingOnPCButton>("Bend", pipes.transform);
            pipes.m_removeCorner = Ui<WorkingOnPCButton>("RemoveCorner", pipes.transform);
            Manifest manifest = Ui<Manifest>("Manifest", _canvas, false);
            manifest.m_itemPrefab = Ui<StoredComponent>("StoredComponent", _prefabs);
            manifest.m_itemPrefab.m_name = Label("m_name", manifest.m_itemPrefab.transform);
            // The tool template gets a Toggle added after its component, and the reset template is
            // an unlabelled button.
            FreebuildOptions options = Ui<FreebuildOptions>("FreebuildOptions", _canvas, false);
            options.m_toolPrefab = Ui<ToggleToolUpgrade>("Tool", _prefabs);
            options.m_toolPrefab.gameObject.AddComponent<Toggle>();
            options.m_resetPrefab = Button("ResetFreebuild", _prefabs);
        }

        private static InventoryPanelSwitcher.PanelData Switch(string _name, InventoryPanelSwitcher _switcher, RectTransform _root, UnityEngine.Events.UnityAction _changed)
        {
            // The toggle is created as a child of the switcher, next to the ToggleGroup the
            // switcher carries.
            Toggle toggle = Ui<Toggle>(_name, _switcher.transform);
            // As the scene file holds them: the inventory's tab starts on.
            toggle.isOn = _name == "InventoryTab";
            // The toggle's bool is ignored; the switcher's handler is called with no arguments on
            // every change.
            toggle.onValueChanged.AddListener(x => _changed());
            return new InventoryPanelSwitcher.PanelData { toggle = toggle, panelRoot = _root };
        }

        // A shop tab's button, named after the inventory's method its scene call runs; the scene holds it hidden
        // until the inventory shows the tabs the career has unlocked.
        private static InventoryTab Tab(TabContainer _tabs, PartDesc.ShopID _id, string _call)
        {
            // Named after the inventory method the tab's button is wired to, and created inactive.
            InventoryTab tab = Ui<InventoryTab>(_call, _tabs.transform, false);
            tab.gameObject.AddComponent<Button>();
            tab.m_shopID = _id;
            return tab;
        }

        // A rating of five stars, each an image filled to its share.
        private static StarRating Stars(string _name, Transform _parent)
        {
            StarRating rating = Ui<StarRating>(_name, _parent);
            // Exactly five images, named Star1 to Star5.
            rating.m_stars = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                rating.m_stars[i] = Ui<Image>("Star" + (i + 1), rating.transform);
            }
            return rating;
        }

        private static JobStatusObjectivePane Objectives(string _name, Transform _parent, JobStatusObjective _prefab)
        {
            // The pane's own template is the one passed in, so panes given the same template share
            // it.
            JobStatusObjectivePane pane = Ui<JobStatusObjectivePane>(_name, _parent);
            pane.m_objectivePrefab = _prefab;
            return pane;
        }

        // An inbox row, named after its title, opens its mail when clicked; it holds no body: only the opened mail shows it.
        internal static EmailRow InboxRow(Transform _prefabs)
        {
            GameObject go = Ui("EmailRow", _prefabs);
            // Called before the EmailRow component is added.
            BenchUnfilled.Keep(go, typeof(EmailRow), "m_body");
            EmailRow row = go.AddComponent<EmailRow>();
            // The title label is created before the button so the button can take its name from
            // it.
            row.m_title = Label("m_title", row.transform);
            BenchButton.Add(go, "EmailRow", "OnClick").m_nameFrom = row.m_title;
            return row;
        }

        internal static JobStatusPartsPane Parts(string _name, Transform _parent, Transform _prefabs)
        {
            // Internal, so other scenes can build parts panes with their own templates.
            JobStatusPartsPane pane = Ui<JobStatusPartsPane>(_name, _parent);
            pane.m_partPrefab = Ui<JobStatusPart>("Part", _prefabs);
            return pane;
        }

        private static AuctionStatus AuctionPrefab(Transform _prefabs)
        {
            // Used both by the item template and by the PC-bay app.
            return Ui<AuctionStatus>("AuctionStatus", _prefabs);
        }

        /// <summary>
        /// A button without a listener, with a child label named "Text", which the NamedAfterLabel
        /// lookups expect.
        /// </summary>
        private static Button Labelled(string _name, Transform _parent)
        {
            Button button = Button(_name, _parent);
            Label("Text", button.transform);
            return button;
        }

        // The office PC's apps, as the OS opens them by Resources path "Programs/<id>".
        private static Transform s_programs;

        /// <summary>
        /// Builds the office PC apps on the first call only; the apps are registered under their
        /// Resources paths, and each app's icon is registered as well.
        /// </summary>
        public static void Programs()
        {
            // Once the holder exists, any later call, from any scene, returns at once.
            if (s_programs)
            {
                return;
            }
            // The root is inactive, so the registered apps stay templates, and it is kept across
            // scene loads so the registrations stay valid.
            s_programs = Obj("WorkshopPrograms", null, false).transform;
            Object.DontDestroyOnLoad(s_programs.gameObject);
            Transform _prefabs = s_programs;
            EmailApp email = Ui<EmailApp>("EMAIL", _prefabs);
            email.m_inbox = Ui<ScrollRect>("Inbox", email.transform);
            email.m_rowPrefab = InboxRow(_prefabs);
            EmailPane pane = Ui<EmailPane>("Pane", email.transform);
            email.m_pane = pane;
            // The email body template is an EmailRow named "EmailBody", separate from the inbox
            // row template.
            pane.m_panePrefab = Ui<EmailRow>("EmailBody", _prefabs);
            pane.m_jobDetailsPrefab = Ui<EmailJobDetails>("JobDetails", _prefabs);
            pane.m_positiveButton = Ui<Button>("OnClickPositive", pane.transform);
            // The pane's buttons call their methods through SceneCall instead of an onClick
            // listener, the same way every prefab button here is wired.
            Call(pane.m_positiveButton, pane, "OnClickPositive");
            Label("Text", pane.m_positiveButton.transform);
            pane.m_negativeButton = Ui<Button>("OnClickNegative", pane.transform);
            Call(pane.m_negativeButton, pane, "OnClickNegative");
            Label("Text", pane.m_negativeButton.transform);
            Resources.Register("Programs/EMAIL", email.gameObject);

            Shop shop = Ui<Shop>("SHOP", _prefabs);
            shop.m_itemPrefab = Button("ShopItem", _prefabs);
            Label("Text", shop.m_itemPrefab.transform);
            shop.m_deliveryRowPrefab = Ui<DeliveryOptionRow>("Delivery", _prefabs);
            // The delivery row template gets a Button added to it, wired to the row's own OnClick.
            Call(shop.m_deliveryRowPrefab.gameObject.AddComponent<Button>(), shop.m_deliveryRowPrefab, "OnClick");
            Call(Ui<Button>("Checkout", shop.transform), shop, "Checkout");
            Call(Ui<Button>("ClearBasket", shop.transform), shop, "ClearBasket");
            Resources.Register("Programs/SHOP", shop.gameObject);

            PCBayApp bay = Ui<PCBayApp>("PCBAY", _prefabs);
            bay.m_statusPrefab = AuctionPrefab(_prefabs);
            bay.m_actionPrefab = Labelled("Auction", _prefabs);
            Resources.Register("Programs/PCBAY", bay.gameObject);
            // Each of the three app ids also gets an icon, registered under "Icons/" followed by
            // the id.
            foreach (string id in new[] { "EMAIL", "SHOP", "PCBAY" })
            {
                Resources.Register("Icons/" + id, PartPrefabs.Icon(id));
            }
        }

        // A prefab button's call, kept in its copies.
        private static void Call(Button _button, Component _target, string _method)
        {
            // Records the target component and the method name on the button's object.
            SceneCall call = _button.gameObject.AddComponent<SceneCall>();
            call.m_target = _target;
            call.m_method = _method;
        }

        /// <summary>
        /// Builds the HUD: player status, options, the save menu with its overwrite prompt,
        /// workshop selection and the pause menu.
        /// </summary>
        internal static void Hud(Transform _canvas, Transform _prefabs, WorkshopController _ctrl)
        {
            GameObject hud = Ui("HUD", _canvas);
            PlayerStatus status = Ui<PlayerStatus>("PlayerStatus", hud.transform);
            status.m_cash = Label("Cash", status.transform);
            status.m_level = Label("Level", status.transform);
            status.m_starRating = Stars("StarRating", status.transform);
            // Only the player status panel is listed to hide in free build.
            _ctrl.m_hideInFreebuild = new[] { status.gameObject };
            MainMenuScene.Options(hud.transform);
            // The save menu starts hidden; its rows come from the main menu's builder.
            SaveLoadMenu save = Ui<SaveLoadMenu>("SaveMenu", hud.transform, false);
            MainMenuScene.SaveRows(save, _prefabs);
            // The overwrite prompt is hidden inside the save menu, and its accept and cancel
            // buttons have no listeners here.
            save.overwritePrompt = Ui("OverwritePrompt", save.transform, false);
            save.acceptOverwrite = Button("AcceptOverwrite", save.overwritePrompt.transform);
            save.cancelOverwrite = Button("CancelOverwrite", save.overwritePrompt.transform);
            // Created hidden and not referenced by anything built here.
            Ui<WorkshopSelectionMenu>("WorkshopSelection", hud.transform, false);
            // The pause menu starts hidden, and its context holds the options and exit buttons,
            // both created without listeners.
            InGameMenu menu = Ui<InGameMenu>("InGameMenu", hud.transform, false);
            menu.context = Ui<MenuContext>("Context", menu.transform);
            menu.context.options = Button("Options", menu.context.transform);
            menu.context.exit = Button("Exit", menu.context.transform);
        }
    }
}
