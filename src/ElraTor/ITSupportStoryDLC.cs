using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using I2.Loc;
using UnityEngine;

namespace ElraTor
{
    /// <summary>
    /// Nested data classes reach this object through
    /// SceneOnlySingleton&lt;ITSupportStoryDLC&gt;.Instance to read DebugSceneConfig, so their
    /// debug-aware getters depend on an instance being present in the loaded scene.
    /// </summary>
    public class ITSupportStoryDLC : SceneOnlySingleton<ITSupportStoryDLC>
    {
        /// <summary>
        /// Awake checks this for null before initialising it, but SetupNewDay, EndDay and
        /// CheckDayAdvanceAllowed (through StoryScheduler) call into it with no such check.
        /// </summary>
        [SerializeField]
        private ITSupportStoryScheduler m_storyScheduler;

        /// <summary>
        /// Debug switches read by SetUpNewGame and OR-ed into several UnlockData and OnboardingData
        /// getters; none of those reads checks it for null.
        /// </summary>
        [SerializeField]
        private ITSupportSceneConfig m_debugSceneConfig;

        [Header("Misc")]
        [SerializeField]
        private Color m_calendarSellColour = Color.yellow;

        [SerializeField]
        private ITSupportStaff m_staff;

        [SerializeField]
        private ITSupportMothership m_mothership;

        [SerializeField]
        private ITSupportBargainBasement m_bargainBasement;

        [SerializeField]
        private TabletNotificationWidget m_tabletNotificationWidget;

        [SerializeField]
        private ITSupportScoring m_scoring;

        [SerializeField]
        private TabletTikkITBoard m_tikkITBoard;

        [SerializeField]
        private ITSupportAdditionalAudio m_additionalAudio;

        [SerializeField]
        private ITSupportUI m_ui;

        [SerializeField]
        private OnboardingManager m_onboardingManager;

        [SerializeField]
        private ITSupportOffsiteAreaManager m_offsiteAreaManager;

        [SerializeField]
        private ESportsCheatBuy m_cheatBuy;

        /// <summary>
        /// Parsed by ITSupportDesignConstants.Load as the first step of Awake after the base call,
        /// before any subsystem is initialised.
        /// </summary>
        [SerializeField]
        private TextAsset m_designConstants;

        [Header("Phone")]
        [SerializeField]
        private PhoneController m_tabletController;

        /// <summary>
        /// When true, Awake skips initialising the story scheduler and Update skips ticking
        /// onboarding.
        /// </summary>
        [SerializeField]
        private bool m_standAloneTestScene;

        /// <summary>
        /// Both objects exist from construction, so Progression is non-null for a new game;
        /// SetProgression replaces the progression object when a save is applied.
        /// </summary>
        private ITSupportEntityManager m_entityManager = new ITSupportEntityManager();
        private ITSupportProgression m_progression = new ITSupportProgression();

        /// <summary>
        /// When true, the nightshift value-change messages are not shown and ContinueWithEndDay
        /// advances through CareerStatus.AdvanceDay as a coroutine instead of through DaySummary;
        /// CheckDayAdvanceAllowed and ContinueWithEndDay both reset it to false.
        /// </summary>
        private bool m_debugEndingDay;
        private float m_disableEndKeyTimer;

        /// <summary>
        /// Written only when CheckDayAdvanceAllowed stops for the overdue-jobs prompt, and read
        /// later by ContinueWithEndDay so DaySummary.AdvanceDay receives the skip choice made
        /// before the message-box chain began.
        /// </summary>
        private bool m_advanceDayIsSkipping;
        /// <summary>
        /// Running total of how far nightshift PC values fell below their jobs' initial values;
        /// zeroed by GetNightshiftJobsWithChangedValues and ResetUnderAmount, and charged once by
        /// ContinueWithEndDay when positive.
        /// </summary>
        private int m_endDayNightshiftJobsTotalCost;
        /// <summary>
        /// Work queue for the end-of-day value reports; ShowNightshiftJobsWithChangedValues removes
        /// entries from the back, so jobs are reported in reverse collection order.
        /// </summary>
        private List<Job> m_endDayNightshiftJobsWithValueChange = new List<Job>();
        /// <summary>
        /// Set only by SetProgression; IsNewGame returns its negation, so a scene with no applied
        /// save counts as a new game.
        /// </summary>
        private bool m_loadedFromSave;

        public ITSupportSceneConfig DebugSceneConfig { get { return m_debugSceneConfig; } }
        public ITSupportProgression Progression { get { return m_progression; } }
        public ITSupportStoryScheduler StoryScheduler { get { return m_storyScheduler; } }
        public ITSupportStaff Staff { get { return m_staff; } }
        public ITSupportMothership Mothership { get { return m_mothership; } }
        public ITSupportBargainBasement BargainBasement { get { return m_bargainBasement; } }
        public TabletNotificationWidget TabletNotificationWidget { get { return m_tabletNotificationWidget; } }
        public ITSupportEntityManager EntityManager { get { return m_entityManager; } }
        public ITSupportScoring Scoring { get { return m_scoring; } }
        public PhoneController TabletController { get { return m_tabletController; } }
        public TabletTikkITBoard TikkitBoard { get { return m_tikkITBoard; } }
        public ITSupportAdditionalAudio Audio { get { return m_additionalAudio; } }
        public ITSupportUI UI { get { return m_ui; } }
        public OnboardingManager Onboarding { get { return m_onboardingManager; } }
        public ESportsCheatBuy CheatBuy { get { return m_cheatBuy; } }
        public ITSupportOffsiteAreaManager Offsite { get { return m_offsiteAreaManager; } }
        public Color SellCalendarColour { get { return m_calendarSellColour; } }

        public bool IsNewGame()
        {
            return !m_loadedFromSave;
        }

        /// <summary>
        /// Static, so subscribers attach without an instance; it is invoked at the end of the
        /// progression branch of DoPostLoad, after the subsystems have loaded their saved state.
        /// </summary>
        public static event System.Action TriggerProgressionLoadedEvent;
        /// <summary>
        /// Stamped into every newly constructed progression by its field initialiser; a
        /// deserialised progression keeps whatever version it was saved with.
        /// </summary>
        private const int c_currProgressionVersion = 4;

        [System.Serializable]
        public class ITSupportProgression : System.Runtime.Serialization.IDeserializationCallback
        {
            [SerializeField] private int m_currentInfluencerScore;
            [SerializeField] private int m_progressionVersionNumber = c_currProgressionVersion;
            
            /// <summary>
            /// Serialized form of the printer state, searched linearly by bench ID; capacity 16
            /// only presizes the list and does not cap it.
            /// </summary>
            [SerializeField]private List<PrinterWorkstationData> m_printerWorkstationData = new List<PrinterWorkstationData>(16);
            /// <summary>
            /// Not saved, so after a load it can come back null; GetCachedPrinterWorkstationData
            /// recreates it and refills it lazily from the list.
            /// </summary>
            [System.NonSerialized]private Dictionary<PerifBenchID, PrinterWorkstationData> m_printerWorkstationDictionary = new Dictionary<PerifBenchID, PrinterWorkstationData>();

            [SerializeField] private ElevatorData m_elevatorData = new ElevatorData();

