// The IT-support story's three workshops: the story root with its shops, schedule and tablet, the printer,
// the lift, the selling slot, the offsite areas, the IT UI, and the workshop they sit in.
using ElraTor;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Builds the IT-support workshop hierarchy in code. Register points all three workshop names
    /// at one Build, so the three scenes get the same objects. Build runs Story before Office, and
    /// that order matters in two places. Office looks up the Mothership and Bargain Basement
    /// components with FindObjectOfType, and Story only activates their root at its end. Lift finds
    /// "ITSupportUI" under the canvas, and ItUi creates it during Story.
    /// </summary>
    public static class ITSupportScenes
    {
        /// <summary>
        /// Array order is an index contract. The workshop switcher receives this same array, and
        /// button i (named "Workshop i+1") calls OnWorkshopButtonPress(i).
        /// </summary>
        public static readonly string[] Workshops = { "Workshop_DLC2_1", "Workshop_DLC2_2", "Workshop_DLC2_3" };

        /// <summary>
        /// Each name is bound to the same Build, so loading Workshop_DLC2_2 builds exactly what
        /// Workshop_DLC2_1 builds.
        /// </summary>
        public static void Register()
        {
            foreach (string scene in Workshops)
            {
                Engine.RegisterScene(scene, Build);
            }
        }

        /// <summary>
        /// The order is fixed by lookups between steps. Shared persistent objects and data come
        /// first, then the workshop components and career data, then the canvas with its panels and
        /// HUD. The story root follows, and the office last, because Office and Lift search for
        /// objects that Story creates.
        /// </summary>
        public static void Build()
        {
            MainMenuScene.Persistent();
            // The level table is read only while the static threshold array is still null. A later
            // Build of any of the three workshops reuses what was loaded the first time.
            if (LevelProgression.s_levelKudosThreshold == null)
            {
                LevelProgression.Load(Data("Levels.html"));
            }
            Transform prefabs = Prefabs(null);
            PartPrefabs.RegisterAll();
            Obj("GameController").AddComponent<GameController>().m_gameMode = GameMode.DLC_ITSUPPORT;
            Obj("Achievements").AddComponent<Achievements>().m_achievementDesc = Data("Achievements.html");
            Obj("ScreenFade").AddComponent<PCBS.ScreenFade>();
            MainMenuScene.Sounds();
            GameObject workshop = Obj("Workshop");
            workshop.AddComponent<SaveLoadSystem>();
            workshop.AddComponent<NotesAppCloud>();
            workshop.AddComponent<DebugMenu>();
            WorkshopController ctrl = workshop.AddComponent<WorkshopController>();
            workshop.AddComponent<CareerStatus>();
            // Career data is built on the workshop object from the story jobs and prebuild tables.
            CareerDesc desc = WorkshopScene.CareerData(workshop, "ITSupportStoryJobs.html", "ITSupportPrebuilds.html");
            // One sprite per JobDesc.Type name with none skipped, so sprite i matches the enum's
            // i-th declared value.
            desc.m_jobIcons = Sprites(typeof(JobDesc.Type), 0);
            WorkshopScene.PlayerRig(null);

            // The canvas is passed down to Story, ItUi and Lift. Lift later finds "ITSupportUI" as
            // a direct child of this canvas.
            Transform canvas = Canvas("WorkshopCanvas");
            MainMenuScene.SharedUI(canvas, prefabs);
            WorkshopScene.Panels(canvas, prefabs);
            Ui<EndPhaseButtonPrompt>("EndPhaseButtonPrompt", canvas);
            WorkshopScene.Hud(canvas, prefabs, ctrl);

            // Story must come before Office. Office and Printer rely on the story root being
            // active and on the IT UI existing under this canvas.
            Story(canvas, prefabs);
            Office(canvas);
        }

        // The office: benches for the jobs' PCs, the selling slot behind its door, the printer, the lift, the offsite
        // area with its bench and door, the delivery boxes, a customisation slot, the front door, the light switch.
        private static void Office(Transform _canvas)
        {
            // Every office fixture is a child of this one "Office" object. Workbench names are
            // looked up with Find directly under it.
            Transform office = Obj("Office").transform;
            // Benches stand apart along the office's walls, away from where the player comes in.
            for (int i = 1; i <= 2; i++)
            {
                // The cast turns i into bench ids 6 and 7, giving "Workbench 1" id 6 and
                // "Workbench 2" id 7.
                Workbench(office, "Workbench " + i, (PerifBenchID)(5 + i));
                // Find only searches direct children. It works because Workbench puts its group,
                // named _name, straight under the office. This places the two benches at x 4 and
                // 8, z 4.
                office.Find("Workbench " + i).position = new Vector3(4f * i, 0f, 4f);
                // Moving the slot's parent rather than the slot itself puts the delivery benches
                // at x 4 and 8, z −4. The storage benches mirror them at x −4 and −8.
                WorkstationKit.Bench(office, "Delivery " + i, BenchSlot.Type.DELIVERY).transform.parent.position = new Vector3(4f * i, 0f, -4f);
                WorkstationKit.Bench(office, "Storage " + i, BenchSlot.Type.STORAGE).transform.parent.position = new Vector3(-4f * i, 0f, -4f);
            }
            // The sell slot and the doors get no position here, so they stay where Obj and
            // WorkstationKit leave them.
            WorkstationKit.Bench(office, "SellSlot", BenchSlot.Type.DLC_IT_SELL);
            GameObject sellDoor = Obj("SellingDoor", office);
            // The blocker is a child of the selling door and is handed to the door's blocker
            // component by field name.
            Set(sellDoor.AddComponent<ITSupportSellingDoorBlocker>(), "m_blockerRoot", Obj("Blocker", sellDoor.transform));

            GameObject door = Obj("FrontDoor", office);
            door.AddComponent<BoxCollider>();
            // The entry point is a child of the door, so moving the door moves where the player
            // comes in.
            door.AddComponent<WorkshopDoor>().m_entryPoint = Obj("EntryPoint", door.transform).transform;
            WorkshopScene.Lights(office);

            ITSupportMothershipDeliveryBox[] boxes = new ITSupportMothershipDeliveryBox[2];
            foreach (ITSupportMothershipDeliveryBox.DeliveryBoxType type in new[] { ITSupportMothershipDeliveryBox.DeliveryBoxType.Mothership, ITSupportMothershipDeliveryBox.DeliveryBoxType.BargainBasement })
            {
                GameObject box = Obj(type + "Box", office);
                boxes[(int)type] = box.AddComponent<ITSupportMothershipDeliveryBox>();
                // Each box gets its own BoxCollider as its collider field, plus its type.
                Set(boxes[(int)type], "m_collider", box.AddComponent<BoxCollider>());
                Set(boxes[(int)type], "m_deliveryBoxType", type);
            }
            // FindObjectOfType skips inactive objects by default. These finds succeed only because
            // Story has already activated the ITSupportStory root that carries both shop
            // components.
            Set(Object.FindObjectOfType<ITSupportMothership>(), "m_deliveryBox", boxes[0]);
            Set(Object.FindObjectOfType<ITSupportBargainBasement>(), "m_deliveryBox", boxes[1]);
            // One slot for each type of décor the Mothership sells; the floor slot shows during onboarding.
            ITSupportMothershipCustomisationSlot.CustomisationSlotType[] slotTypes = { ITSupportMothershipCustomisationSlot.CustomisationSlotType.Floor, ITSupportMothershipCustomisationSlot.CustomisationSlotType.Wall, ITSupportMothershipCustomisationSlot.CustomisationSlotType.Counter, ITSupportMothershipCustomisationSlot.CustomisationSlotType.Hanging, ITSupportMothershipCustomisationSlot.CustomisationSlotType.Large };
            // Example: i = 0 gives "CustomisationSlot" with id SLOT_1, and i = 2 gives
            // "CustomisationSlot Counter" with id SLOT_3. Ids therefore run SLOT_1 to SLOT_5 in
            // the order of slotTypes.
            for (int i = 0; i < slotTypes.Length; i++)
            {
                GameObject slot = Obj(i == 0 ? "CustomisationSlot" : "CustomisationSlot " + slotTypes[i], office);
                slot.AddComponent<BoxCollider>();
                ITSupportMothershipCustomisationSlot custom = slot.AddComponent<ITSupportMothershipCustomisationSlot>();
                Set(custom, "m_uniqueID", "SLOT_" + (i + 1));
                Set(custom, "m_slotType", slotTypes[i]);
                Set(custom, "m_showDuringOnboarding", i == 0);
            }
            // The collectibles root goes to the Mothership too. The one hidden collectible under
            // it has the fixed object id HIDDEN_1.
            Transform gifts = Obj("Collectibles", office).transform;
            Set(Object.FindObjectOfType<ITSupportMothership>(), "m_collectiblesAndGifts", gifts);
            GameObject hidden = Obj("HiddenCollectible", gifts);
            ITSupportMothershipCollectible collectible = hidden.AddComponent<ITSupportMothershipCollectible>();
            Set(collectible, "m_collider", hidden.AddComponent<BoxCollider>());
            Set(collectible, "m_objectId", "HIDDEN_1");

            // The interactables controller sits beside the cupboard, which is tagged "Scene
            // Interactable" and placed on layer 22. The printer, lift button and floor panel use
            // that layer as well, while Selectable uses layer 8.
            Obj("SceneInteractables", office).AddComponent<ITSupportSceneInteractablesController>();
            GameObject cupboard = Obj("Cupboard", office);
            cupboard.tag = "Scene Interactable";
            cupboard.layer = 22;
            cupboard.AddComponent<BoxCollider>();
            ITSupportSceneInteractable interactable = cupboard.AddComponent<ITSupportSceneInteractable>();
            interactable.m_meshRenderer = cupboard.AddComponent<MeshRenderer>();
            interactable.m_animator = cupboard.AddComponent<Animator>();
            // The cupboard animator has two paths keyed on "Trigger": 1 leads through Opening to
            // Open, and 0 through Closing to Closed.
            interactable.m_animator.AddTransition("Trigger", 1f, "Opening");
            interactable.m_animator.AddExitTransition("Opening", "Open");
            interactable.m_animator.AddTransition("Trigger", 0f, "Closing");
            interactable.m_animator.AddExitTransition("Closing", "Closed");
            GameObject slide = Obj("Slide", office);
            slide.AddComponent<BoxCollider>();
            // The slide is a player ride. Its animator plays Sliding to Finished on "Play", and
            // "Reset" returns it to Idle.
            ITSupportPlayerAnimation ride = slide.AddComponent<ITSupportPlayerAnimation>();
            Animator slideAnimator = slide.AddComponent<Animator>();
            slideAnimator.AddTransition("Play", 1f, "Sliding");
            slideAnimator.AddExitTransition("Sliding", "Finished");
            slideAnimator.AddTransition("Reset", 1f, "Idle");
            Set(ride, "m_animator", slideAnimator);
            // The ride camera is a child of the slide and is handed to the ride component. It is
            // made with Obj's third argument false, as the story root is.
            GameObject slideCamera = Obj("SlideCamera", slide.transform, false);
            Set(ride, "m_camera", slideCamera.AddComponent<Camera>());
            Transform slideEnd = Obj("SlideEnd", slide.transform).transform;
            // The player's destination sits 3 units along the slide's local z, so it follows the
            // slide wherever it is placed.
            slideEnd.localPosition = new Vector3(0f, 0f, 3f);
            Set(ride, "m_playerDestination", slideEnd);
            Printer(office);
            Lift(office, _canvas);
            Offsite(office);
        }

        // An office workbench stands behind its furniture, which the career builds at the start (all of them in the story
        // modes); an offsite bench stands ready.
        // Saves tell the benches apart by the name three levels above the desk.
        private static BenchSlot Workbench(Transform _parent, string _name, PerifBenchID _id, bool _furniture = true)
        {
            // The hierarchy is group, then Target, then Frame, then Desk. Counting up from the
            // desk, Frame is one level, Target two and the group three. That is why saves see
            // "Workbench 1" or "Offsite Bench 1".
            Transform group = Obj(_name, _parent).transform;
            Transform target = Obj("Target", group).transform;
            BenchSlot slot = WorkstationKit.Bench(Obj("Frame", target).transform, "Desk", BenchSlot.Type.WORKBENCH, _id);
            if (_furniture)
            {
                // The furniture's target is the Target object, so whatever the furniture does acts
                // on the Target, Frame and Desk subtree together. The group name itself is not
                // touched.
                BuildFurniture furniture = Obj("Furniture", group).AddComponent<BuildFurniture>();
                furniture.m_furnitureId = "WORKBENCH";
                furniture.m_target = target.gameObject;
            }
            return slot;
        }

        // The main printer: its workstation, slot, display, power switch, two trays, the bash and the camera that looks at it.
        private static void Printer(Transform _office)
        {
            // The controller stands apart from the printer object itself.
            Obj("PrinterController", _office).AddComponent<ITSuppotPrinterController>();
            GameObject printer = Obj("Printer", _office);
            printer.layer = 22;
            printer.AddComponent<BoxCollider>();
            printer.AddComponent<MeshRenderer>();
            ITSupportPrinterWorkstation station = printer.AddComponent<ITSupportPrinterWorkstation>();
            station.m_benchID = PerifBenchID.ITSupportDLC_MainPrinter;
            Set(station, "m_mainRenderer", printer.GetComponent<MeshRenderer>());
            GameObject camera = Obj("PrinterCamera", printer.transform);
            Set(station, "m_camera", camera.AddComponent<Camera>());
            // The printer camera carries a CameraOrbit that starts disabled.
            camera.AddComponent<CameraOrbit>().enabled = false;
            // The slot is a child of the printer and is linked back to the station by field.
            Set(Obj("PrinterSlot", printer.transform).AddComponent<ITSupportPrinterSlot>(), "m_workstation", station);
            Ui<Image>("Display", printer.transform).gameObject.AddComponent<ITSupportDisplay>();
            // PowerSwitch, the trays and Bash all come from Selectable, so each is on layer 8 with
            // its own collider and renderer.
            Selectable<ITSupportPowerSwitch>("PowerSwitch", printer.transform);
            for (int i = 0; i < 2; i++)
            {
                // Tray i gets tray index i, so "Tray 1" is index 0 and "Tray 2" is index 1.
                Set(Selectable<ITSupportPrinterTray>("Tray " + (i + 1), printer.transform), "m_trayIndex", i);
            }
            ITSupportBash bash = Selectable<ITSupportBash>("Bash", printer.transform);
            Set(station, "m_printerBash", bash);
            // The fist animator is on a child of the bash object, and the station holds both.
            Set(station, "m_fistBashAnimator", Obj("Fist", bash.transform).AddComponent<Animator>());
        }

        /// <summary>
        /// Makes a clickable child on layer 8 with a BoxCollider and MeshRenderer, then adds T and
        /// returns it. Callers that need another layer change it afterwards, as the lift's UP
        /// button does.
        /// </summary>
        private static T Selectable<T>(string _name, Transform _parent) where T : Component
        {
            GameObject go = Obj(_name, _parent);
            go.layer = 8;
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshRenderer>();
            return go.AddComponent<T>();
        }

        // The lift: the call button, the floor panel and its buttons (one a floor, and the car park), cameras, door
        // animator, the trigger inside, the skip-day button, the floor loader and the fade that outlives the reload.
        private static void Lift(Transform _office, Transform _canvas)
        {
            GameObject lift = Obj("Lift", _office);
            ITSupportLiftController controller = lift.AddComponent<ITSupportLiftController>();
            // Both lift cameras are added disabled, so the player camera stays in use until the
            // controller switches.
            controller.m_liftAnimator = lift.AddComponent<Animator>();
            controller.m_callLiftCamera = Obj("CallLiftCamera", lift.transform);
            controller.m_callLiftCamera.AddComponent<Camera>().enabled = false;
            controller.m_setFloorCamera = Obj("SetFloorCamera", lift.transform);
            controller.m_setFloorCamera.AddComponent<Camera>().enabled = false;
            ITSupportLiftButton up = Selectable<ITSupportLiftButton>("UP", lift.transform);
            // Selectable put the button on layer 8; the UP button is moved to layer 22 with the
            // other office interactables.
            up.gameObject.layer = 22;
            controller.m_upSummonButton = up.transform;
            // The call-lift view offers only the UP button as a selectable.
            controller.m_callLiftSelectables = new[] { up.gameObject };
            GameObject panel = Obj("Elevator_Door", lift.transform);
            panel.layer = 22;
            panel.AddComponent<BoxCollider>();
            panel.AddComponent<MeshRenderer>();
            controller.m_setFloorPanel = panel.transform;
            // Button order sets the indices. Index 3, "P.001", is the car park button. The floor
            // lookup maps only "B", "1" and "2" to floors, so the car park has no floor entry.
            string[] buttons = { "B", "1", "2", "P.001" };
            controller.m_setFloorSelectables = System.Array.ConvertAll(buttons, b => Selectable<ITSupportLiftButton>(b, panel.transform).gameObject);
            controller.m_carParkButton = controller.m_setFloorSelectables[3].transform;
            controller.m_floorOfficeLookup = new[]
            {
                new OfficeFloor { associatedFloor = CurrentFloor.BASEMENT, buttonName = "B" }, new OfficeFloor { associatedFloor = CurrentFloor.FLOOR_1, buttonName = "1" },
                new OfficeFloor { associatedFloor = CurrentFloor.FLOOR_2, buttonName = "2" },
            };
            GameObject inside = Obj("Inside", lift.transform);
            // The trigger collider inside the lift lets ITSupportEnterLift react when something
            // enters it.
            inside.AddComponent<BoxCollider>().isTrigger = true;
            inside.AddComponent<ITSupportEnterLift>();

            // The skip-day object is made before the button so the button's lambda can capture it.
            ITSupportLiftSkipDay skip = Obj("LiftSkipDay", lift.transform).AddComponent<ITSupportLiftSkipDay>();
            skip.m_advancing = Ui("Advancing", _canvas, false);
            controller.m_skipDay = skip;
            // The lambda reads skip.m_liftSkipDay only when the button is clicked, so it calls
            // whatever that member holds at that moment rather than at build time.
            Button("SkipDay", _canvas, () => skip.m_liftSkipDay());

            ITSupportLiftLoadingManager loading = lift.AddComponent<ITSupportLiftLoadingManager>();
            loading.m_liftController = controller;
            // Camera.main is read once, here, after PlayerRig in Build has already set up the
            // player rig.
            loading.m_playerCamera = Camera.main;
            loading.m_numberPanelCamera = Obj("NumberPanelCamera", lift.transform).AddComponent<Camera>();
            loading.m_numberPanelCamera.enabled = false;
            // This depends on ItUi having made "ITSupportUI" under this canvas. If it is missing,
            // Find returns null and .gameObject throws NullReferenceException.
            loading.m_itSupportUi = _canvas.Find("ITSupportUI").gameObject;
            // The two floor labels sit on the canvas, not on the lift.
            loading.m_floorNumberInside = Label("FloorInside", _canvas);
            loading.m_floorNumberOutside = Label("FloorOutside", _canvas);
            loading.m_numFloorsToCycle = 3;
            loading.m_timeBetweenFloors = 0.1f;
            // Unity's bool conversion treats a null or destroyed instance as false. The fade
            // canvas is therefore built only when no fade manager survives from an earlier load,
            // so reloading a workshop does not stack a second one.
            if (!PCBS.Singleton<ITSupportPersistentLiftFadeManager>.Instance)
            {
                Transform fade = Canvas("LiftFade");
                fade.gameObject.AddComponent<ITSupportPersistentLiftFadeManager>().m_background = Ui<Image>("Background", Ui("Root", fade).transform);
            }
        }

        // An offsite area with its arrival point and ambience, its bench (bench id 11) and the door back to the office.
        private static void Offsite(Transform _office)
        {
            GameObject area = Obj("Offsite 1", _office);
            ITSupportOffsiteArea offsite = area.AddComponent<ITSupportOffsiteArea>();
            // The area's unique name is OFFSITE_1, and its arrival point is a child of the area.
            Set(offsite, "m_uniqueAreaName", "OFFSITE_1");
            Set(offsite, "m_teleportDestination", Obj("Arrival", area.transform).transform);
            Transform ambience = Obj("Ambience", area.transform).transform;
            // One ambience source with a blank clip named "OffsiteAmbience" sits under the
            // ambience group, and the group goes to the area.
            Obj("Ambience1", ambience).AddComponent<AudioSource>().clip = new AudioClip { name = "OffsiteAmbience" };
            Set(offsite, "m_ambientAudio", ambience);
            // Passing false leaves out the furniture, so this bench is present from the start.
            BenchSlot slot = Workbench(area.transform, "Offsite Bench 1", (PerifBenchID)11, false);
            // GetComponentInParent also checks the slot's own object, then walks up the desk
            // hierarchy to the WorkStation.
            WorkStation desk = slot.GetComponentInParent<WorkStation>();
            ITSupportExtendedWorkstation bench = desk.gameObject.AddComponent<ITSupportExtendedWorkstation>();
            // Every instance field that reflection reports for WorkStation is copied onto the new
            // component. SetValue needs bench to be a WorkStation for these FieldInfos, otherwise
            // it throws.
            foreach (System.Reflection.FieldInfo f in typeof(WorkStation).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                f.SetValue(bench, f.GetValue(desk));
            }
            // Removing the original at once leaves the desk with the extended workstation as its
            // only WorkStation-type component.
            Object.DestroyImmediate(desk);
            Set(bench, "m_offsiteArea", offsite);
            GameObject door = Obj("OffsiteDoor", area.transform);
            door.AddComponent<BoxCollider>();
            door.AddComponent<ITSupportOffsiteDoor>();
        }

        private static void Story(Transform _canvas, Transform _prefabs)
        {
            // The root is made with Obj's third argument false and only activated at the end of
            // Story. Unity calls Awake on an inactive object's components when it is activated, so
            // every field Set below is already filled by then.
            GameObject root = Obj("ITSupportStory", null, false);
            ITSupportStoryDLC story = root.AddComponent<ITSupportStoryDLC>();
            Set(story, "m_designConstants", Data("ITSupportDesignConstants.html"));
            root.AddComponent<ITSupportSceneConfig>();
            Set(root.AddComponent<ITSupportStoryScheduler>(), "m_storyScheduleTextAsset", Data("ITSupportStorySchedule.html"));
            Set(root.AddComponent<ITSupportStaff>(), "m_staffData", Data("ITSupportStaff.html"));
            ITSupportScoring scoring = root.AddComponent<ITSupportScoring>();
            // One default FloorScoreMultipliers per category, c_maxFloorScoringCategories in all.
            // The int handed to the lambda is ignored.
            Set(scoring, "m_floorScoring", System.Array.ConvertAll(new int[ITSupportScoring.c_maxFloorScoringCategories], i => new ITSupportScoring.FloorScoreMultipliers()));
            // Both band tables are five ascending thresholds: fractions from 0 to 0.9 here, and
            // whole numbers from 0 to 1000 for influencers.
            Set(scoring, "m_scoreBands", new[] { 0f, 0.25f, 0.5f, 0.75f, 0.9f });
            // The first HappinessLevel name is skipped, so sprite 0 matches the enum's second
            // declared value.
            Set(scoring, "m_happinessSprites", Sprites(typeof(ITSupportScoring.HappinessLevel), 1));
            Set(scoring, "m_influencerBands", new[] { 0, 100, 300, 600, 1000 });
            // Every public Transform field of the audio component gets a sound group.
            SoundGroups(root.AddComponent<ITSupportAdditionalAudio>());
            root.AddComponent<OnboardingManager>();
            root.AddComponent<ITSupportOffsiteAreaManager>();
            Set(root.AddComponent<ESportsCheatBuy>(), "m_CheatBuyFile", Data("DLC1 - CheatBuys.html"));
            // Assets reads the Mothership items table on its own. The Mothership is given the same
            // table on the next lines.
            Assets(root.AddComponent<GenericAssetWrangler>(), _prefabs);
            ITSupportMothership mothership = root.AddComponent<ITSupportMothership>();
            Set(mothership, "m_mothershipItemsData", Data("ITSupportMothershipItems.html"));
            Set(root.AddComponent<ITSupportBargainBasement>(), "m_bargainBasementItemsData", Data("ITSupportBargainBasementItems.html"));

            // The tablet comes before the IT UI, and both are built before the root is activated.
            Tablet(_canvas, _prefabs);
            ItUi(_canvas, _prefabs);
            root.SetActive(true);
        }

        // The tablet and its apps in their fixed order: Mothership 0, Uncle Tim 1, TikkIT 2, notes, Florio, water, office, e-mail 7.
        private static void Tablet(Transform _canvas, Transform _prefabs)
        {
            GameObject tablet = Ui("Tablet", _canvas);
            tablet.AddComponent<CanvasGroup>();
            tablet.AddComponent<PhoneController>();
            MobilePhone phone = tablet.AddComponent<MobilePhone>();
            Transform apps = Ui("Apps", tablet.transform).transform;

            // The three shop and board apps are kept in locals so later steps can wire them. The
            // list order fixes the tablet indices.
            TabletAppMothership mothershipApp = App<TabletAppMothership>("Mothership", apps);
            TabletAppBargainBasement basementApp = App<TabletAppBargainBasement>("BargainBasement", apps);
            TabletAppTikkIT tikkIT = App<TabletAppTikkIT>("TikkIT", apps);
            MobilePhoneAppBase[] list =
            {
                mothershipApp, basementApp, tikkIT, App<TabletAppOfficeNotes>("Notes", apps), App<TabletAppFlorio>("Florio", apps),
                App<TabletAppWaterShop>("WaterShop", apps), App<TabletAppOfficeShop>("OfficeShop", apps), EmailApp(apps, _prefabs),
            };
            Set(mothershipApp, "m_mothershipShop", Shop<TabletShopMothership, TabletShopItemMothership>("MothershipShop", mothershipApp, _prefabs));
            // Shop builds each shop under its app. The Mothership shop is stored on its app
            // straight away, and the basement's after its own wiring.
            TabletShopBargainBasement basement = Shop<TabletShopBargainBasement, TabletShopItemBargainBasement>("BargainBasementShop", basementApp, _prefabs);
            Set(basement, "m_bundleTypeSprites", Sprites(typeof(ITSupportBargainBasementItemDesc.BargainBasementBundleType), 1));
            // The terms-and-conditions button sits on the basement app's screen.
            Button("AcceptTermsAndConditions", Screen(basementApp), basement.AcceptTermsAndConditions);
            // Filters returns buttons in enum value order with BadData left out, so [0] is the
            // first real value's button. An enum with no other values would make [0] throw.
            Set(basement, "m_defaultActiveButton", Filters<BargainBasementFilterButton, BargainBasementFilterButtonType>(Screen(basementApp), "m_buttonType", "m_bargainBasementShop", basement)[0]);
            // Set hid the Mothership shop returned by Shop, so it is found again as the one made
            // under the app.
            TabletShopMothership mothership = mothershipApp.GetComponentInChildren<TabletShopMothership>();
            // The type filters and the brand filters are two separate groups on the same screen.
            // Each filter points back at this shop.
            Set(mothership, "m_defaultTopBarButton", Filters<MothershipFilterButtonType, MothershipTypeFilter>(Screen(mothershipApp), "m_typeFilter", "m_motherhsipShop", mothership)[0]);
            Set(mothership, "m_defaultSideBarButton", Filters<MothershipFilterButtonBrand, MothershipBrandFilter>(Screen(mothershipApp), "m_brandFilter", "m_motherhsipShop", mothership)[0]);
            Set(basementApp, "m_bargainBasementShop", basement);
            Set(phone, "m_apps", list);
            // The cast relies on Florio being at index 4 of list; another type there would throw
            // InvalidCastException.
            TabletAppFlorio florio = (TabletAppFlorio)list[4];
            florio.m_floors = new System.Collections.Generic.List<GameObject> { Ui("Floor 1", Screen(florio)) };
            // Florio has one floor and one button, and the button selects floor index 0.
            florio.m_floorButtons = new System.Collections.Generic.List<Button> { Button("OnChangeFloor 1", Screen(florio), () => florio.OnChangeFloor(0)) };
            for (int i = 0; i < list.Length; i++)
            {
                // A for loop's variable is a single variable shared by every lambda. The copy
                // gives each icon its own index; without it every icon would open app list.Length.
                int app = i;
                // The icon is named after its app, for example "OpenApp TikkIT", and tells the
                // phone which app index was pressed.
                Button icon = Button("OpenApp " + list[i].name, tablet.transform, () => phone.OnAppIconPressed(app));
                // The shops' icons are their apps' own, shown only once the story unlocks them.
                if (list[i] is TabletAppMothership || list[i] is TabletAppBargainBasement)
                {
                    Set(list[i], "m_iconRoot", icon);
                }
            }
            // The Home button hangs on the tablet itself, not on any app screen.
            Button("Home", tablet.transform, phone.OnHomeButtonPressed);

            // The board lives on the TikkIT app's screen, and the app holds it.
            TabletTikkITBoard board = Board(Screen(tikkIT), _prefabs);
            Set(tikkIT, "m_tikkITBoard", board);
            TabletNotificationWidget widget = Ui<TabletNotificationWidget>("Notifications", tablet.transform);
            Set(widget, "m_tablet", phone);
            // These indices are positions in list: Mothership 0, Bargain Basement 1, TikkIT 2,
            // Email 7. Reordering list would point the notifications at the wrong icons.
            Set(widget, "m_mothershipAppIconIndex", 0);
            Set(widget, "m_bargainBasementAppIconIndex", 1);
            Set(widget, "m_tikkItAppIconIndex", 2);
            Set(widget, "m_emailAppIconIndex", 7);
            // The element template is built under the prefabs root, not on the tablet. Its label
            // both feeds the element's text and names its launch button.
            GameObject element = Ui("NotificationElement", _prefabs);
            Text text = Label("m_text", element.transform);
            Set(element.AddComponent<TabletNotificationWidgetElement>(), "m_text", text);
            BenchButton.Add(element, "TabletNotificationWidgetElement", "LaunchApp").m_nameFrom = text;
            Set(widget, "m_widgetElementPrefab", element);
        }

        // One filter button a value (bad data left out), in a group, each named "Filter <value>".
        private static Button[] Filters<TButton, TValue>(Transform _shop, string _valueField, string _shopField, TabletShopBase _owner) where TButton : TabletShopFilterButtonBase where TValue : struct, System.Enum
        {
            // The group is named after the enum type, for example "MothershipTypeFilter".
            TabletShopFilterButtonGroup group = Ui<TabletShopFilterButtonGroup>(typeof(TValue).Name, _shop);
            System.Collections.Generic.List<Button> buttons = new System.Collections.Generic.List<Button>();
            System.Collections.Generic.List<TabletShopFilterButtonBase> filters = new System.Collections.Generic.List<TabletShopFilterButtonBase>();
            // Enum.GetValues returns the values in value order, which gives the buttons and
            // filters their order.
            foreach (TValue value in System.Enum.GetValues<TValue>())
            {
                // Only a value whose name is exactly "BadData" is left out. It gets no button, no
                // filter and no place in either array.
                if (value.ToString() == "BadData")
                {
                    continue;
                }
                Button button = Button("Filter " + value, group.transform);
                TButton filter = button.gameObject.AddComponent<TButton>();
                // Each filter gets its value, its shop, its own Button and its group, all by field
                // name.
                Set(filter, _valueField, value);
                Set(filter, _shopField, _owner);
                Set(filter, "m_button", button);
                Set(filter, "m_owner", group);
                buttons.Add(button);
                filters.Add(filter);
            }
            // The group gets the filter components, while the caller gets the Button components.
            // Both arrays share one order, so index i in one matches index i in the other.
            Set(group, "m_buttons", filters.ToArray());
            return buttons.ToArray();
        }

        /// <summary>
        /// Finds the direct child named "Screen" that App created. An app not made by App would
        /// give null here.
        /// </summary>
        private static Transform Screen(MobilePhoneAppBase _app)
        {
            return _app.transform.Find("Screen");
        }

        /// <summary>
        /// Adds a "Label" child to a button made by SceneKit's Button.
        /// </summary>
        private static Button LabelledButton(string _name, Transform _parent, UnityEngine.Events.UnityAction _onClick)
        {
            Button button = Button(_name, _parent, _onClick);
            Label("Label", button.transform);
            return button;
        }

        /// <summary>
        /// Each app's screen root is a child named "Screen" held as m_uiRoot. Screen and Shop find
        /// it again by that name.
        /// </summary>
        private static T App<T>(string _name, Transform _apps) where T : MobilePhoneAppBase
        {
            T app = Ui<T>(_name, _apps);
            Set(app, "m_uiRoot", Ui("Screen", app.transform));
            return app;
        }

        // A shop sits on its app (its coroutines run while the app is closed); what it shows is under the app's screen.
        private static TShop Shop<TShop, TItem>(string _name, MobilePhoneAppBase _app, Transform _prefabs) where TShop : TabletShopBase where TItem : TabletShopItemBase
        {
            TShop shop = Ui<TShop>(_name, _app.transform);
            Transform screen = Screen(_app);
            Set(shop, "m_shopAppUI", screen.gameObject);
            // One ScrollRect object serves as both the scroll and the shop's content transform.
            // The items grid is a child of it.
            ScrollRect scroll = Ui<ScrollRect>("Scroll", screen);
            scroll.verticalScrollbar = Ui<Scrollbar>("Scrollbar", scroll.transform);
            Set(shop, "m_scrollRect", scroll);
            Set(shop, "m_contentRectTransform", scroll.transform);
            Set(shop, "m_shopItemsGridLayoutGroup", Ui<GridLayoutGroup>("Items", scroll.transform));
            TabletShopShoppingCart cart = Ui<TabletShopShoppingCart>("Cart", screen);
            Set(cart, "m_owner", shop);
            Set(shop, "m_shoppingCart", cart);
            // The insufficient-funds popup is built on the screen with the third argument false,
            // the same pattern used for the other popups.
            Set(shop, "m_insufficientFundsPopup", Ui<TabletShopBlockingPopUp>("InsufficientFunds", screen, false));
            // The cart-item and shop-item templates go under the prefabs root and take their names
            // from _name, for example "MothershipShopCartItem".
            TabletShopShoppingCartItem cartItem = Ui<TabletShopShoppingCartItem>(_name + "CartItem", _prefabs);
            Set(cart, "m_shoppingCartItemPrefab", cartItem);
            TabletShopDeliveryOptionButton selected = null;
            foreach (TabletShopDeliveryOption option in new[] { TabletShopDeliveryOption.ThreeToFiveDays, TabletShopDeliveryOption.NextDay, TabletShopDeliveryOption.SameDay })
            {
                TabletShopDeliveryOptionButton button = Ui<TabletShopDeliveryOptionButton>("Delivery " + option, cart.transform);
                Set(button, "m_tabletShopDeliveryOption", option);
                Set(button, "m_shoppingCart", cart);
                Set(button, "m_button", button.gameObject.AddComponent<Button>());
                // ?? keeps the first button made, so the cart starts with ThreeToFiveDays
                // selected.
                selected = selected ?? button;
            }
            Set(cart, "m_selectedDeliveryOptionButton", selected);
            GameObject item = Ui(_name + "Item", _prefabs);
            TItem shopItem = item.AddComponent<TItem>();
            Text itemName = Label("m_nameText", item.transform);
            Set(shopItem, "m_nameText", itemName);
            // The add-to-cart button's name comes from the item's name label.
            BenchButton.Add(item, typeof(TItem).Name, "OnAddToCart").m_nameFrom = itemName;
            Set(shop, "m_shopItemPrefab", item);
            // The open button is on the screen; buy and close are on the cart.
            Button("OnOpenShoppingCart", screen, shop.OnOpenShoppingCart);
            Button("OnBuy", cart.transform, cart.OnBuy);
            Button("OnCloseShoppingCart", cart.transform, () => shop.OnCloseShoppingCart());
            return shop;
        }

        private static TabletAppOfficeEmail EmailApp(Transform _apps, Transform _prefabs)
        {
            TabletAppOfficeEmail app = App<TabletAppOfficeEmail>("Email", _apps);
            // The shared EmailApp is flagged as the tablet version and sits on the app's screen.
            EmailApp email = Ui<EmailApp>("EmailApp", Screen(app));
            Set(email, "m_isDLC2TabletVersion", true);
            Set(app, "m_emailApp", email);
            // Row templates for every mail type are built under the prefabs root and handed to the
            // pane.
            email.m_rowPrefab = WorkshopScene.InboxRow(_prefabs);
            email.m_pane = Ui<EmailPane>("Pane", email.transform);
            // Positive, negative and alternate each get a labelled button wired to the pane's
            // matching handler.
            email.m_pane.m_positiveButton = LabelledButton("OnClickPositive", email.m_pane.transform, email.m_pane.OnClickPositive);
            email.m_pane.m_negativeButton = LabelledButton("OnClickNegative", email.m_pane.transform, email.m_pane.OnClickNegative);
            email.m_pane.m_dlc2AlternateButton = LabelledButton("OnClickAlternate", email.m_pane.transform, email.m_pane.OnClickAlternate);
            email.m_pane.m_panePrefab = Ui<EmailRow>("EmailPaneRow", _prefabs);
            email.m_pane.m_itSupportJobPanePrefab = Ui<ITSupportEmailRowJob>("JobRow", _prefabs);
            email.m_pane.m_itSupportBudgetEmailPrefab = Ui<ITSupportEmailRowBudget>("BudgetRow", _prefabs);
            ITSupportEmailRowAppraisal appraisal = Ui<ITSupportEmailRowAppraisal>("AppraisalRow", _prefabs);
            // An appraisal row carries one FloorInfo child as its floor display.
            Set(appraisal, "m_floorDisplay", Ui<ITSupportEmailRowAppraisalFloorInfo>("FloorInfo", appraisal.transform));
            email.m_pane.m_itSupportAppraisalEmailPrefab = appraisal;
            // A sell mail offers one PC: its panel's texts and images are blank children the scene fills; its parts list is the job status's kind.
            ITSupportEmailRowSell sell = Ui<ITSupportEmailRowSell>("SellRow", _prefabs);
            ITSupportEmailRowSinglePC sellPC = Ui<ITSupportEmailRowSinglePC>("SellPC", sell.transform);
            Set(sellPC, "m_partsPane", WorkshopScene.Parts("Parts", sellPC.transform, _prefabs));
            // The sell row's PC list holds exactly one entry, the SellPC child.
            Set(sell, "m_sellPCInfo", new[] { sellPC });
            email.m_pane.m_itSupportSellEmailPrefab = sell;
            ITSupportEmailRowNewStock newStock = Ui<ITSupportEmailRowNewStock>("NewStockRow", _prefabs);
            // A new-stock row keeps one item template, with name, cost and icon, plus an "Items"
            // root that copies are spawned under.
            ITSupportEmailRowNewStockItem stockItem = Ui<ITSupportEmailRowNewStockItem>("NewStockItem", newStock.transform);
            Set(stockItem, "m_itemName", Label("m_itemName", stockItem.transform));
            Set(stockItem, "m_itemCost", Label("m_itemCost", stockItem.transform));
            Set(stockItem, "m_icon", Ui<RawImage>("m_icon", stockItem.transform));
            Set(newStock, "m_newStockItem", stockItem);
            Set(newStock, "m_itemSpawnRoot", Ui("Items", newStock.transform).transform);
            email.m_pane.m_itSupportNewStockEmailPrefab = newStock;
            email.m_pane.m_jobDetailsPrefab = Ui<EmailJobDetails>("JobDetails", _prefabs);
            return app;
        }

        private static TabletTikkITBoard Board(Transform _app, Transform _prefabs)
        {
            TabletTikkITBoard board = Ui<TabletTikkITBoard>("TikkITBoard", _app);
            GameObject card = Ui("TikkITCard", _prefabs);
            // Three 1x1 textures named Low, Medium and High, in the same order as the popup
            // dropdown's three options.
            Set(card.AddComponent<TabletTikkITCard>(), "m_priorityImages", new[] { new Texture2D(1, 1) { name = "Low" }, new Texture2D(1, 1) { name = "Medium" }, new Texture2D(1, 1) { name = "High" } });
            Set(board, "m_cardPrefab", card);
            TabletTikkITCardPopup popup = Ui<TabletTikkITCardPopup>("CardPopup", board.transform);
            Dropdown priority = Ui<Dropdown>("Priority", popup.transform);
            priority.AddOptions(new System.Collections.Generic.List<string> { "Low", "Medium", "High" });
            Set(popup, "m_priorityDropdown", priority);
            // Positive and negative get labelled buttons; stats, discard and close get plain ones.
            Set(popup, "m_positiveActionButton", LabelledButton("OnPositiveButtonClicked", popup.transform, popup.OnPositiveButtonClicked));
            Set(popup, "m_negativeActionButton", LabelledButton("OnNegativeButtonClicked", popup.transform, popup.OnNegativeButtonClicked));
            Set(popup, "m_statsButton", Button("OnPCStats", popup.transform, popup.OnPCStats));
            Button("OnDiscardButtonClicked", popup.transform, popup.OnDiscardButtonClicked);
            // The discard confirmation is a child of the popup with its own confirm and decline
            // buttons.
            GameObject discard = Ui("DiscardConfirmation", popup.transform);
            Set(popup, "m_discardConfirmationPopup", discard);
            Button("OnDiscardConfirmed", discard.transform, popup.OnDiscardConfirmed);
            Button("OnDiscardDeclined", discard.transform, popup.OnDiscardDeclined);
            Button("OnCloseButtonPressed", popup.transform, popup.OnCloseButtonPressed);
            // fields is indexed by each TikkITListType's integer value. The enum's values must run
            // from 0 upward in this order; a value of 5 or more would throw
            // IndexOutOfRangeException.
            string[] fields = { "m_backlogList", "m_inProgressList", "m_blockedList", "m_completedList", "m_forNightshiftList" };
            foreach (TikkITListType type in System.Enum.GetValues(typeof(TikkITListType)))
            {
                TabletTikkITList list = Ui<TabletTikkITList>(type.ToString(), board.transform);
                Set(list, "m_board", board);
                // Every list is player-organized except Completed and Nightshift.
                Set(list, "m_isPlayerOrganized", type != TikkITListType.Completed && type != TikkITListType.Nightshift);
                Set(board, fields[(int)type], list);
            }
            return board;
        }

        // The décor the Mothership sells, by asset id: a placeable prefab and a shop icon each.
        private static void Assets(GenericAssetWrangler _wrangler, Transform _prefabs)
        {
            // items and icons grow in step, one prefab and one icon per table row. Entry i of one
            // directory therefore matches entry i of the other, both named by assetID.
            System.Collections.Generic.List<Object> items = new System.Collections.Generic.List<Object>();
            System.Collections.Generic.List<Object> icons = new System.Collections.Generic.List<Object>();
            foreach (ITSupportMothershipItemDesc item in HTMLTableReader.GetContents<ITSupportMothershipItemDesc>(Data("ITSupportMothershipItems.html")).Values)
            {
                // Each décor prefab is a child of the prefabs root with a renderer and a
                // customisation-item component.
                GameObject visual = Obj(item.assetID, _prefabs);
                visual.AddComponent<MeshRenderer>();
                visual.AddComponent<ITSupportMothershipCustomisationItem>();
                items.Add(visual);
                icons.Add(new Texture2D(1, 1) { name = item.assetID });
            }
            Set(_wrangler, "m_assetDirectories", new[]
            {
                new GenericAssetWrangler.AssetDirectory { m_id = "MothershipItems", m_assets = items.ToArray() }, new GenericAssetWrangler.AssetDirectory { m_id = "MothershipIcons", m_assets = icons.ToArray() },
            });
        }

        // The IT UI: customisation picker and manifest, workshop switcher, fades, the car video, scoring HUD, difficulty menu, onboarding.
        private static void ItUi(Transform _canvas, Transform _prefabs)
        {
            ITSupportUI ui = Ui<ITSupportUI>("ITSupportUI", _canvas);
            // The same Picker builds both views. Only the manifest, made with true, gets a
            // place-all button.
            Set(ui, "m_customisationPicker", Picker("CustomisationPicker", ui.transform, false));
            Set(ui, "m_mothershipManifest", Picker("Manifest", ui.transform, true));
            ITSupportUIWorkshopSwitcherManager switcher = Ui<ITSupportUIWorkshopSwitcherManager>("WorkshopSwitcher", ui.transform);
            // The switcher is handed the same Workshops array, so its button indices line up with
            // the scene names.
            switcher.m_workshopNames = Workshops;
            GameObject switcherRoot = Ui("Workshops", switcher.transform, false);
            Set(switcher, "m_uiRoot", switcherRoot);
            ITSupportUIWorkshopSwitcherButton[] buttons = new ITSupportUIWorkshopSwitcherButton[Workshops.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                // A copy of i per button, for the same reason as in Tablet. "Workshop 1" calls
                // OnWorkshopButtonPress(0).
                int index = i;
                buttons[i] = Ui<ITSupportUIWorkshopSwitcherButton>("Workshop " + (i + 1), switcherRoot.transform);
                Set(buttons[i], "m_button", Button("OnWorkshopButtonPress " + (i + 1), buttons[i].transform, () => switcher.OnWorkshopButtonPress(index)));
            }
            Set(switcher, "m_buttons", buttons);
            Set(ui, "m_workshopSwitcher", switcher);
            ScreenFadeManager fade = Ui<ScreenFadeManager>("ScreenFade", ui.transform);
            Set(fade, "m_canvasGroup", fade.gameObject.AddComponent<CanvasGroup>());
            // Linear fade curve from (0, 0) to (1, 1).
            Set(fade, "m_fadeCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            ITSupportVideoPlayer video = Ui<ITSupportVideoPlayer>("VideoPlayer", ui.transform);
            // One normal and one low-quality clip, each a blank clip carrying only a name.
            video.m_videos = new[] { new UnityEngine.Video.VideoClip { name = "CarJourney" } };
            video.m_lowVideos = new[] { new UnityEngine.Video.VideoClip { name = "CarJourneyLow" } };
            Ui<ITSupportUIScoring>("Scoring", ui.transform);
            Ui<ITSupportUINewWorkshopIndicator>("NewWorkshopIndicator", ui.transform);

            ITSupportDifficultySettingsMenu difficulty = Ui<ITSupportDifficultySettingsMenu>("DifficultySettings", _canvas, false);
            foreach (string field in new[] { "m_postageSetting", "m_objectivesSetting", "m_cashInjectionSetting", "m_jobRewardBoostSetting", "m_tutorialSetting" })
            {
                // Substring(2) drops the first two characters, so "m_postageSetting" becomes an
                // entry named "postageSetting". The entry is then stored back in the field of that
                // full name.
                DifficultySettingsEntry entry = Ui<DifficultySettingsEntry>(field.Substring(2), difficulty.transform);
                entry.m_toggle = entry.gameObject.AddComponent<Toggle>();
                Set(difficulty, field, entry);
            }
            Button("OnContinuePressed", difficulty.transform, difficulty.OnContinuePressed);
            // The difficulty menu and onboarding sit directly on the canvas, outside ITSupportUI,
            // each with one button.
            OnboardingUI onboarding = Ui<OnboardingUI>("Onboarding", _canvas, false);
            Button("Dismiss", onboarding.transform, onboarding.Dismiss);
        }

        private static ITSupportMothershipCustomisationPickerUI Picker(string _name, Transform _parent, bool _manifest)
        {
            // The item template is a child of the picker. Its place button is named from its
            // m_name label.
            ITSupportMothershipCustomisationPickerUI picker = Ui<ITSupportMothershipCustomisationPickerUI>(_name, _parent);
            Set(picker, "m_isManifestView", _manifest);
            ITSupportMothershipCustomisationPickerUIItem item = Ui<ITSupportMothershipCustomisationPickerUIItem>("Item", picker.transform);
            Text name = Label("m_name", item.transform);
            Set(item, "m_name", name);
            Set(item, "m_button", LabelledButton("OnPlaceButtonPressed", item.transform, null));
            BenchButton.Add(item.gameObject, "ITSupportMothershipCustomisationPickerUIItem", "OnPlaceButtonPressed").m_nameFrom = name;
            Set(picker, "m_displayItemPrefab", item);
            if (_manifest)
            {
                Button("PlaceAllFromManifest", picker.transform, picker.PlaceAllFromManifest);
            }
            return picker;
        }

        // Each sound is a group holding one variant with a blank clip, as the main menu's.
        private static void SoundGroups(Component _owner)
        {
            // Only public instance fields whose type is exactly Transform are used; RectTransform
            // fields are not. Example: a field m_click gets a group "m_click" holding "m_click1",
            // whose AudioSource plays a blank clip named "m_click".
            foreach (System.Reflection.FieldInfo f in _owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (f.FieldType == typeof(Transform))
                {
                    Transform group = Obj(f.Name, _owner.transform).transform;
                    Obj(f.Name + "1", group).AddComponent<AudioSource>().clip = new AudioClip { name = f.Name };
                    f.SetValue(_owner, group);
                }
            }
        }

        // One sprite per value of an enum, in value order (_skip leading values such as UNSET).
        private static Sprite[] Sprites(System.Type _enum, int _skip)
        {
            // Enum.GetNames gives names in value order, and the range drops the first _skip of
            // them. For an enum { UNSET, A, B } with _skip 1, the sprites are A and B, so sprite 0
            // stands for A. A _skip larger than the name count throws.
            string[] names = System.Enum.GetNames(_enum);
            return System.Array.ConvertAll(names[_skip..], n => new Sprite { name = n });
        }
    }
}