            [SerializeField] private MothershipData m_mothershipData = new MothershipData();
            [SerializeField] private BargainBasementData m_bargainBasementData = new BargainBasementData();
            [SerializeField] private TikkITData m_tikkITData = new TikkITData();
            [SerializeField] private NotificationWidgetData m_notificationWidgetData = new NotificationWidgetData();
            [SerializeField] private StoryScheduleData m_storyScheduleData = new StoryScheduleData();
            [SerializeField] private OffsiteData m_offsiteData = new OffsiteData();
            [SerializeField] private JobData m_additionalJobData = new JobData();
            [SerializeField] private UnlockData m_unlockData = new UnlockData();
            [SerializeField] private WorkStationData m_workStationData = new WorkStationData();
            [SerializeField] private MiscData m_miscData = new MiscData();
            [SerializeField] private OnboardingData m_onboardingData = new OnboardingData();
            [SerializeField] private AchievementData m_achievementData = new AchievementData();
            [SerializeField] private EasyModeSettings m_easyModeSettings = new EasyModeSettings();

            #region data holders
            
            /// <summary>
            /// Saved state of the printer on one bench, identified by m_pcSlot; the progression's
            /// DoPostLoad replays job ID, fixed state and power state onto the matching scene
            /// printer.
            /// </summary>
            [System.Serializable]
            public class PrinterWorkstationData
            {
                [SerializeField] public PerifBenchID m_pcSlot;
                [SerializeField] public ITSupportPrinterWorkstation.PowerState m_printerPowerState;
                [SerializeField] public ITSupportPrinterWorkstation.FixedState m_fixedState;
                [SerializeField] public ITSupportPrinterWorkstation.PercussiveState m_persussiveState = ITSupportPrinterWorkstation.PercussiveState.INCOMPLETE;
                /// <summary>
                /// Fixed at four entries, each starting at the enum's default value.
                /// </summary>
                [SerializeField] public ITSupportPrinterWorkstation.TrayState[] m_trayStates = new ITSupportPrinterWorkstation.TrayState[4];
                /// <summary>
                /// Starts at -1 and is passed unchanged to SetJobID when the printer is restored.
                /// </summary>
                [SerializeField] public int m_jobID = -1;
            }

            [System.Serializable]
            public class ElevatorData
            {
                [SerializeField] public DoorState m_doorState;
                [SerializeField] public CurrentFloor m_currentFloor;
                /// <summary>
                /// Starts at CHANGED rather than the enum's default value.
                /// </summary>
                [SerializeField] public LiftState m_currentLiftState = LiftState.CHANGED;
            }

            [System.Serializable]
            public class MothershipData
            {
                /// <summary>
                /// Only m_totalOwned is saved; m_numPlacedInThisWorkshop is rebuilt by the
                /// progression's DoPostLoad, which counts how often the item's ID appears in the
                /// current workshop's placed list.
                /// </summary>
                [System.Serializable]
                public class OwnedItemData
                {
                    [SerializeField] public int m_totalOwned;
                    [System.NonSerialized] public int m_numPlacedInThisWorkshop;
                }

                /// <summary>
                /// Concrete subclass of the generic serializable dictionary; DoPreSave calls
                /// UpdateSerializationData on it before saving and DoPostLoad calls
                /// UpdateAfterDeserialization before anything reads it.
                /// </summary>
                [System.Serializable]
                public class OwnedDictionary : ElraTorSerializableDictionary<string, OwnedItemData> { }

                /// <summary>
                /// Size of both per-workshop arrays; the index from
                /// GetCurrentWorkshopCustomisationIndex must fall in 0..2 or the array access
                /// throws.
                /// </summary>
                private const int c_maxWorkshops = 3;

                [SerializeField] public OwnedDictionary m_ownedItems = new OwnedDictionary();
                [SerializeField] public List<TabletShopStockItemData> m_stockData = new List<TabletShopStockItemData>();
                [SerializeField] public List<string> m_deliveryBoxItems = new List<string>();
                [SerializeField] public int m_saveDay = -1;
                [SerializeField] public List<string> m_collectedObjects = new List<string>();
                /// <summary>
                /// Parallel to m_placedCustomisationItemsPerWorkshop: for one workshop, position i
                /// holds a slot's unique ID here and that slot's current item ID there. Elements
                /// stay null until DoPreSave writes the current workshop's lists.
                /// </summary>
                [SerializeField] public List<string>[] m_customisationSlotIDsPerWorkshop = new List<string>[c_maxWorkshops];
                [SerializeField] public List<string>[] m_placedCustomisationItemsPerWorkshop = new List<string>[c_maxWorkshops];

                /// <summary>
                /// Empties the live dictionary only; the serialized copy changes the next time
                /// DoPreSave flushes it.
                /// </summary>
                public void ClearOwnedItems() 
                { 
                    m_ownedItems.Dictionary.Clear();
                }

                public bool IsItemOwned(string _id)
                {
                    return m_ownedItems.Dictionary.ContainsKey(_id);
                }

                /// <summary>
                /// Counts repeat purchases: the first call for an ID stores m_totalOwned = 1, and a
                /// second call for the same ID raises it to 2.
                /// </summary>
                public void AddOwnedItem(string _id)
                {
                    OwnedItemData newData = null;
                    if (!m_ownedItems.Dictionary.TryGetValue(_id, out newData))
                    {
                        // No data found - we don't already own one, let's add one
                        newData = new OwnedItemData() { m_totalOwned = 1 };
                        m_ownedItems.Dictionary.Add(_id, newData);
                    }
                    else
                    {
                        // Increment how many we have got already
                        newData.m_totalOwned++;
                    }
                }

                /// <summary>
                /// Returns null when the ID has never been added, which the progression's
                /// DoPostLoad treats as an unknown placed item.
                /// </summary>
                public OwnedItemData GetOwnedItem(string _itemID)
                {
                    OwnedItemData itemData = null;
                    m_ownedItems.Dictionary.TryGetValue(_itemID, out itemData);
                    return itemData;
                }
            }

            [System.Serializable]
            public class BargainBasementData
            {
                [SerializeField] public bool m_termsAndConditionsAccepted;
                [SerializeField] public List<TabletShopStockItemData> m_stockData = new List<TabletShopStockItemData>();
                /// <summary>
                /// Starts at -1, before any day has been saved.
                /// </summary>
                [SerializeField] public int m_saveDay = -1;
                [SerializeField] public List<ITSupportBargainBasement.DeliveryBoxItem> m_deliveryBoxItems = new List<ITSupportBargainBasement.DeliveryBoxItem>();
            }

            [System.Serializable]
            public class TikkITData
            {
                [SerializeField] public int m_notificationIconCounter;
                /// <summary>
                /// Plain counters stored with the save; this file neither reads nor writes them.
                /// </summary>
                [SerializeField] public int m_numJobsGivenToNightshift;
            }

            [System.Serializable]
            public class NotificationWidgetData
            {
                public List<TabletNotificationData> m_notifications = new List<TabletNotificationData>();
            }

            // Loaded runtime/tick events update will check these.
            [System.Serializable]
            public class StoryScheduleData
            {
                /// <summary>
                /// Capacity 64 only presizes the list.
                /// </summary>
                [SerializeField] public List<string> m_triggeredStoryScheduleEvents = new List<string>(64);
            }

            [System.Serializable]
            public class OffsiteData
            {
                [SerializeField] public string m_currOffsiteAreaName;
                /// <summary>
                /// Starts at -1.
                /// </summary>
                [SerializeField] public int m_returningFromOffsiteTikktJobID = -1;
            }

            /// <summary>
            /// Job IDs arrive as ints and are stored as their decimal strings, so job 42 is kept as
            /// "42" in each list.
            /// </summary>
            [System.Serializable]
            public class JobData
            {
                // Story Jobs - Cleanup
                [SerializeField] private List<string> m_jobsThatHaveBeenDiscCleaned = new List<string>(8);
                [SerializeField] private List<string> m_jobsThatHaveBeenDiscDefraged = new List<string>(8);
                [SerializeField] private List<string> m_jobsThatHaveBeenNetworkAnalysed = new List<string>(8);
                [SerializeField] private List<string> m_jobsThatHaveBeenReformatted = new List<string>(8);

                [SerializeField] private List<string> m_storyJobsCompletedYesterday = new List<string>(8);
                [SerializeField] private List<string> m_storyJobsGivenToNightshiftYesterday = new List<string>(8);

                /// <summary>
                /// Keeps each cleanup list free of duplicates: adding an ID already present does
                /// nothing, so every Set* call can be repeated safely.
                /// </summary>
                private void AddJobRef(ref List<string> _list, string _jobID)
                {
                    if (_list.Contains(_jobID))
                    {
                        // Already tracked - leave alone
                        return;
                    }
                    // Otherwise track this job id
                    _list.Add(_jobID);
                }

                /// <summary>
                /// An ID that is not present is ignored; List.Remove drops only the first match,
                /// which is enough because AddJobRef never stores an ID twice.
                /// </summary>
                private void RemoveJobRef(ref List<string> _list, string _jobID)
                {
                    if (!_list.Contains(_jobID))
                    {
                        return;
                    }
                    _list.Remove(_jobID);
                }

                public void SetJobDiscCleaned(int _id)
                {
                    AddJobRef(ref m_jobsThatHaveBeenDiscCleaned, _id.ToString());
                }

                public bool HasJobDiscCleaned(int _id)
                {
                    return m_jobsThatHaveBeenDiscCleaned.Contains(_id.ToString());
                }

                public void SetJobDiscDefraged(int _id)
                {
                    AddJobRef(ref m_jobsThatHaveBeenDiscDefraged, _id.ToString());
                }

                public bool HasJobDiscDefraged(int _id)
                {
                    return m_jobsThatHaveBeenDiscDefraged.Contains(_id.ToString());
                }

                public void SetJobNetworkAnalyed(int _id)
                {
                    AddJobRef(ref m_jobsThatHaveBeenNetworkAnalysed, _id.ToString());
                }

                public bool HasJobNetworkAnalysed(int _id)
                {
                    return m_jobsThatHaveBeenNetworkAnalysed.Contains(_id.ToString());
                }

                public void SetJobReformatted(int _id)
                {
                    AddJobRef(ref m_jobsThatHaveBeenReformatted, _id.ToString());
                }

                public bool HasJobReformatted(int _id)
                {
                    return m_jobsThatHaveBeenReformatted.Contains(_id.ToString());
                }

                /// <summary>
                /// Clears the job from all four cleanup lists; the two yesterday lists are left
                /// untouched.
                /// </summary>
                public void RemoveJobReferences(int _id)
                {
                    RemoveJobRef(ref m_jobsThatHaveBeenDiscCleaned, _id.ToString());
                    RemoveJobRef(ref m_jobsThatHaveBeenDiscDefraged, _id.ToString());
                    RemoveJobRef(ref m_jobsThatHaveBeenNetworkAnalysed, _id.ToString());
                    RemoveJobRef(ref m_jobsThatHaveBeenReformatted, _id.ToString());
                }

                /// <summary>
                /// Unlike the cleanup lists there is no duplicate check here, so adding the same ID
                /// twice records it twice.
                /// </summary>
                public void AddJobCompletedYesterday(string _id)
                {
                    m_storyJobsCompletedYesterday.Add(_id);
                }

                /// <summary>
                /// Also appends with no duplicate check.
                /// </summary>
                public void AddJobToNightshiftYesterday(string _id)
                {
                    m_storyJobsGivenToNightshiftYesterday.Add(_id);
                }

                /// <summary>
                /// Returns the live list rather than a copy, so a later ClearYesterdayJobs also
                /// empties the list a caller is holding.
                /// </summary>
                public List<string> GetJobsCompletedYesterday()
                {
                    return m_storyJobsCompletedYesterday;
                }

                public List<string> GetNighshiftJobsYesterday()
                {
                    return m_storyJobsGivenToNightshiftYesterday;
                }

                public void ClearYesterdayJobs()
                {
                    m_storyJobsCompletedYesterday.Clear();
                    m_storyJobsGivenToNightshiftYesterday.Clear();
                }
            }

            /// <summary>
            /// Getters OR in debug switches, so a value can read true while the stored field is
            /// false. Setters compare against the stored field and leave early when it is
            /// unchanged, so UnlockDataUpdated is raised only on a real change.
            /// </summary>
            [System.Serializable]
            public class UnlockData
            {
                [SerializeField] private bool m_mothershipUnlocked;
                [SerializeField] private bool m_bargainBasementUnlocked;
                [SerializeField] private bool m_PCSellingUnlocked;
                [SerializeField] private int m_dayPCSellingWasUnlocked = -1;
                [SerializeField] private bool m_workshop2Unlocked;
                [SerializeField] private bool m_workshop3Unlocked;
                [SerializeField] private bool m_tabletUnlocked;
                [SerializeField] private bool m_customisationModeUnlocked;
                [SerializeField] private bool m_shouldShowNewWorkshopUI;

                public static event System.Action UnlockDataUpdated;
                /// <summary>
                /// With debug ShopAppsUnlocked on, reading gives true even when
                /// m_mothershipUnlocked is false; setting true still stores the value and raises
                /// the event, because the setter compares against the field and not the getter.
                /// </summary>
                public bool MothershipUnlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked)
                        {
                            return true;
                        }
                        return m_mothershipUnlocked;
                    }
                    set
                    {
                        if (m_mothershipUnlocked == value)
                        {
                            return;
                        }
                        m_mothershipUnlocked = value;
                        UnlockDataUpdated();
                    }
                }

                public bool BargainBasementUnlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked)
                        {
                            return true;
                        }
                        return m_bargainBasementUnlocked;
                    }
                    set
                    {
                        if (m_bargainBasementUnlocked == value)
                        {
                            return;
                        }
                        m_bargainBasementUnlocked = value;
                        UnlockDataUpdated();
                    }
                }

                /// <summary>
                /// Same pattern and debug switch as MothershipUnlocked; the unlock day is kept
                /// separately in DayPCSellingWasUnlocked.
                /// </summary>
                public bool PCSellingUnlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked)
                        {
                            return true;
                        }
                        return m_PCSellingUnlocked;
                    }
                    set
                    {
                        if (m_PCSellingUnlocked == value)
                        {
                            return;
                        }
                        m_PCSellingUnlocked = value;
                        UnlockDataUpdated();
                    }
                }

                /// <summary>
                /// Plain storage starting at -1; changing it raises no event.
                /// </summary>
                public int DayPCSellingWasUnlocked
                {
                    get { return m_dayPCSellingWasUnlocked; }
                    set { m_dayPCSellingWasUnlocked = value; }
                }

                /// <summary>
                /// Controlled by the AllWorkshopsUnlocked debug switch. Setting it to true also
                /// raises ShowNewWorkshopUI before the event is raised; setting it back to false
                /// leaves that flag as it was.
                /// </summary>
                public bool Workshop2Unlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.AllWorkshopsUnlocked)
                        {
                            return true;
                        }
                        return m_workshop2Unlocked;
                    }
                    set
                    {
                        if (m_workshop2Unlocked == value)
                        {
                            return;
                        }
                        m_workshop2Unlocked = value;
                        if (m_workshop2Unlocked)
                        {
                            m_shouldShowNewWorkshopUI = true;
                        }
                        UnlockDataUpdated();
                    }
                }

                /// <summary>
                /// Same behaviour as Workshop2Unlocked, including turning on ShowNewWorkshopUI when
                /// set to true.
                /// </summary>
                public bool Workshop3Unlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.AllWorkshopsUnlocked)
                        {
                            return true;
                        }
                        return m_workshop3Unlocked;
                    }
                    set
                    {
                        if (m_workshop3Unlocked == value)
                        {
                            return;
                        }
                        m_workshop3Unlocked = value;
                        if (m_workshop3Unlocked)
                        {
                            m_shouldShowNewWorkshopUI = true;
                        }
                        UnlockDataUpdated();
                    }
                }

                /// <summary>
                /// Uses the debug TabletUnlocked switch and raises the event on change, like the
                /// shop unlocks.
                /// </summary>
                public bool TabletUnlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.TabletUnlocked)
                        {
                            return true;
                        }
                        return m_tabletUnlocked;
                    }
                    set
                    {
                        if (m_tabletUnlocked == value)
                        {
                            return;
                        }

                        m_tabletUnlocked = value;
                        UnlockDataUpdated();
                    }
                }

                /// <summary>
                /// Unlike the other unlock setters, changing this one raises no UnlockDataUpdated
                /// event.
                /// </summary>
                public bool CustomisationUnlocked
                {
                    get
                    {
                        if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.CustomisationUnlocked)
                        {
                            return true;
                        }
                        return m_customisationModeUnlocked;
                    }
                    set
                    {
                        if (m_customisationModeUnlocked == value)
                        {
                            return;
                        }
                        m_customisationModeUnlocked = value;
                    }
                }

                /// <summary>
                /// Plain flag with no debug override; the workshop unlock setters only ever turn it
                /// on, so clearing it is left to callers.
                /// </summary>
                public bool ShowNewWorkshopUI
                {
                    get { return m_shouldShowNewWorkshopUI; }
                    set { m_shouldShowNewWorkshopUI = value;}
                }
            }

            // To reserve extra space for the w.extra serialised objects
            [System.Serializable]
            public class WorkStationData
            {
                /// <summary>
                /// Index passed to GetExtendedWorkStationData must be 0..9, otherwise the array
                /// access throws.
                /// </summary>
                public const int c_maxStageWorkStations = 10;

                [SerializeField]
                private EsportsStoryDLC.EsportsProgression.ExtendedWorkStationData[] m_extendedWorkStationData = new EsportsStoryDLC.EsportsProgression.ExtendedWorkStationData[c_maxStageWorkStations];

                /// <summary>
                /// Entries start as null and can come back null after a load, so each is created on
                /// first request and the same instance is returned from then on.
                /// </summary>
                public EsportsStoryDLC.EsportsProgression.ExtendedWorkStationData GetExtendedWorkStationData(int _index)
                {
                    if (m_extendedWorkStationData[_index] == null)
                    {
                        m_extendedWorkStationData[_index] = new EsportsStoryDLC.EsportsProgression.ExtendedWorkStationData();
                    }
                    return m_extendedWorkStationData[_index];
                }
            }

            [System.Serializable]
            public class MiscData
            {
                [SerializeField] public bool m_shouldTeleportToFrontDoorAfterLoad;
                [SerializeField] public bool m_haveSentFinalJobEmail;
                [SerializeField] private int m_emailIDCounter;

                /// <summary>
                /// Post-increment hands out the current counter before advancing it: on fresh data
                /// the first call returns 0 and the next returns 1. The counter is saved, so IDs
                /// carry on from where a loaded game left off.
                /// </summary>
                public int GetUniqueEmailID()
                {
                    return m_emailIDCounter++;
                }
            }

            [System.Serializable]
            public class OnboardingData
            {
                // Customisation tutorial triggers
                [SerializeField] private bool m_customisationShownButtonInstruction;
                [SerializeField] private bool m_customisationShownFirstSlot;
                [SerializeField] private bool m_customisationShownFirstPlacement;
                [SerializeField] private bool m_customisationShownFirstRemove;
                [SerializeField] private bool m_customisationShownComplete;
                [SerializeField] private bool m_sellPCShownIntroduction;
                [SerializeField] private bool m_sellPCShownReminder;
                [SerializeField] private bool m_sellPCShownNoPC;

                /// <summary>
                /// Capacity 32 only presizes the list; membership is checked by linear search.
                /// </summary>
                [SerializeField] private List<OnboardingManager.OnboardingMessages> m_onboardingSeenMessages = new List<OnboardingManager.OnboardingMessages>(32);

                /// <summary>
                /// Starts at -1.
                /// </summary>
                [SerializeField] private int m_customisationEmailToAutoShow = -1;                

                /// <summary>
                /// Records a message as seen; a repeat call logs a warning and adds nothing, so
                /// each message appears in the list at most once.
                /// </summary>
                public void SetOnboardingMessage(OnboardingManager.OnboardingMessages _message)
                {
                    if (HasOnboardingMessageBeenSeen(_message))
                    {
                        Debug.LogWarning("SetOnboardingSeen:This message has been seen twice. Should never happen: " + _message);
                        return;
                    }

                    m_onboardingSeenMessages.Add(_message);
                }

                public bool HasOnboardingMessageBeenSeen(OnboardingManager.OnboardingMessages _message)
                {
                    if (m_onboardingSeenMessages.Contains(_message))
                    {
                        // Only ever allow this one to trigger (probably) once only
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// Unlike the customisation getters below it, this one ignores the debug config.
                /// </summary>
                public bool CustomisationHasShownButtonInstruction
                {
                    get { return (m_customisationShownButtonInstruction); }
                    set { m_customisationShownButtonInstruction = value; }
                }

                /// <summary>
                /// With debug CustomisationUnlocked on this reads true whatever was stored, so
                /// these customisation steps count as already shown.
                /// </summary>
                public bool CustomisationHasShownFirstSlot
                {
                    get { return (m_customisationShownFirstSlot || SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.CustomisationUnlocked); }
                    set { m_customisationShownFirstSlot = value; }
                }
                public bool CustomisationHasShownFirstRemove
                {
                    get { return (m_customisationShownFirstRemove || SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.CustomisationUnlocked); }
                    set { m_customisationShownFirstRemove = value; }
                }
                public bool CustomisationComplete
                {
                    get { return (m_customisationShownComplete || SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.CustomisationUnlocked); }
                    set { m_customisationShownComplete = value; }
                }
                public int CustomisationEmailToAutoShow
                {
                    get { return m_customisationEmailToAutoShow; }
                    set { m_customisationEmailToAutoShow = value; }
                }
                /// <summary>
                /// Reads as shown when debug ShopAppsUnlocked is on; the reminder and no-PC flags
                /// below have no such override.
                /// </summary>
                public bool SellPCShownIntroduction
                {
                    get { return (m_sellPCShownIntroduction || SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.ShopAppsUnlocked); }
                    set { m_sellPCShownIntroduction = value; }
                }
                public bool SellPCShownReminder
                {
                    get { return m_sellPCShownReminder; }
                    set { m_sellPCShownReminder = value; }
                }
                public bool SellPCShownNoPC
                {
                    get { return m_sellPCShownNoPC; }
                    set { m_sellPCShownNoPC = value; }
                }
            }

            [System.Serializable]
            public class EasyModeSettings
            {
                [SerializeField] public bool m_phoneMuted;
                [SerializeField] public bool m_phoneVibrateDisabled;

                [SerializeField] private bool m_freePostage;
                [SerializeField] private bool m_cashInjection;
                [SerializeField] private bool m_jobRewardBoost;
                [SerializeField] private BudgetPopUpStatus m_budgetPopUpStatus;
                [SerializeField] private bool m_showHiddenObjectives;
                [SerializeField] private bool m_showPCBSTutorial;
                [SerializeField] private bool m_hasShownIntroPopUp;
                [SerializeField] private bool m_everShownSettingsWarningPopUp;
                [SerializeField] private bool m_everShownNewGameFinalPopUp;

                [SerializeField] private bool m_noCheatAchievementDisabled;
                [SerializeField] private bool m_anyCheatsEverEnabled;

                /// <summary>
                /// Fresh settings start at NeverShown, the enum's first member.
                /// </summary>
                public enum BudgetPopUpStatus
                {
                    NeverShown,
                    RequestToBeShown,
                    NeverShowAgain,
                }

                public bool FreePostage
                {
                    get { return m_freePostage; }
                    set { m_freePostage = value; }
                }

                public bool CashInjection
                {
                    get { return m_cashInjection; }
                    set { m_cashInjection = value; }
                }

                public bool JobRewardBoost
                {
                    get { return m_jobRewardBoost; }
                    set { m_jobRewardBoost = value; }
                }

                public BudgetPopUpStatus BudgetPopUp
                {
                    get { return m_budgetPopUpStatus; }
                    set { m_budgetPopUpStatus = value; }
                }

                public bool ShowHiddenObjectives
                {
                    get { return m_showHiddenObjectives; }
                    set { m_showHiddenObjectives = value; }
                }

                public bool ShowLegacyTutorial
                {
                    get { return m_showPCBSTutorial; }
                    set { m_showPCBSTutorial = value; }
                }

                public bool HasShownIntroPopUp
                {
                    get { return m_hasShownIntroPopUp; }
                    set { m_hasShownIntroPopUp = value; }
                }

                public bool IsNoCheatsAchievementDisabled
                {
                    get { return m_noCheatAchievementDisabled; }
                    set { m_noCheatAchievementDisabled = value; }
                }

                /// <summary>
                /// The only way to clear the no-cheat latch, since CheckForNoCheatsUsed only ever
                /// sets it.
                /// </summary>
                public void ResetNoCheatsUsed()
                {
                    IsNoCheatsAchievementDisabled = false;
                }

                public bool EverShownSettingsWarningPopUp
                {
                    get { return m_everShownSettingsWarningPopUp; }
                    set { m_everShownSettingsWarningPopUp = value; }
                }

                public bool EverShownNewGameFinalPopUp
                {
                    get { return m_everShownNewGameFinalPopUp; }
                    set { m_everShownNewGameFinalPopUp = value; }
                }

                /// <summary>
                /// Latches the achievement off if any of four cheats is on right now: job reward
                /// boost, cash injection, hidden objectives or free postage. It only sets the flag
                /// to true, so turning a cheat off later does not restore eligibility; the legacy
                /// tutorial and phone settings are not counted.
                /// </summary>
                public void CheckForNoCheatsUsed()
                {
                    if (JobRewardBoost)
                    {
                        IsNoCheatsAchievementDisabled = true;
                    }
                    if (CashInjection)
                    {
                        IsNoCheatsAchievementDisabled = true;
                    }
                    if (ShowHiddenObjectives)
                    {
                        IsNoCheatsAchievementDisabled = true;
                    }
                    if (FreePostage)
                    {
                        IsNoCheatsAchievementDisabled = true;
                    }
                }
            }

            /// <summary>
            /// Counters and purchase lists kept as public fields with no accessors, so callers read
            /// and write them directly.
            /// </summary>
            [System.Serializable]
            public class AchievementData
            {
                public int m_numPrinterBashes;
                public int m_numPCsSold;
                public int m_numJobsCompleted;
                public int m_numDownSlide;
                public List<string> m_boughtMothershipItems = new List<string>();
                public List<string> m_boughtUncleTimItems = new List<string>();

            }

            #endregion // data holders

            public void OnDeserialization(object sender)
            {
            }

            /// <summary>
            /// Settings can be null after loading a save written without them, so they are created
            /// here on first access and kept from then on.
            /// </summary>
            public EasyModeSettings EasyModeData
            {
                get
                {
                    // To handle a null value read on a save-game load where this has not been set in the data yet
                    if (m_easyModeSettings == null)
                    {
                        m_easyModeSettings = new EasyModeSettings();
                    }
                    return m_easyModeSettings;
                }
            }
            
            /// <summary>
            /// Linear search by bench ID; when none matches, a new record for that bench is
            /// appended to the saved list, so every bench that is ever queried gains a saved entry.
            /// </summary>
            private PrinterWorkstationData GetPrinterWorkstationData(PerifBenchID _id)
            {
                foreach (PrinterWorkstationData data in m_printerWorkstationData)
                {
                    if (data.m_pcSlot == _id)
                    {
                        return data;
                    }
                }
                PrinterWorkstationData newData = new PrinterWorkstationData();
                newData.m_pcSlot = _id;
                m_printerWorkstationData.Add(newData);
                return newData;
            }

            /// <summary>
            /// First call for a bench searches the list (adding a record if needed) and caches it;
            /// later calls hit the dictionary. Both hold the same object, so changes made through
            /// the cache are saved.
            /// </summary>
            public PrinterWorkstationData GetCachedPrinterWorkstationData(PerifBenchID _id)
            {
                if (m_printerWorkstationDictionary == null)
                {
                    m_printerWorkstationDictionary = new Dictionary<PerifBenchID, PrinterWorkstationData>();
                }

                if (!m_printerWorkstationDictionary.ContainsKey(_id))
                {
                    m_printerWorkstationDictionary.Add(_id, GetPrinterWorkstationData(_id));
                }
                return m_printerWorkstationDictionary[_id];
            }

            public ElevatorData GetElevatorData()
            {
                return m_elevatorData;
            }

            public MothershipData GetMothershipData()
            {
                return m_mothershipData;
            }

            public BargainBasementData GetBargainBasementData()
            {
                return m_bargainBasementData;
            }

            public TikkITData GetTikkITData()
            {
                return m_tikkITData;
            }

            public NotificationWidgetData GetNotificationWidgetData()
            {
                return m_notificationWidgetData;
            }

            public StoryScheduleData GetStoryScheduleData()
            {
                return m_storyScheduleData;
            }

            public OffsiteData GetOffsiteData()
            {
                return m_offsiteData;
            }

            public JobData GetAdditionalJobData()
            {
                return m_additionalJobData;
            }

            public UnlockData GetUnlockData()
            {
                return m_unlockData;
            }

            public WorkStationData GetWorkStationData()
            {
                return m_workStationData;
            }

            public MiscData GetMiscData()
            {
                return m_miscData;
            }

            public OnboardingData GetOnboardingData()
            {
                return m_onboardingData;
            }

            public AchievementData GetAchievementData()
            {
                return m_achievementData;
            }

            /// <summary>
            /// Searches active jobs first, then done jobs, skipping anything that is not an
            /// ITSupportJob; if an ID appeared in both, the active one would be returned, and null
            /// comes back when nothing matches.
            /// </summary>
            public ITSupportJob GetJob(int _jobIndex)
            {
                IEnumerable<Job> activeJobs = CareerStatus.Get().GetJobs();
                foreach (Job j in activeJobs)
                {
                    ITSupportJob job = j as ITSupportJob;
                    if (job == null)
                    {
                        continue;
                    }

                    if (job.GetId() == _jobIndex)
                    {
                        return job;
                    }
                }

                IEnumerable<Job> doneJobs = CareerStatus.Get().GetDoneJobs();
                foreach (Job j in doneJobs)
                {
                    ITSupportJob job = j as ITSupportJob;
                    if (job == null)
                    {
                        continue;
                    }

                    if (job.GetId() == _jobIndex)
                    {
                        return job;
                    }
                }
                return null;
            }

            /// <summary>
            /// Must run before serialising. It saves both shops' stock, snapshots the current
            /// workshop's customisation slots (other workshops keep their previously saved lists),
            /// and finally flushes the owned-items dictionary into its serialized form.
            /// </summary>
            public void DoPreSave()
            {
                // FindObjectsOfType returns active objects in no guaranteed order, but the slot ID
                // and item lists stay aligned because each slot appends to both in the same
                // iteration.
                ITSupportMothershipCustomisationSlot[] slots = Object.FindObjectsOfType<ITSupportMothershipCustomisationSlot>();

                // Store which customisation slots have items placed in them
                int currentWorkshop = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetCurrentWorkshopCustomisationIndex();

                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetShop().SaveStock();
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetShop().SaveStock();
                
                // Customisation serialisation rehycle workshop-specific placeable unique IDs
                m_mothershipData.m_placedCustomisationItemsPerWorkshop[currentWorkshop] = new List<string>(slots.Length);
                m_mothershipData.m_customisationSlotIDsPerWorkshop[currentWorkshop] = new List<string>(slots.Length);

                foreach (ITSupportMothershipCustomisationSlot slotInstance in slots)
                {
                    m_mothershipData.m_customisationSlotIDsPerWorkshop[currentWorkshop].Add(slotInstance.UniqueID);
                    m_mothershipData.m_placedCustomisationItemsPerWorkshop[currentWorkshop].Add(slotInstance.CurrItemID);
                }

                m_mothershipData.m_ownedItems.UpdateSerializationData();
            }

            /// <summary>
            /// Order matters: the owned dictionary is rebuilt first so placed counts can be
            /// attached to it, then the saved printers are restored onto the scene.
            /// </summary>
            public void DoPostLoad()
            {
                m_mothershipData.m_ownedItems.UpdateAfterDeserialization();

                // Load which customisation slots have items placed in them for this workshop
                int currentWorkshop = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetCurrentWorkshopCustomisationIndex();
                
                // NOTE: 
                // By this point in the game save - we would expect the owned items dictionary to be fully populated to let us know 
                // how many placed items there are of each type across all workshop rooms
                List<string> placedObjectIDsInCurrentWorkshop = m_mothershipData.m_placedCustomisationItemsPerWorkshop[currentWorkshop];
                // Null when this workshop's lists were never written by a save.
                if (placedObjectIDsInCurrentWorkshop != null)
                {
                    foreach (string ownableItemID in placedObjectIDsInCurrentWorkshop)
                    {
                        // Null or empty item IDs are skipped and not counted.
                        if (!string.IsNullOrEmpty(ownableItemID))
                        {
                            // Looked up with TryGetValue, so a placed item ID missing from the
                            // owned-items dictionary yields null. UpdateAfterDeserialization runs
                            // first in this method so the dictionary is populated.
                            MothershipData.OwnedItemData ownedItemData = m_mothershipData.GetOwnedItem(ownableItemID);
                            if (ownedItemData == null)
                            {
                                Debug.LogError("Progression:DoPostLoad:Unable to find a customisation item to match this ID. Will be ignored: " + ownableItemID);
                                continue;
                            }

                            // One of this item placed in this workstation
                            ownedItemData.m_numPlacedInThisWorkshop++;

                            // An over-count is only logged; the incremented count stands.
                            if (ownedItemData.m_numPlacedInThisWorkshop > ownedItemData.m_totalOwned)
                            {
                                Debug.LogWarning("ProgressionDoPostLoad:More placed items of this type than we should own: " + ownableItemID);
                            }
                        }
                    }
                }

                // Restores each saved printer record onto the scene printer found for its bench
                // ID.
                foreach (PrinterWorkstationData printerWorkstation in m_printerWorkstationData)
                {
                    ITSupportPrinterWorkstation printerInstance = ITSupportPrinterObjective.FindPrinterForPrinterBenchID(printerWorkstation.m_pcSlot);

                    printerInstance.SetJobID(printerWorkstation.m_jobID);

                    if (printerWorkstation.m_fixedState == ITSupportPrinterWorkstation.FixedState.BROKEN)
                    {
                        printerInstance.SetPrinterIsBroken();
                    }
                    else
                    {
                        printerInstance.SetPrinterIsFixed();
                    }

                    // ON turns the printer on with false as its argument; every other power state
                    // turns it off.
                    if (printerWorkstation.m_printerPowerState == ITSupportPrinterWorkstation.PowerState.ON)
                    {
                        printerInstance.SetPrinterOn(false);
                    }
                    else
                    {
                        printerInstance.SetPrinterOff();
                    }
                }
            }
        }

        /// <summary>
        /// base.Awake runs first, then the design constants load before any subsystem initialises.
        /// The scheduler is skipped in standalone test scenes or when unassigned. New-game career
        /// values are applied at the end of every Awake.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            ITSupportDesignConstants.Load(m_designConstants);
            m_staff.Intialise();
            m_mothership.Initialise();
            m_bargainBasement.Initialise();
            m_tikkITBoard.Initialise();
            m_cheatBuy.Initialise();
            m_offsiteAreaManager.Initialise();

            if (!m_standAloneTestScene && m_storyScheduler != null)        
            {
                m_storyScheduler.Initialise();
            }

            // Subscribes to a static event, so the handler stays attached until it is removed.
            CareerStatus.s_onLevelUp += OnLevelUp;

            SetUpNewGame();
        }

        /// <summary>
        /// Seeds career state: starting cash, zero rent, reviews unlocked, kudos from the debug
        /// InitialXP, and a 3-star rating. Debug switches can schedule the sell event early and
        /// give every mothership item; otherwise only the initial items are given, and the bargain
        /// basement always gets its initial items.
        /// </summary>
        private void SetUpNewGame()
        {
            CareerStatus.GetState().m_cash = ITSupportCareerConstants.s_startingCash;
            CareerStatus.GetState().m_rent = 0;
            CareerStatus.GetState().m_unlockedReviews = true;
            CareerStatus.GetState().m_kudos = DebugSceneConfig.InitialXP;
            CareerStatus.GetState().m_starRating = 3f;

            if (DebugSceneConfig.ShopAppsUnlocked)
            {
                CareerStatus.Get().GetCalendar().ScheduleDLC2SellEvent();
            }

            if (DebugSceneConfig.StartWithAllMothership)
            {
                Mothership.GiveAllItems();
            }
            else
            {
                Mothership.GiveInitialItems();
            }

            // This switch also gives every mothership item before filling slots, so the random
            // fill has a full inventory to draw from.
            if (DebugSceneConfig.StartWithAllSlotsFilled)
            {
                Mothership.GiveAllItems();
                Mothership.FillCustomisationSlotsWithRandom();
            }

            BargainBasement.GiveInitialItems();
        }

        /// <summary>
        /// Waits for the scheduler to finish starting the day, then on day 0 forces the calendar
        /// widget to refresh.
        /// </summary>
        public IEnumerator SetupNewDay(int _day)
        {
            yield return m_storyScheduler.StartNewDay(_day);

            if (_day == 0)
            {
                CareerStatus.ForceCalendarWidgetUpdate();
            }
        }

        /// <summary>
        /// Pushes the loaded progression into the subsystems in order: progression data and
        /// printers, offsite areas, both shops, board cards and notifications, then the loaded
        /// event. When m_progression is null those steps are skipped, but button prompts are still
        /// refreshed and onboarding still starts.
        /// </summary>
        public void DoPostLoad()
        {
            if (m_progression != null)
            {
                m_progression.DoPostLoad();
                m_offsiteAreaManager.DoPostLoad();
                m_mothership.LoadProgression();
                m_bargainBasement.LoadProgression();
                m_tikkITBoard.CreateExistingCards();
                m_tabletNotificationWidget.LoadNotifications();
                // Onboarding manager is ticked by this Update loop, but could technically run before dependencies finished setting up.
                // This ensures prerequisite logic such as shop status always has up to date cached states.
                TriggerProgressionLoadedEvent();
            }

            RefreshButtonPrompts();

            SetUpComplete();
        }

        /// <summary>
        /// Static and looks up the first EndPhaseButtonPrompt in the scene each time it is called.
        /// </summary>
        public static void RefreshButtonPrompts()
        {
            var endPhasePrompt = FindObjectOfType<EndPhaseButtonPrompt>();
            endPhasePrompt.RefreshKeyDisplay();
        }

        /// <summary>
        /// Onboarding starts in a coroutine, so this object must be active for it to run.
        /// </summary>
        public void SetUpComplete()
        {
            StartCoroutine(DelayedOnboarding());
        }

        /// <summary>
        /// Starts the story onboarding messages after a short real-time wait rather than in the
        /// same frame as the load.
        /// </summary>
        public IEnumerator DelayedOnboarding()
        {
            // Wait for interface to settle
            yield return new WaitForSeconds(0.11f);
            m_onboardingManager.DLC2TriggerStartMessages();
        }

        /// <summary>
        /// Replaces the progression wholesale and marks the game as loaded, which makes IsNewGame
        /// return false.
        /// </summary>
        public void SetProgression(ITSupportProgression progression)
        {
            m_progression = progression;
            m_loadedFromSave = true;
        }

        /// <summary>
        /// After the wait the slot system is refreshed, and the day handed to SetupNewDay is
        /// CareerStatus's current day, read at that moment.
        /// </summary>
        public IEnumerator SetupNewDayDelayed(int _day)
        {
            yield return new WaitForSeconds(0.1f);
            WorkshopController.Get().slsys.RefreshSlots();
            yield return SetupNewDay(CareerStatus.Get().GetToday());
        }

        /// <summary>
        /// At the configured level, the no-cheat achievement fires only if the easy-mode latch was
        /// never set.
        /// </summary>
        void OnLevelUp(int level)
        {
            if (level == ITSupportCareerConstants.s_easyModeNoCheatAchievementLevel)
            {
                if (!Progression.EasyModeData.IsNoCheatsAchievementDisabled)
                {
                    ITSupportAchievements.TriggerNoCheatAchievement();
                }
            }
        }

        // Tablet
        public void MinimiseTablet()
        {
            m_tabletController.MinimisePhone();
        }

        public void HideTablet()
        {
            m_tabletController.HidePhone();
        }

        public void ShowTablet()
        {
            m_tabletController.MaximisePhone();
        }

        /// <summary>
        /// Integer division gives zero-based weeks: days 0 to 6 are week 0, and day 13 is week 1.
        /// </summary>
        public int GetCurrentWeek()
        {
            int today = CareerStatus.Get().GetToday();
            int sprintWeek = today / 7;
            return sprintWeek;
        }

        /// <summary>
        /// Sell days are the days the story scheduler reports as Thursday.
        /// </summary>
        public static bool IsSellDay(int _day)
        {
            return ElraTor.StoryScheduler.IsThursday(_day);
        }

        public bool IsSellDay()
        {
            return IsSellDay(CareerStatus.Get().GetToday());
        }

        /// <summary>
        /// Clears tablet notifications, lets the board close its day, then ends the day in the
        /// scheduler, in that order.
        /// </summary>
        public void EndDay()
        {
            int day = CareerStatus.Get().GetToday();

            m_tabletNotificationWidget.ClearAllNotifications();
            m_tikkITBoard.EndDay();
            m_storyScheduler.EndDay(day);
        }

        /// <summary>
        /// Returns true only when the day can end at once. False means the flow carries on through
        /// message-box callbacks, either the overdue-jobs prompt or the value-change reports, and
        /// finishes in ContinueWithEndDay.
        /// </summary>
        public bool CheckDayAdvanceAllowed(bool _isSkipping)
        {
            m_debugEndingDay = false;

            if (StoryScheduler.AnyNonNightshiftJobsWithDeadlineToday(CareerStatus.Get().GetToday()))
            {
                MessageBox.Show("UI/END_DAY_GIVE_NIGHTSHIFT_TITLE".Localized(true), "UI/END_DAY_GIVE_NIGHTSHIFT_BODY".Localized(true), 
                    GiveJobsToNightshiftAndContinueEndDayFlow, true);

                m_advanceDayIsSkipping = _isSkipping;
                return false;
            }

            // Reached only when no overdue job needs handing over; the skip flag is not stored on
            // this path.
            GetNightshiftJobsWithChangedValues();
            if (m_endDayNightshiftJobsWithValueChange.Count > 0)
            {
                ShowNightshiftJobsWithChangedValues();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Confirming the prompt hands every non-message job that is due today and not yet on the
        /// nightshift list to nightshift, then moves on to the PC value check.
        /// </summary>
        private void GiveJobsToNightshiftAndContinueEndDayFlow()
        {
            int day = CareerStatus.Get().GetToday();

            foreach (Job job in CareerStatus.GetState().m_jobs)
            {
                ITSupportJob itJob = job as ITSupportJob;
                if (itJob.GetJobType() == JobDesc.Type.MESSAGE) // Not really a job
                {
                    continue;
                }

                if (itJob.HasDeadlineToday(day) && (!TikkitBoard.IsJobInNightshiftList(itJob)))
                {
                    Debug.Log("ITSupportStoryScheduler:Automatically giving job to Nightshift, its deadline has passed: " + job.GetDesc().m_id);
                    itJob.AssignJobToNightshift();
                }
            }

            CheckNightshiftPCs();
        }

        /// <summary>
        /// Same check as the second half of CheckDayAdvanceAllowed, except that with nothing to
        /// report it goes straight on to ContinueWithEndDay.
        /// </summary>
        private void CheckNightshiftPCs()
        {
            GetNightshiftJobsWithChangedValues();

            if (m_endDayNightshiftJobsWithValueChange.Count > 0)
            {
                ShowNightshiftJobsWithChangedValues();
            }
            else
            {
                ContinueWithEndDay();
            }
        }

        /// <summary>
        /// Rebuilds the queue from scratch and zeroes the cost. A job is queued when it is not a
        /// message, is on the nightshift list, has a computer, and that computer's retail value
        /// differs from the job's initial value; for example, initial 500 and retail 450 queues the
        /// job.
        /// </summary>
        private void GetNightshiftJobsWithChangedValues()
        {
            m_endDayNightshiftJobsWithValueChange.Clear();
            m_endDayNightshiftJobsTotalCost = 0;

            foreach (Job job in CareerStatus.Get().GetJobs())
            {
                ITSupportJob itJob = job as ITSupportJob;
                if (job.GetJobType() == JobDesc.Type.MESSAGE) // Not really a job
                {
                    continue;
                }

                if (!TikkitBoard.IsJobInNightshiftList(itJob))
                {
                    continue; // Not given to nightshift
                }

                ComputerSave save = WorkshopController.Get().slsys.GetComputerForJob(job);
                if (save != null)
                {
                    if (save.GetRetailValue() != job.GetInitialValue())
                    {
                        m_endDayNightshiftJobsWithValueChange.Add(job);
                    }
                }
            }
        }

        /// <summary>
        /// Takes one job off the back of the queue and shows its report, passing itself as the
        /// callback, so each dismissal shows the next report until the queue is empty and
        /// ContinueWithEndDay runs.
        /// </summary>
        private void ShowNightshiftJobsWithChangedValues()
        {
            if (m_endDayNightshiftJobsWithValueChange.Count > 0)
            {
                Job job = m_endDayNightshiftJobsWithValueChange[m_endDayNightshiftJobsWithValueChange.Count - 1];
                m_endDayNightshiftJobsWithValueChange.RemoveAt(m_endDayNightshiftJobsWithValueChange.Count - 1);

                ComputerSave save = WorkshopController.Get().slsys.GetComputerForJob(job);
                if (save != null)
                {
                    string pcTitle = job.GetSubject();
                    int newValue = save.GetRetailValue();

                    // A value above the initial one is reported but adds nothing to the cost.
                    if (newValue > job.GetInitialValue())
                    {
                        if (!m_debugEndingDay)
                        {
                            MessageBox.Show(
                                "UI/NIGHTSHIFT_PC_VALUE_CHANGE_TITLE".Localized(true),
                                string.Format("UI/NIGHTSHIFT_PC_VALUE_CHANGE_OVER".Localized(true), pcTitle, job.GetInitialValue().ToCash(), newValue.ToCash()),
                                ShowNightshiftJobsWithChangedValues, true, ResetUnderAmount);
                        }
                        else
                        {
                            ShowNightshiftJobsWithChangedValues();
                        }
                    }
                    else
                    {
                        // For a value below the initial one, the shortfall is added to the total:
                        // initial 500 and new 450 adds 50.
                        int diff = job.GetInitialValue() - newValue;
                        m_endDayNightshiftJobsTotalCost += diff;

                        if (!m_debugEndingDay)
                        {
                            MessageBox.Show(
                                "UI/NIGHTSHIFT_PC_VALUE_CHANGE_TITLE".Localized(true),
                                string.Format("UI/NIGHTSHIFT_PC_VALUE_CHANGE_UNDER".Localized(true), pcTitle, job.GetInitialValue().ToCash(), newValue.ToCash(), diff.ToCash()),
                                ShowNightshiftJobsWithChangedValues, true, ResetUnderAmount);
                        }
                        else
                        {
                            ShowNightshiftJobsWithChangedValues();
                        }
                    }
                }
            }
            else
            {
                ContinueWithEndDay();
            }
        }

        /// <summary>
        /// Alternative callback for the reports: it zeroes the whole running total, including
        /// amounts from earlier jobs, then continues with the next report.
        /// </summary>
        private void ResetUnderAmount()
        {
            m_endDayNightshiftJobsTotalCost = 0;
            ShowNightshiftJobsWithChangedValues();
        }

        /// <summary>
        /// Charges the accumulated shortfall once if it is positive, then advances the day either
        /// through the debug coroutine or through the scene's DaySummary with the stored skip
        /// choice, and finally clears the debug flag.
        /// </summary>
        private void ContinueWithEndDay()
        {
            if (m_endDayNightshiftJobsTotalCost > 0)
            {
                CareerStatus.Get().SpendCash(m_endDayNightshiftJobsTotalCost, true);
            }

            if (m_debugEndingDay)
            {
                StartCoroutine(CareerStatus.Get().AdvanceDay(false));
            }
            else
            {
                var daySummary = FindObjectOfType<DaySummary>();
                daySummary.AdvanceDay(m_advanceDayIsSkipping);
            }

            m_debugEndingDay = false;
        }

        /// <summary>
        /// Only a frozen account restricts jobs to cost-free ones; every other account status
        /// returns false.
        /// </summary>
        public bool ShouldOnlyGetCostFreeJobs()
        {
            if (CareerStatus.Get().GetAccountStatus() == CareerStatus.AccountStatus.Frozen)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Non-ITSupport jobs cast to null, and the null-conditional call skips them.
        /// </summary>
        private void TickJobs()
        {
            var activeJobs = CareerStatus.Get().GetJobs();

            foreach (var job in activeJobs)
            {
                var itJob = job as ITSupportJob;
                itJob?.Tick();
            }
        }

        /// <summary>
        /// Jobs tick every frame; onboarding ticks only outside standalone test scenes and when a
        /// manager is assigned.
        /// </summary>
        private void Update()
        {
            TickJobs();

            if (!m_standAloneTestScene && m_onboardingManager != null)
            {
                Onboarding.Tick();
            }
        }
    }
}
