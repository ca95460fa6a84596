/*
 * Saves the workshop to a binary file under the Saves directory and restores it: PCs on benches
 * and in storage, peripherals, post-its, furniture, the player, the active decoration, notes and
 * the video wall wallpaper. Each file is a BinaryFormatter stream of a SaveGameHeader, then a
 * SaveGame, then a progression object for the Esports or IT support DLC modes, and GetHeader,
 * LoadGame and RenameSaveGame read it back in that same order. Scene slots are collected into
 * arrays sorted by their scene root name, and the save stores one list entry per slot index, so a
 * load only lines up when the arrays are gathered and sorted the same way as at save time.
 * LoadComputer builds a case hierarchy from a ComputerSave and SaveComputer writes a live case
 * back into one; the buildability and collision checks build a temporary case to test.
 * localSaveGame is the live save: storage computers are added to and removed from it between
 * saves, CreateSaveGame fills and writes it, and LoadGame replaces it at the end.
 */
using PCBS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using ElraTor;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;

public partial class SaveLoadSystem : MonoBehaviour
{
    /// <summary>
    /// GetSaveGames hides any file whose header version is below this.
    /// </summary>
    public const int kMinimumSaveVersion = 7;
    /// <summary>
    /// Files at or above this version get the player's position restored and their peripherals
    /// loaded by LoadGame.
    /// </summary>
    public const int kTheSwapSaveVersion = 10;
    /// <summary>
    /// Stamped into every header written by CreateSaveGame; LoadGame copies any file with a lower
    /// version to a ".bak" file before using it.
    /// </summary>
    public const int kCurrentSaveVersion = 666;
    /// <summary>
    /// Together with the minor number, the app version (1.7) below which LoadGame does not restore
    /// the saved player position.
    /// </summary>
    public const int kWorkshopMovedVersionMajor = 1;
    public const int kWorkshopMovedVersionMinor = 7;

    /// <summary>
    /// Fetched in Start; used for the player, carried items, decorations, notes and the wallpaper.
    /// </summary>
    [HideInInspector]
    public WorkshopController ctrl;
    /// <summary>
    /// Built bench slots in the order RefreshSlots gives them; index i pairs with
    /// computersOnBenches[i] and computersPoweredOn[i] in the save.
    /// </summary>
    [HideInInspector]
    public BenchSlot[] benchSlots;
    /// <summary>
    /// Board post-it slots that belong to no bench and are not auction slots; index i pairs with
    /// postItsOnBoard[i].
    /// </summary>
    [HideInInspector]
    public PostItSlot[] postItSlots;
    /// <summary>
    /// Every BuildFurniture in the scene, sorted by root name in Start; index i pairs with
    /// builtFurniture[i].
    /// </summary>
    [HideInInspector]
    public BuildFurniture[] furnitureSlots;

    /// <summary>
    /// Marked NonSerialized so Unity does not serialize it; CreateSaveGame fills and writes this
    /// same object, and LoadGame swaps in the one read from disk.
    /// </summary>
    [NonSerialized]
    public SaveGame localSaveGame = new SaveGame();

    /// <summary>
    /// Peripheral slots per workstation bench ID, rebuilt by RefreshSlots; SavePeripheralsData
    /// walks it to save and LoadPeripheralsData looks bench IDs up in it.
    /// </summary>
    [HideInInspector]
    private Dictionary<PerifBenchID, PeripheralSlot[]> m_perifPerBench = new Dictionary<PerifBenchID, PeripheralSlot[]>();

    [HideInInspector]
    public bool loadingFromStorage;
    [HideInInspector]
    public int loadStorageId;
    /// <summary>
    /// Number appended to generated save names; GetUniqueSaveName advances it past every name
    /// already on disk.
    /// </summary>
    [HideInInspector]
    public int lastId = 1;

    /// <summary>
    /// Shown by ShowSaveImage and hidden again by ToggleSavingText.
    /// </summary>
    public GameObject savingText;
    /// <summary>
    /// Set at the start of LoadGame, before any reading, so it is true even when that load then
    /// fails.
    /// </summary>
    private bool m_loadedFromSave = false;

    /// <summary>
    /// Autosave file names picked by GetAutoSaveFileName, or used directly; each is joined to
    /// s_saveDir before use.
    /// </summary>
    public static string s_freeBuildSaveName = "autoFreebuild.binary";
    public static string s_autoSaveName = "auto.binary";
    public static string s_hardAutoSaveName = "autohard.binary";
    public static string s_eSportsDLCSaveName = "autoDLC1.binary";
    public static string s_itSupportDLCSaveName = "autoDLC2.binary";
    public static string s_itSupportDLCMondaySaveName = "autoDLC2_Monday.binary";
    /// <summary>
    /// Relative path, so the saves folder sits under the process's working directory.
    /// </summary>
    public static string s_saveDir = "Saves";

    /// <summary>
    /// One listed save: the file on disk paired with its already deserialized header.
    /// </summary>
    public class SaveGameInfo
    {
        public FileInfo m_info;
        public SaveGameHeader m_header;
    }

    /// <summary>
    /// Lazy iterator: each header is only read as the caller advances, and nothing is yielded when
    /// the folder is missing.
    /// </summary>
    public static IEnumerable<SaveGameInfo> GetSaveGames()
    {
        DirectoryInfo dir = new DirectoryInfo(SaveLoadSystem.s_saveDir);
        if (dir.Exists)
        {
            FileInfo[] info = dir.GetFiles();
            // Skips achievement-progress files and anything not ending in ".binary", and lists the
            // most recently written saves first.
            foreach (FileInfo f in from x in info where !x.Name.Contains("AchievementProgress") && x.Name.EndsWith(".binary") orderby x.LastWriteTime descending select x)
            {
                // GetHeader returns a fresh header when the file can't be read, so unreadable
                // files fall to the version check below.
                SaveGameHeader header = SaveLoadSystem.GetHeader(f.FullName);
                if (header.m_version >= kMinimumSaveVersion)
                {
                    yield return new SaveGameInfo { m_info = f, m_header = header };
                }
            }
        }
    }

    /// <summary>
    /// Reads only the first object in the stream, the header, and leaves the rest of the file
    /// unread.
    /// </summary>
    public static SaveGameHeader GetHeader(string filename)
    {
        try
        {
            // FileShare.None makes the open fail with an IOException while another stream holds
            // the file.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                BinaryFormatter bf = new BinaryFormatter();
                try
                {
                    // Deserialization errors are logged and fall through to the default header
                    // below.
                    return (SaveGameHeader)bf.Deserialize(fs);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Debug.LogError("Cannot deserialize save file: " + fs.Name);
                }
            }
        }
        catch (IOException e)
        {
            if (e.Message != null) 
			{
				Debug.LogError("IOException source: " + e.Message);
			}
        }
        // A newly constructed header is the fallback for both the read and open failures.
        return new SaveGameHeader();
    }

    /// <summary>
    /// Makes sure the saves folder exists, then collects furniture and the other slots so indexes
    /// match a later load.
    /// </summary>
    void Start()
    {
        ctrl = WorkshopController.Get();
        if (!Directory.Exists(s_saveDir))
        {
            Directory.CreateDirectory(s_saveDir);
        }
        furnitureSlots = GameObject.FindObjectsOfType<BuildFurniture>();
        // Ordering by root name keeps furniture under one root together and the order of roots
        // fixed from run to run.
        Array.Sort(furnitureSlots, (x, y) => GetSceneRootName(x).CompareTo(GetSceneRootName(y)));
        RefreshSlots();
    }

    //  In the Esports_DLC1 scene, child object 00_Grid/03_Offices/01_OfficeHub contain AI and Human bench slots
    //  We need to split them up to store them seperately in the save data
    string DLC2GetUniqueSlotName(BenchSlot _slot)
    {
        // Slots under a WorkStation are keyed by the name three levels above the workstation; any
        // other slot falls back to its scene root.
        var workStation = _slot.GetComponentInParent<WorkStation>();

        return (workStation != null) ? workStation.transform.parent.parent.parent.name : SaveLoadSystem.GetSceneRootName(_slot);
    }

    /// <summary>
    /// Comparison for Array.Sort of bench slots in the IT support DLC, ordered by the names from
    /// DLC2GetUniqueSlotName.
    /// </summary>
    int DLC2SortBenchSlotsCompare(BenchSlot _a, BenchSlot _b)
    {
        return DLC2GetUniqueSlotName(_a).CompareTo(DLC2GetUniqueSlotName(_b));
    }

    /// <summary>
    /// Rebuilds the bench, post-it and peripheral lookups from the current scene; LoadGame calls it
    /// again after furniture is built so newly built benches are counted.
    /// </summary>
    public void RefreshSlots()
    {
        // Unbuilt benches are left out, so the index of each bench shifts when more benches are
        // built.
        benchSlots = GameObject.FindObjectsOfType<BenchSlot>().Where(x => x.IsBuilt).ToArray();
        if (GameController.IsITSupportDLC())
        {
            // The IT support DLC orders benches by workstation ancestor name rather than scene
            // root, which splits slots that share one root.
            Array.Sort(benchSlots, new Comparison<BenchSlot>(DLC2SortBenchSlotsCompare));
        }
        else
        {
            // A stable sort: slots under one root keep their scene order, so a PC keeps its bench from scene to scene.
            benchSlots = benchSlots.OrderBy(x => GetSceneRootName(x)).ToArray();
        }
        postItSlots = GameObject.FindObjectsOfType<PostItSlot>().Where(x => x.m_benchSlot == null && !x.m_isAuctionSlot).ToArray();
        Array.Sort(postItSlots, (x, y) => GetSceneRootName(x).CompareTo(GetSceneRootName(y)));

        // Cleared first because Dictionary.Add throws when a bench ID is already present.
        m_perifPerBench.Clear();
        WorkStation[] ws = GameObject.FindObjectsOfType<WorkStation>().ToArray();
        foreach (WorkStation w in ws)
        {
            // Two workstations sharing a bench ID would make Add throw here.
            m_perifPerBench.Add(w.m_benchID, w.m_peripheralSlots);
        }
    }

    public bool WasLoadedFromSave()
    {
        return this.m_loadedFromSave;
    }

    //walk up the tree to find the highest parent, return its name
    private static string GetSceneRootName<T>(T child) where T : Component
    {
        // Transform's implicit bool conversion turns false when parent is null, which ends the
        // walk at the top.
        var topparent = child.transform;
        while (topparent.parent)
        {
            topparent = topparent.parent;
        }
        return topparent.name;
    }

    /// <summary>
    /// Runs both autosaves; each checks the game mode itself before writing.
    /// </summary>
    public void SaveCurrentGame()
    {
        AutoSave();
        FreebuildAutoSave();
    }

    /// <summary>
    /// Writes the mode's autosave file with a forced scene name and, when asked, the scrubbed reset
    /// layout described in CreateSaveGame.
    /// </summary>
    public void SaveCurrentGameForDLC(string _forceSavedSceneName, bool _scrubSaveForReset = false)
    {
        var saveName = GetAutoSaveFileName(GameController.Get().m_gameMode, CareerStatus.GetState().m_isHardMode);
        CreateSaveGame(saveName, _forceSavedSceneName, _scrubSaveForReset);
    }

    public void AutoSave()
    {
        // Autosaves are written in career mode and whenever GameController reports an ElraTor DLC.
        bool fireAutoSave = GameController.Get().m_gameMode == GameMode.CAREER || GameController.IsElraTorDLC();
        if (fireAutoSave)
        {
            //  If this is the ITSupportDLC and it's Monday, save to the Monday save instead. This is for the Rare Case Puzzle. Save every Monday.
            bool performAppendAutoSave = true;
            // On an IT support Monday the game is written to the separate Monday file and the
            // regular autosave is skipped for that call.
            if (GameController.IsITSupportDLC() && ITSupportStoryScheduler.IsMonday(CareerStatus.Get().GetToday()))            //  Apparently we need to perform the checks here, because wherever CareerStatus.UpdateDay gets called, the day already reads and is a tuesday
            {
                performAppendAutoSave = false;
                CreateSaveGame(s_itSupportDLCMondaySaveName);
            }

            if (performAppendAutoSave)
            {
                var saveName = GetAutoSaveFileName(GameController.Get().m_gameMode, CareerStatus.GetState().m_isHardMode);
                CreateSaveGame(saveName);
            }
        }
    }

    public void FreebuildAutoSave()
    {
        // Free build keeps its own crash-recovery file, written only while nothing is carried.
        if (GameController.Get().m_gameMode == GameMode.FREEBUILD)
        {
            //auto save so we can recover from crash
            if (WorkshopController.Get().GetCarriedTransform() == null)
            {
                CreateSaveGame(s_freeBuildSaveName);
            }
        }
    }

    /// <summary>
    /// Manual save; an empty name gets a mode-specific root plus the next free number, and the full
    /// path of the written file is returned.
    /// </summary>
    public string CareerSave(string filename)
    {
        if(filename == string.Empty)
        {
            string saveNameRoot;
            switch (GameController.Get().m_gameMode)
            {
                case GameMode.FREEBUILD: saveNameRoot = "freebuild"; break;
                case GameMode.DLC_ESPORTS: saveNameRoot = "ESports_save"; break;
                case GameMode.DLC_ITSUPPORT: saveNameRoot = "ITSupport_save"; break;
                case GameMode.CAREER: saveNameRoot = "save"; break;
                // Unknown modes still save, under the career "save" root, after logging an error.
                default:
                    Debug.LogError("GameMode has no unique save name: " + GameController.Get().m_gameMode);
                    saveNameRoot = "save";
                    break;
            }
            filename = GetUniqueSaveName(saveNameRoot);
        }

        return CreateSaveGame(filename);
    }

    /// <summary>
    /// Tries root + lastId until no such file exists; e.g. lastId 1 with "save1.binary" present
    /// gives "save2.binary" and leaves lastId at 3.
    /// </summary>
    string GetUniqueSaveName(string root)
    {
        string name;
        do
        {
            name = root + lastId + ".binary";
            lastId++;
        } while (File.Exists(s_saveDir + "/" + name));

        return name;
    }

    /// <summary>
    /// Builds a header and fills localSaveGame from the scene, optionally scrubs it, then writes
    /// header, save and DLC progression to the file and returns its path.
    /// </summary>
    string CreateSaveGame(string filename, string _forceOverrideScene = "", bool _scrubSaveForReset = false)
    {
        // The menu screenshot is captured before any state is gathered.
        MenuScreenshotCamera menuCam = FindObjectOfType<MenuScreenshotCamera>();
        if (menuCam)
        {
            menuCam.Capture();
        }

        var header = new SaveGameHeader();
        // On failure ParseAppVersion leaves both numbers at -1, which IsAppVersionOlder later
        // treats as older than any real version.
        if (!SaveLoadSystem.ParseAppVersion(out header.m_appVersionMajor, out header.m_appVersionMinor))
        {
            Debug.LogError("Couldn't get the App Version for the save file");
        }

        // Use the _forceOverrideScene if it's been passed in

        bool override_scene = false;
        if (!(string.IsNullOrEmpty(_forceOverrideScene)))
        {
            override_scene = true;
        }

        header.m_version = kCurrentSaveVersion;
        header.m_gameMode = GameController.Get().m_gameMode;

        //  Top secret override for the DLC_ESPORTS Day31 Forced Reset
        //  We can't back up and load the existing file because it contains trace that we were playing a future save
        //  and when we load up the DLC in the morning, we're forced to load up that save file. Instead we'll trick it here.
        if (override_scene)
        {
            header.m_scene = _forceOverrideScene;
        }
        else
        {
            header.m_scene = SceneManager.GetActiveScene().name;
        }

        // GetFinalSaveName returns its input, so the progress summary is stored as the display
        // name.
        header.m_saveName = GetFinalSaveName(CareerStatus.Get().GenerateProgressSummary());
        header.m_cash = CareerStatus.Get().GetCash();
        header.m_kudos = CareerStatus.Get().GetKudos();

        SaveGame s = new SaveGame();

        List<string> workbenchPCs = new List<string>();
        // From here s is the live localSaveGame, so each Save call overwrites its bench, post-it
        // and furniture lists in place while computersInStorage carries through untouched.
        s = localSaveGame;
        // Fills workbenchPCs with the case part ID of each workbench computer for the header.
        SaveComputersData(s, workbenchPCs);
        SavePeripheralsData(s);
        SavePostItsData(s);
        SaveFurnitureData(s);

        //  Clear any items in my hands and don't save them
        bool clear_carried_items = false;
        // Carried items are dropped only for a forced-scene save in the Esports DLC.
        if (override_scene && GameController.IsEsportsDLC())
        {
            clear_carried_items = true;
        }

        SavePlayerData(s, clear_carried_items);
        SaveDecorationData(s);
        SaveNotesData(s);

        SaveVideoWallWallpaper(s);


        // The scrub edits localSaveGame itself, so storage computers and the other cleared items
        // are also removed from the in-memory game.
        if (_scrubSaveForReset)
        {
            workbenchPCs.Clear();

            // remove computers in storage
            s.computersInStorage.Clear();

            // remove computers on benches
            s.computersOnBenches.Clear();
            s.computersPoweredOn.Clear();

            // remove the carried computer
            s.carryingComputer = null;
            // Keeps one entry per bench, as the loader indexes by bench: workbenches get a
            // powered-on office prebuild, other benches an empty ComputerSave.
            for (int i = 0; i < benchSlots.Length; i++)
            {
                if (benchSlots[i].m_type == BenchSlot.Type.WORKBENCH)
                {
                    s.computersOnBenches.Add(CareerDesc.GetPreBuild("office").GenerateComputer());
                    s.computersPoweredOn.Add(true);
                }
                else
                {
                    s.computersOnBenches.Add(new ComputerSave());
                    s.computersPoweredOn.Add(false);
                }
            }

            // remove perifs
            s.perifsOnBenches.Clear();

            // remove post its
            s.postItsOnBoard.Clear();

            // remove all the build furniture
            s.builtFurniture.Clear();

            // deactivate any decorations
            s.m_activeDecoration = DecorationID.None;
        }

        // Career state is stored last so the header's hard mode flag matches what is written.
        s.careerState = CareerStatus.GetState();
        header.m_hardMode = s.careerState.m_isHardMode;

        // After a scrub this list was cleared, so the header names no workbench PCs.
        header.m_workbenchPCs = workbenchPCs.ToArray();

        string fn = s_saveDir + "/" + filename;

        // filename may carry its own subfolder, so the folder of the final path is created if
        // needed.
        if (!Directory.Exists(Path.GetDirectoryName(fn)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fn));
        }

        try
        {
            // FileMode.Create truncates an existing file; the write order here must match LoadGame
            // and RenameSaveGame.
            using (FileStream fs = new FileStream(fn, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, header);
                bf.Serialize(fs, s);

                if (header.m_gameMode == GameMode.DLC_ESPORTS)
                {
                    // The version number is refreshed before writing so LoadGame can tell whether
                    // the easy mode data needs fixing.
                    EsportsStoryDLC.Instance.Progression.UpdateVersionNumber();
                    bf.Serialize(fs, EsportsStoryDLC.Instance.Progression);
                }
                else if (header.m_gameMode == GameMode.DLC_ITSUPPORT)
                {
                    // Lets the IT support progression prepare its data before it is serialized.
                    ITSupportStoryDLC.Instance.Progression.DoPreSave();
                    bf.Serialize(fs, ITSupportStoryDLC.Instance.Progression);
                }

                fs.Flush();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        // The path is kept on LevelLoadPersistency and returned to the caller.
        LevelLoadPersistency.Instance.SaveName = s_saveDir + "/" + filename;

        return LevelLoadPersistency.Instance.SaveName;
    }

    //store computers on each bench
    private void SaveComputersData(SaveGame s, List<string> workbenchPCs)
    {
        s.computersOnBenches = new List<ComputerSave>();
        s.computersPoweredOn = new List<bool>();
        for (int i = 0; i < benchSlots.Length; i++)
        {
            s.computersOnBenches.Add(benchSlots[i].GetComputer());
            WorkStation w = benchSlots[i].GetComponentInParent<WorkStation>();
            // A PC counts as powered on only when its workstation has a VirtualComputer reporting
            // InOS; benches outside a workstation save false.
            VirtualComputer pc = !w ? null : w.GetComponentInChildren<VirtualComputer>();
            s.computersPoweredOn.Add(pc && pc.InOS());

            if (benchSlots[i].m_type == BenchSlot.Type.WORKBENCH)
            {
                // A workbench with no case adds an empty string, keeping one header entry per
                // workbench.
                workbenchPCs.Add(s.computersOnBenches[i].caseID == null ? string.Empty : s.computersOnBenches[i].caseID.GetPartId());
            }
        }
    }

    //store perifs
    private void SavePeripheralsData(SaveGame s)
    {
        //  Create Peripheral save data
        List<PerifSaveData> perifPerWorkstationData = new List<PerifSaveData>();
        PerifSaveData temporaryPerifData = new PerifSaveData();
        foreach (KeyValuePair<PerifBenchID, PeripheralSlot[]> bench in m_perifPerBench)
        {
            foreach (PeripheralSlot perifSlot in bench.Value)
            {
                // Unity's bool conversion skips destroyed or missing slots and empty slots.
                if (perifSlot && perifSlot.GetPeripheral()) //  if we have a slot, and we've a peripheral to save...
                {
                    temporaryPerifData.m_benchID = bench.Key;
                    temporaryPerifData.m_slotType = perifSlot.Type;
                    temporaryPerifData.m_perifPath = perifSlot.GetPeripheral().AssetPath;
                    temporaryPerifData.m_LEDConfig = perifSlot.GetPeripheral().m_LEDConfig;

                    perifPerWorkstationData.Add(temporaryPerifData);
                }
            }
        }
        // Created on first use, as an older or fresh save may hold no dictionary.
        if (s.perifsOnBenches == null)
        {
            s.perifsOnBenches = new Dictionary<int, PerifSaveData[]>();
        }

        int currentWorkshopId = WorkshopManager.Instance.GetCurrentWorkshop().id;

        // Replaces the entry for this workshop so each save overwrites its previous peripheral
        // list.
        if (s.perifsOnBenches.ContainsKey(currentWorkshopId))
        {
            s.perifsOnBenches[currentWorkshopId] = perifPerWorkstationData.ToArray();
        }
        else
        {
            s.perifsOnBenches.Add(currentWorkshopId, perifPerWorkstationData.ToArray());
        }
    }

    //store postits
    private void SavePostItsData(SaveGame s)
    {
        // One job ID per post-it slot; LoadPostItsData treats 0 as an empty slot.
        s.postItsOnBoard = new List<int>();
        for (int i = 0; i < postItSlots.Length; i++)
        {
            s.postItsOnBoard.Add(postItSlots[i].GetJobId());
        }
    }

    private void SaveFurnitureData(SaveGame s)
    {
        // One built flag per furniture slot, in the sorted order from Start.
        s.builtFurniture = new List<bool>();
        for (int i = 0; i < furnitureSlots.Length; i++)
        {
            s.builtFurniture.Add(furnitureSlots[i].IsBuilt());
        }
    }

    //store player postition and currently held object in hand
    private void SavePlayerData(SaveGame s, bool _clearCarriedItems)
    {
        if (_clearCarriedItems)
        {
            s.carryingComputer = null;
            s.carryingPostIt = 0;
        }
        else
        {
            s.carryingComputer = ctrl.GetCarriedComputer();
            PostIt p = ctrl.GetCarriedPostIt();
            // A missing post-it is stored as job ID 0, which LoadPlayerData skips.
            s.carryingPostIt = !p ? 0 : p.GetJob().GetId();
        }

        Vector3 pos = ctrl.PlayerController.transform.position;
        MouseLook camLook = ctrl.PlayerController.MouseLook;

        s.posX = pos.x;
        s.posY = pos.y;
        s.posZ = pos.z;
        s.rotX = camLook.rotationX;
        s.rotY = camLook.rotationY;
    }

    /// <summary>
    /// Stores the first active switch with a real ID, or None; with no switches at all the previous
    /// value on the save is kept.
    /// </summary>
    private void SaveDecorationData(SaveGame s)
    {
        DecorationSwitch[] decorations = ctrl.m_decorationSwitches;
        if (decorations.Length > 0)
        {
            for (int i = 0; i < decorations.Length; i++)
            {
                if (decorations[i] != null && decorations[i].IsDecorationActive() && decorations[i].m_id != DecorationID.None)
                {
                    s.m_activeDecoration = decorations[i].m_id;
                    return;
                }
            }

            s.m_activeDecoration = DecorationID.None;
        }
    }

    /// <summary>
    /// Flags are only ORed in here, so once set on localSaveGame they stay set for later saves.
    /// </summary>
    private void SaveNotesData(SaveGame s)
    {
        s.m_notes = ctrl.NotesAppCloud.Notes;
        if (ctrl.NotesAppCloud.WelcomeNoteCreated)
        {
            s.m_flags |= SaveGameFlags.WelcomeNoteCreated;
        }
        if (WorkshopUI.m_inventory.EverInteractedWithPanelSwitcher)
        {
            s.m_flags |= SaveGameFlags.EverInteractedWithInventoryPanelSwitcher;
        }
    }

    private void SaveVideoWallWallpaper(SaveGame s)
    {
        // The wallpaper index is read back and presented by LoadVideoWallWallpaper.
        s.m_videoWallWallpaper = ctrl.VideoWallWallpaperIndex;
    }

    /// <summary>
    /// Turns a live case into storage data: clears the delivery flag, snapshots it with
    /// SaveComputer, adds it to storage and destroys the scene object.
    /// </summary>
    public void AddComputerToStorage(Case caseToAdd, ComputerCareerStatus status)
    {
        status.inDelivery = false;
        ComputerSave save = SaveComputer(caseToAdd, status);
        localSaveGame.computersInStorage.Add(save);
        Destroy(caseToAdd.gameObject);
    }

    /// <summary>
    /// Returns the index of the new entry, which is the last one in the storage list.
    /// </summary>
    public int AddComputerToStorage(ComputerSave computer)
    {
        localSaveGame.computersInStorage.Add(computer);
        return localSaveGame.computersInStorage.Count - 1;
    }

    /// <summary>
    /// Looks in storage first and then on benches, returning the first computer whose status has
    /// the job's ID, or null.
    /// </summary>
    public ComputerSave GetComputerForJob(Job job)
    {
        foreach (var save in localSaveGame.computersInStorage)
        {
            if (save.m_status.jobID == job.GetId())
            {
                return save;
            }
        }

        foreach (var bench in benchSlots)
        {
            if (bench.m_status.jobID == job.GetId())
            {
                return bench.GetComputer();
            }
        }
        return null;
    }

    //searches the list of stores computers, looking for the one with the specified job
    //returns the index in the list, or -1 if not found
    //this can be optimised either by storing the relationship in the computer data or by a straight search
    public int GetComputerStorageIDForJob(Job job)
    {
        if (localSaveGame.computersInStorage.Count > 0)
        {
            for (int i = 0; i < localSaveGame.computersInStorage.Count; ++i)
            {
                if (localSaveGame.computersInStorage[i].m_status.jobID == job.GetId())
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the index into benchSlots of the first bench whose status has this job ID, or -1.
    /// </summary>
    public int GetBenchSlotIDForJob(Job job)
    {
        for (int i = 0; i < benchSlots.Length; i++)
        {
            if (benchSlots[i].m_status.jobID == job.GetId())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Removes the job's computer from storage and benches, then clears any board post-it for the
    /// job.
    /// </summary>
    public void RemoveJobComputer(Job job)
    {
        RemoveComputer(x => x.m_status.jobID == job.GetId());
        foreach (var postIt in postItSlots)
        {
            if (postIt.GetJobId() == job.GetId())
            {
                postIt.Clear();
            }
        }
    }

    /// <summary>
    /// Removes every matching storage entry, then destroys the computer on any bench whose current
    /// computer matches.
    /// </summary>
    public void RemoveComputer(Predicate<ComputerSave> pred)
    {
        localSaveGame.computersInStorage.RemoveAll(pred);

        foreach (var bench in benchSlots)
        {
            if (pred.Invoke(bench.GetComputer()))
            {
                bench.DestroyComputer();
            }
        }
    }

    /// <summary>
    /// Builds the case under the main camera, hands it to the controller as carried, then drops it
    /// from storage.
    /// </summary>
    public void PickupComputerFromStorage(ComputerSave computer)
    {
        ctrl.PickUpCase(LoadComputer(computer, ctrl.PlayerController.MainCamera.transform, true), computer.m_status);
        localSaveGame.computersInStorage.Remove(computer);
    }

    /// <summary>
    /// Reads header, save and DLC progression, fixes up old versions, then rebuilds the scene; the
    /// steps are ordered because later ones depend on earlier state.
    /// </summary>
    public void LoadGame(string name)
    {
        try
        {
            m_loadedFromSave = true;

            SaveGameHeader header;
            SaveGame s;

            using (FileStream fs = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                BinaryFormatter bf = new BinaryFormatter();

                header = (SaveGameHeader)bf.Deserialize(fs);

                // The mode is applied before the rest is read, as the mode-dependent load steps
                // below check GameController.
                GameController.Get().m_gameMode = header.m_gameMode;

                s = (SaveGame)bf.Deserialize(fs);

                // Progression is only read for the DLC modes, mirroring what CreateSaveGame writes
                // after the save.
                if (header.m_gameMode == GameMode.DLC_ESPORTS)
                {
                    var progress = (EsportsStoryDLC.EsportsProgression)bf.Deserialize(fs);
                    if (progress != null)
                    {
                        // Progression written before version 7, or with no easy mode data, gets
                        // that data rebuilt.
                        if (progress.VersionNumber < 7 || progress.EasyModeData == null)
                        {
                            progress.FixUpEasyModeData();
                        }
                        EsportsStoryDLC.Instance.SetProgression(progress);
                    }
                }
                else if (header.m_gameMode == GameMode.DLC_ITSUPPORT)
                {
                    var progress = (ITSupportStoryDLC.ITSupportProgression)bf.Deserialize(fs);
                    if (progress != null)
                    {
                        ITSupportStoryDLC.Instance.SetProgression(progress);
                    }
                }
            }

            //backup existing save from an older version
            if (header.m_version < kCurrentSaveVersion)
            {
                File.Copy(name, name + ".bak", true);
            }

            // Career state gets the file version so it can adjust older data.
            CareerStatus.SetState(s.careerState, header.m_version);

            // Position is restored only for a save at or after the swap version, from the same
            // scene as the workshop being loaded and from app 1.7 or later; a save from app 1.6
            // keeps the default spawn.
            if (header.m_version >= SaveLoadSystem.kTheSwapSaveVersion
                && header.m_scene == WorkshopManager.Instance.WorkshopToLoad
                && !IsAppVersionOlder(header, kWorkshopMovedVersionMajor, kWorkshopMovedVersionMinor))
            {
                ctrl.PlayerController.transform.SetPositionAndRotation(new Vector3(s.posX, s.posY, s.posZ),
                    ctrl.PlayerController.transform.rotation);
                // Marks the player as teleported after the direct position change.
                ctrl.PlayerController.SetTeleported();

                if (header.m_version >= 2)
                {
                    ctrl.PlayerController.MouseLook.rotationX = s.rotX;
                    ctrl.PlayerController.MouseLook.rotationY = s.rotY;
                }

                // move player to start position if esports
                if (header.m_gameMode == GameMode.DLC_ESPORTS)
                {
                    // The Esports DLC replaces the restored position with its workshop spawn
                    // point.
                    Transform desiredSpawnPoint = EsportsStoryDLC.Instance.GetSpawnPosition(EsportsSpawnPosition.SpawnPosType.WORKSHOP);
                    ctrl.TeleportPlayer(desiredSpawnPoint);
                }
                if (header.m_gameMode == GameMode.DLC_ITSUPPORT)
                {
                    // IT support may send the player to the front door once; the flag is cleared
                    // after the check whether or not a door was found.
                    if (ITSupportStoryDLC.Instance.Progression.GetMiscData().m_shouldTeleportToFrontDoorAfterLoad)
                    {
                        WorkshopDoor door = GameObject.FindObjectOfType<WorkshopDoor>();
                        if (door != null)
                        {
                            ctrl.TeleportPlayer(door.m_entryPoint);
                        }
                    }

                    ITSupportStoryDLC.Instance.Progression.GetMiscData().m_shouldTeleportToFrontDoorAfterLoad = false;
                }
            }

            // Furniture is built before RefreshSlots so benches that furniture creates are
            // included in the bench list.
            LoadFurnitureData(s);

            RefreshSlots();

            // Older files have no peripheral data, so this step is skipped for them.
            if (header.m_version >= SaveLoadSystem.kTheSwapSaveVersion)
            {
                LoadPeripheralsData(s);
            }
            // Computers, post-its and carried items need the refreshed slot arrays.
            LoadComputersData(s, header);
            LoadPostItsData(s);
            LoadPlayerData(s, header);
            LoadDecorationData(s);
            LoadNotesData(s);
            LoadVideoWallWallpaper(s);

            // Lets the calendar adjust data saved by older versions.
            CareerStatus.Get().GetCalendar().FixForVersion(header.m_version);

            LightSwitch lightSwitch = GameObject.FindObjectOfType<LightSwitch>();
            if (lightSwitch != null)
            {
                // The light switch is put into the on or off state held by the career status.
                lightSwitch.SetOn(CareerStatus.Get().IsLightOn());
            }
            else
            {
                Debug.LogWarning("SaveLoadSystem:LoadGame:Unable to find a LightSwitch. Probably missing in the scene?");
            }

            CareerStatus.ForceCalendarWidgetUpdate();
            // The loaded save becomes live only after every step succeeded; on an exception the
            // old localSaveGame is kept.
            localSaveGame = s;
        }
        catch (Exception e)
        {
            Debug.LogError(e);

            // On any failure an error box naming the file is shown and its callback loads the main
            // menu scene.
            MessageBox.Show(ScriptLocalization.Menu.LoadErrorTitle
                , string.Format(ScriptLocalization.Menu.LoadErrorBody, name)
                , () => SceneManager.LoadScene(Scenes.MainMenu.ToString())
                , false, null, null);
        }
    }

    /// <summary>
    /// Builds furniture whose saved flag is set; indexes past the current slots are skipped, and
    /// false entries leave the scene as it is.
    /// </summary>
    private void LoadFurnitureData(SaveGame s)
    {
        for (int i = 0; i < s.builtFurniture.Count; i++)
        {
            if (s.builtFurniture[i])
            {
                if (i >= furnitureSlots.Length || furnitureSlots[i] == null)
                {
                    continue;
                }
                furnitureSlots[i].DoBuild();
            }
        }
    }

    /// <summary>
    /// Fixes storage computers for the file version without building them, then rebuilds each bench
    /// computer in benchSlots order.
    /// </summary>
    private void LoadComputersData(SaveGame s, SaveGameHeader header)
    {
        foreach (var computerSave in s.computersInStorage)
        {
            computerSave.FixForAllVersions(header);
        }

        for (int i = 0; i < s.computersOnBenches.Count; i++)
        {
            // The Esports DLC tolerates more saved entries than slots, warning only when a skipped
            // entry holds a case.
            if (GameController.IsEsportsDLC())
            {
                if (i >= benchSlots.Length || benchSlots[i] == null)
                {
                    if (s.computersOnBenches[i] != null && s.computersOnBenches[i].caseID != null)
                    {
                        Debug.LogWarning("SaveLoadSystem:LoadComputersData:Unable to find a benchSlot for this index. Possibly a badly a set-up scene? Check naming on all Workbenches: " + i);
                    }
                    continue;
                }
            }

            if (benchSlots[i].transform.childCount > 0)
            {
                // Clears the slot's current object before the saved computer is placed.
                Destroy(benchSlots[i].transform.GetChild(0).gameObject);
            }
            // Career saves before version 5 left empty workbenches; these get a powered-on office
            // prebuild instead.
            if (header.m_version < 5 && header.m_gameMode == GameMode.CAREER && benchSlots[i].m_type == BenchSlot.Type.WORKBENCH && s.computersOnBenches[i].caseID == null)
            {
                s.computersOnBenches[i] = CareerDesc.GetPreBuild("office").GenerateComputer();
                s.computersPoweredOn[i] = true;
            }
            if (s.computersOnBenches[i] != null)
            {
                s.computersOnBenches[i].FixForAllVersions(header);

                LoadComputerToSlot(s.computersOnBenches[i], benchSlots[i]);

                // Delivery benches are never powered on, even when saved as on.
                if (s.computersPoweredOn != null && s.computersPoweredOn[i] && benchSlots[i].m_type != BenchSlot.Type.DELIVERY)
                {
                    benchSlots[i].AlreadyOn();
                }
            }
        }
    }

    /// <summary>
    /// Loads only the current workshop's entry; each saved peripheral goes into every slot of its
    /// bench whose type matches.
    /// </summary>
    private void LoadPeripheralsData(SaveGame s)
    {
        int currentWorkshopId = WorkshopManager.Instance.GetCurrentWorkshop().id;

        PerifBenchID currentWorkStationPerif;

        foreach (KeyValuePair<int, PerifSaveData[]> bench in s.perifsOnBenches)
        {
            if (bench.Key == currentWorkshopId)
            {
                foreach (PerifSaveData PerifSaveData in bench.Value)
                {
                    currentWorkStationPerif = PerifSaveData.m_benchID;
                    if (m_perifPerBench.Keys.Contains(currentWorkStationPerif))
                    {
                        foreach (PeripheralSlot PerifSlot in m_perifPerBench[currentWorkStationPerif])
                        {
                            if (PerifSlot && PerifSlot.Type == PerifSaveData.m_slotType)
                            {
                                PerifSlot.LoadPeripheral(PerifSaveData);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("SaveLoadSystem:LoadPeripheralsData:Unable to find this benchID, possibly a badly set-up scene? : " + currentWorkStationPerif);
                    }
                }
                // Only one entry can match the workshop ID, so the search stops after it.
                break; //Perif data already loaded
            }
        }
    }

    /// <summary>
    /// Clears each board slot and respawns its post-it from the saved job ID; extra saved entries
    /// are skipped with a warning.
    /// </summary>
    private void LoadPostItsData(SaveGame s)
    {
        for (int i = 0; i < s.postItsOnBoard.Count; i++)
        {
            if (i >= postItSlots.Length || postItSlots[i] == null)
            {
                Debug.LogWarning("SaveLoadSystem:LoadPostItsData:Unable to find a postItSlots for this index. Possibly a badly a set-up scene? : " + i);
                continue;
            }
            postItSlots[i].Clear();
            if (s.postItsOnBoard[i] != 0)
            {
                // The job is looked up on the career status by its saved ID.
                ctrl.SpawnJobPostItAtSlot(CareerStatus.Get().GetJob(s.postItsOnBoard[i]), postItSlots[i]);
            }
        }
    }

    /// <summary>
    /// Restores what the player held: the computer is built with no parent and handed to the
    /// controller, and a post-it is respawned from its job.
    /// </summary>
    private void LoadPlayerData(SaveGame s, SaveGameHeader header)
    {
        if (s.carryingComputer != null)
        {
            // fix pre-SwapVersion items created on day6 and 7
            s.carryingComputer.FixOldVersions(header.m_version);
            ctrl.PickUpCase(LoadComputer(s.carryingComputer, null, true), s.carryingComputer.m_status);
        }
        if (s.carryingPostIt != 0)
        {
            ctrl.SpawnJobPostItCarried(CareerStatus.Get().GetJob(s.carryingPostIt));
        }
    }

    /// <summary>
    /// Replaces the slot's current object with the built computer and registers the case and its
    /// status on the slot.
    /// </summary>
    public void LoadComputerToSlot(ComputerSave computerToLoad, BenchSlot slot, bool loadCables = true)
    {
        if (slot.transform.childCount != 0)
        {
            Destroy(slot.transform.GetChild(0).gameObject);
        }
        Case c = LoadComputer(computerToLoad, slot.transform, loadCables);
        slot.SetCaseInSlot(c, computerToLoad.m_status);
    }

    private void LoadDecorationData(SaveGame s)
    {
        // Sets the decoration from the save; a null save leaves the current decoration.
        if (s != null)
        {
            ctrl.SetDecoration(s.m_activeDecoration);
        }
    }

    private void LoadNotesData(SaveGame s)
    {
        // The flag bits stored by SaveNotesData become booleans again for the notes app and the
        // inventory panel.
        bool welcomeNoteCreated = (s.m_flags & SaveGameFlags.WelcomeNoteCreated) != 0;
        ctrl.NotesAppCloud.SetDataFromSaveGame(s.m_notes, welcomeNoteCreated);
        WorkshopUI.m_inventory.EverInteractedWithPanelSwitcher = (s.m_flags & SaveGameFlags.EverInteractedWithInventoryPanelSwitcher) != 0;
    }

    private void LoadVideoWallWallpaper(SaveGame s)
    {
        // The index is set on the controller even when no video wall is in the scene to show it.
        ctrl.VideoWallWallpaperIndex = s.m_videoWallWallpaper;

        EVGA_VideoWall_Interactable EVGA_VideoWall = GameObject.FindObjectOfType<EVGA_VideoWall_Interactable>();
        if (EVGA_VideoWall != null)
        {
            EVGA_VideoWall.PresentWallpaper(s.m_videoWallWallpaper);
        }
    }


    /// <summary>
    /// Builds a temporary case under this object and runs checks in order: collisions, mutual
    /// blockage, connections, GPU fit, fill slots, then water pipes; reasons accumulate in the
    /// string.
    /// </summary>
    public bool IsComputerBuildable(ComputerSave comp, out string reason, bool _showWarnings)
    {
        bool canBuild = false;
        reason = "is not a buildable PC, ";
        if (comp == null)
        {
            reason = "computer is null";
            return false;
        }
        // A computer with no case ID makes LoadComputer return null, which leaves the default
        // reason and false.
        Case c = LoadComputer(comp, transform, true, _showWarnings);
        if (c)
        {
            canBuild = !ComputerHasCollisions(c);
            if (!canBuild)
            {
                reason += "has components colliding ";
            }
            else
            {
                canBuild = !ComputerHasBlockedUninstallPaths(c);
                if (!canBuild)
                {
                    reason += "has components that cannot be uninstalled ";
                }
                else
                {
                    //  Perform a more thorough check of whether a computer has all components connected
                    comp = SaveComputer(c, comp.m_status);
                    IEnumerable<PartInstance> savedParts = comp.GetAllParts();
                    if (savedParts.Any(x => !x.IsConnected()))
                    {
                        canBuild = false;
						reason += "not all components are connected ";
					}
                }
            }
            if (canBuild)
            {
                ComponentPC motherboard = c.motherboardSlot.GetComponent();
                if (motherboard)
                {
                    var mbcomp = motherboard.GetComponent<Motherboard>();
                    // Every card on the motherboard's GPU slots must pass CanInstallGPU; each
                    // misfit adds to the reason.
                    foreach (var gpuslot in mbcomp.gpuSlots)
                    {
                        ComponentPC comppc = gpuslot.GetComponent();
                        if (comppc && !gpuslot.CanInstallGPU(comppc))
                        {
                            canBuild = false;
                            reason += $"GPU {comppc.name} doesn't fit in motherboard {motherboard.name}, {gpuslot.name} slot";
                        }
                    }
                }
                // Null entries in the case's GPU slot array are skipped.
                foreach (var slot in c.gpuSlots)
                {
                    if (slot)
                    {
                        ComponentPC gpu = slot.GetComponent();
                        if (gpu && !slot.CanInstallGPU(gpu))
                        {
                            canBuild = false;
                            reason += $"{gpu.name} doesn't fit in {c.name} case GPU slot {slot.name}";
                        }
                    }
                }
                // A filled slot fails when one of its fill slots is not blocking it.
                foreach (Slot s in c.GetComponentsInChildren<Slot>())
                {
                    if (s.GetComponent())
                    {
                        // FirstOrDefault returns null when every fill slot blocks, so only a
                        // non-blocking one fails the build.
                        CBlocker blocker = s.fillSlots.FirstOrDefault(x => x != null && !x.IsBlocking(s));
                        if (blocker)
                        {
                            canBuild = false;
                            reason += $"{blocker.name} is empty, but it must be filled for {s.name} to be used";
                        }
                    }
                }
            }
            if (canBuild)
            {
                // only need to check for water pipe overlaps, since these are the only movable components
                ComponentPC[] components = c.GetComponentsInChildren<ComponentPC>();
                var pipes = c.GetComponentsInChildren<WaterPipe>();
                foreach (var pipe in pipes)
                {
                    // Only the first blocker of the first colliding pipe is reported, then the
                    // loop stops.
                    var blocker = pipe.CurrentBlockers(c, components, pipes).FirstOrDefault();
                    if (blocker != null)
                    {
                        canBuild = false;
                        // The blocker is cast to MonoBehaviour to get its object name.
                        reason += $"Pipe {pipe.name} collides with {((MonoBehaviour) blocker).name}";
                        break;
                    }
                }
            }
            // DestroyImmediate removes the temporary case at once instead of at the end of the
            // frame.
            DestroyImmediate(c.gameObject);
        }
        if (canBuild)
        {
            reason = "is a buildable PC";
        }
        return canBuild;
    }

    /// <summary>
    /// Builds the computer under this object and returns the slots reported as colliding; an empty
    /// list when no case could be built.
    /// </summary>
    public List<Slot> PhysicsComputerHasCollidingParts(ComputerSave save)
    {
        List<Slot> colliders = new List<Slot>();
        var structure = LoadComputer(save, transform, true);
        if (structure)
        {
            colliders = ComputerHasCollidingParts(structure);
        }
        return colliders;
    }

    /// <summary>
    /// Builds the computer, runs one physics step to test for collisions, and destroys the
    /// temporary case immediately afterwards.
    /// </summary>
    public bool PhysicComputerHasCollisions(ComputerSave save, bool _shouldShowWarnings = true)
    {
        var structure = LoadComputer(save, transform, true, _shouldShowWarnings);
        if (structure)
        {
            bool colliders = ComputerHasCollisions(structure);
            DestroyImmediate(structure.gameObject);
            return colliders;
        }
        return false;
    }

    public List<Slot> ComputerHasCollidingParts(Case caseC)
    {
        List<Slot> partsInSlots = new List<Slot>();
        if (caseC)
        {
            // sort out any colliding parts
            Physics.autoSimulation = false;
            Physics.Simulate(Time.fixedDeltaTime);
            Physics.autoSimulation = true;
            partsInSlots = caseC.GetComponentsColliding();
        }
        return partsInSlots;
    }

    public bool ComputerHasCollisions(Case caseC)
    {
        if (caseC)
        {
            // sort out any colliding parts
            Physics.autoSimulation = false;
            Physics.Simulate(Time.fixedDeltaTime);
            Physics.autoSimulation = true;
            return caseC.HasComponentsColliding;
        }
        return false;
    }

    /// <summary>
    /// True as soon as any slot under the case reports a mutual blockage.
    /// </summary>
    private bool ComputerHasBlockedUninstallPaths(Case caseC)
    {
        if (caseC)
        {
            var slots = caseC.GetComponentsInChildren<Slot>();
            foreach (Slot slot in slots)
            {
                if (slot.HasMutualBlockage())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a case from saved data: motherboard, case parts, PCI covers, PSU and pins first, then
    /// combos, placement, pipes, cables and cooling loops.
    /// </summary>
    public Case LoadComputer(ComputerSave computerToLoad, Transform parent, bool loadCables = true, bool _shouldShowWarnings = true)
    {
        // Readies the save object's data before its IDs are read.
        computerToLoad.OnAfterDeserialize();
        if (computerToLoad.caseID == null)
        {
            return null;
        }
        // The case is made with no parent and moved under the requested parent later with a zeroed
        // local pose.
        Case caseToLoadIn = PartsDatabase.InstantiatePart(computerToLoad.caseID, null).GetComponent<Case>();
        caseToLoadIn.m_computer = computerToLoad;

        InstallMotherboard(computerToLoad, caseToLoadIn, _shouldShowWarnings);
        InstallCaseParts(computerToLoad, caseToLoadIn, _shouldShowWarnings);
        InstallPciCovers(computerToLoad, caseToLoadIn);
        InstallPSU(computerToLoad, caseToLoadIn);
        OpenPins(computerToLoad, caseToLoadIn);

        // CaseSwap can leave destroyed entries in this list, and removing them keeps the later
        // cable steps from hitting them.
        caseToLoadIn.cablePointsInThisCase.RemoveAll(x => x == null); // this fixes a nullref that appears after a CaseSwap (when the IO Shield is replaced)
        // Combos are linked only after every part is installed, since both ends must exist.
        ReconstructCombos(computerToLoad, caseToLoadIn);

        //  Finalise the completion of the compmuter loading
        caseToLoadIn.transform.SetParent(parent, false);
        caseToLoadIn.transform.localPosition = Vector3.zero;
        caseToLoadIn.transform.localRotation = Quaternion.identity;

        // create the water pipes
        if (computerToLoad.pipesInstalled != null)
        {
            foreach (var ps in computerToLoad.pipesInstalled)
            {
                WaterPipe.CreateFromSave(caseToLoadIn, ps);
            }
        }

        if (loadCables)
        {
            // The enumerator is drained in one go, so its end-of-frame yields don't wait and
            // cables are finished before returning.
            IEnumerator cableEnum = LoadCables(computerToLoad, caseToLoadIn, _shouldShowWarnings);
            while (cableEnum.MoveNext()) { };
        }

        // Cooling loops are restored last, after pipes and cables exist.
        caseToLoadIn.m_loops.Load(caseToLoadIn, computerToLoad);

        return caseToLoadIn;
    }

    /// <summary>
    /// Replaces the prefab motherboard and fills CPU, cooler, RAM, USB and M.2 slots; PCI cards go
    /// here only when the save keeps them on the motherboard.
    /// </summary>
    private void InstallMotherboard(ComputerSave computerToLoad, Case caseToLoadIn, bool _shouldShowWarnings)
    {
        if (computerToLoad.motherboardID != null)
        {
            // destroy any old motherboard - this is available because we changed the motherboard
            if (caseToLoadIn.motherboardSlot.transform.childCount > 0)
            {
                // DestroyImmediate clears the slot now so the new motherboard does not sit next to
                // the old one.
                GameObject.DestroyImmediate(caseToLoadIn.motherboardSlot.transform.GetChild(0).gameObject);
            }

            ComponentPC motherboard = caseToLoadIn.motherboardSlot.InstantiatePart(computerToLoad.motherboardID, false);
            Motherboard m = motherboard.GetComponent<Motherboard>();
            // if the card wasn't in the port the last time we saved...
            if (!computerToLoad.gpuSlotsInCase)
            {
                // Cards are placed by index into the motherboard's GPU slots; null entries leave a
                // slot empty.
                for (int i = computerToLoad.pciSlots.Length - 1; i >= 0; i--)
                {
                    if (computerToLoad.pciSlots[i] != null)
                    {
                        // ... we can put the card back in the expansion slot
                        m.gpuSlots[i].GetComponent<Slot>().InstantiatePart(computerToLoad.pciSlots[i], false);
                    }
                }
            }

            // if the pci covers are covering some other screws (e.g. behind optical drives) we have to restore the screws as well
            if (caseToLoadIn.pciScrewInheritor)
            {
                // The inheritor's current child is removed and its placeholder part put back.
                GameObject.Destroy(caseToLoadIn.pciScrewInheritor.transform.GetChild(0).gameObject);
                caseToLoadIn.pciScrewInheritor.InstantiatePart(caseToLoadIn.pciScrewInheritor.GetPlaceholderPart(), false);
            }

            if (computerToLoad.cpuID != null)
            {
                CPU cpu = m.cpuSlot.GetComponent<Slot>().InstantiatePart(computerToLoad.cpuID, false).GetComponent<CPU>();
                // The saved thermal paste state is applied to the new CPU.
                cpu.SetThermalPasteState(computerToLoad.thermalPasteApplied);
            }
            if (computerToLoad.cpuCoolerID != null)
            {
                // destroy any default cpu cooler (Workshop does not have cpu cooler set-up on motherboard prefabs)
                if (m.cpuCoolerSlot.transform.childCount > 0)
                {
                    // Any cooler already on the motherboard is removed first so the saved one
                    // replaces it.
                    GameObject.DestroyImmediate(m.cpuCoolerSlot.transform.GetChild(0).gameObject);
                }
                m.cpuCoolerSlot.GetComponent<Slot>().InstantiatePart(computerToLoad.cpuCoolerID, false);
            }
            InstallSlots(computerToLoad.ramSlots, m.ramSlots, _shouldShowWarnings);
            InstallSlots(computerToLoad.usbSlots, m.usbSlots, _shouldShowWarnings);
            InstallSlots(computerToLoad.m2Slots, m.m2Slots, _shouldShowWarnings);
        }
    }

    /// <summary>
    /// Applies the case's misc and optional fitted flags, then fills storage, fan, radiator and
    /// reservoir slots, and case PCI slots when cards were saved there.
    /// </summary>
    private void InstallCaseParts(ComputerSave computerToLoad, Case caseToLoadIn, bool _shouldShowWarnings)
    {
        InstallCaseParts(computerToLoad.miscCaseSlots, caseToLoadIn.miscSlots);
        InstallCaseParts(computerToLoad.optionalCaseSlots, caseToLoadIn.optionalSlots);
        InstallSlots(computerToLoad.storageSlots, caseToLoadIn.storageSlots, _shouldShowWarnings);
        InstallSlots(computerToLoad.caseFanSlots, caseToLoadIn.caseFanSlots, _shouldShowWarnings);
        InstallSlots(computerToLoad.radiatorSlots, caseToLoadIn.radiatorSlots, _shouldShowWarnings);
        InstallSlots(computerToLoad.reservoirSlots, caseToLoadIn.reservoirSlots, _shouldShowWarnings);
        if (computerToLoad.gpuSlotsInCase)
        {
            InstallSlots(computerToLoad.pciSlots, caseToLoadIn.gpuSlots, _shouldShowWarnings);
        }
    }

    /// <summary>
    /// Puts saved part i into slot i; misfits with a job are retried after the pass, other misfits
    /// go to the inventory, and prefab parts left in unused slots are removed.
    /// </summary>
    private void InstallSlots(PartInstance[] sourceParts, Slot[] destinationSlots, bool _shouldShowWarnings)
    {
        List<PartInstance> partsToPutInInventory = new List<PartInstance>();
        // An empty save array returns before the clearing pass, so prefab parts in these slots
        // stay.
        if (sourceParts.Length == 0)
        {
            return;
        }
        bool[] filledSlots = new bool[destinationSlots.Length];
        for (int i = 0; i < Mathf.Min(sourceParts.Length, destinationSlots.Length); i++)
        {
            PartInstance p = sourceParts[i];
            // Null and proxy entries are skipped, leaving their slot unmarked for the clearing
            // pass.
            if (p == null || p.IsProxy())
            {
                continue;
            }
            int slotIndex = -1;
            bool fitsSlot = destinationSlots[i].FitsSlot(p.GetPart());

            // In ElraTor DLC games a misfit is also logged as an error before it is routed away.
            if (GameController.IsElraTorDLC() && !fitsSlot)
            {
                Job.LogPCOrJobErrorFormat(_shouldShowWarnings, "SaveLoadSystem:InstallSlots:This part [{0}] does not fit the slot [{1}] index [{2}], strange things will happen. MUST FIX.", p.GetPartId(), destinationSlots[i].m_slotType, i);
            }

            if (i < destinationSlots.Length && destinationSlots[i] != null && fitsSlot != false)
            {
                slotIndex = i;
            }
            else if (p.GetJobId() != 0)
            {
                partsToPutInInventory.Add(p);
            }
            else
            {
                // A misfit with no job goes to the player's inventory instead of the PC.
                CareerStatus.Get().AddItemToInventory(p);
            }
            if (slotIndex != -1)
            {
                filledSlots[slotIndex] = true;
                // Every existing child is destroyed, so the slot holds only the saved part.
                while (destinationSlots[slotIndex] && destinationSlots[slotIndex].transform.childCount > 0)
                {
                    GameObject.DestroyImmediate(destinationSlots[slotIndex].transform.GetChild(0).gameObject);
                }
                destinationSlots[slotIndex].InstantiatePart(p, false);
            }
            else
            {
                Job.LogPCOrJobWarningFormat(_shouldShowWarnings, "Couldn't find a slot for {0}", p.GetPartId());
            }
        }
        for (int i = 0; i < destinationSlots.Length; i++)
        {
            // Clears slots the save did not fill, leaving proxy components in place; e.g. two
            // saved fans for four fan slots empties fan slots 2 and 3.
            if (!filledSlots[i] && destinationSlots[i] && destinationSlots[i].transform.childCount > 0 && !destinationSlots[i].GetComponent().m_isProxy)
            {
                // this should only ever destroy permissible objects but if it's a prefab construction error, this will destroy too much
                while (destinationSlots[i] && destinationSlots[i].transform.childCount > 0)
                {
                    GameObject.DestroyImmediate(destinationSlots[i].transform.GetChild(0).gameObject);
                }
            }
        }

        // try to fit all the items that didn't fit partsToPutInInventory
        for (int i = 0; i < partsToPutInInventory.Count; i++)
        {
            // Runs after the clearing pass, so slots emptied there can take these parts.
            TryFixPartWithMissingSlot(partsToPutInInventory[i], destinationSlots);
        }
    }

    /// <summary>
    /// Calling this method will mean that we couldn't find a slot for a given part. We'll then unlock the part's job.
    /// </summary>
    /// <param name="part">The unfitted part</param>
    /// <param name="destinationSlots">All slots</param>
    private void TryFixPartWithMissingSlot(PartInstance part, Slot[] destinationSlots)
    {
        for (int i = 0; i < destinationSlots.Length; i++)
        {
            if (!(destinationSlots[i].GetComponent()) && destinationSlots[i].FitsSlot(part.GetPart()))
            {
                destinationSlots[i].InstantiatePart(part, false);
                return;
            }
        }
        part.UnlockJob();
    }

    private void InstallCaseParts(bool[] saveSlots, Slot[] caseSlots)
    {
        // Only indexes present in both arrays are handled, so extra saved flags or extra slots are
        // ignored.
        for (int i = 0; i < Math.Min(saveSlots.Length, caseSlots.Length); i++)
        {
            if (saveSlots[i] == false)
            {
                // A false flag removes whatever the prefab put in that slot.
                caseSlots[i].UninstallAfterLoad();
            }
            else if (caseSlots[i].GetComponent() == null)
            {
                // A true flag on an empty slot gets the slot's placeholder part.
                caseSlots[i].InstantiatePart(caseSlots[i].GetPlaceholderPart(), false);
            }
        }
    }

    private void InstallPSU(ComputerSave computerToLoad, Case caseToLoadIn)
    {
        // Without a saved PSU the PSU slot is left untouched.
        if (computerToLoad.psuID != null)
        {
            caseToLoadIn.psuSlot.InstantiatePart(computerToLoad.psuID, false);
            // screws slots that are directly beneath the psu are covered while the psu is there
            if (caseToLoadIn.psuScrewSlot != caseToLoadIn.psuSlot && caseToLoadIn.psuScrewSlot.transform.childCount > 0)
            {
                var pscrew = caseToLoadIn.psuScrewSlot.transform.GetChild(0).GetComponent<ComponentPC>();
                caseToLoadIn.psuScrewSlot.HandlePSUScrews(pscrew);
            }
        }
    }

    /// <summary>
    /// Pins are stored as paths relative to the case root, written by RecordOpenPins, and each is
    /// resolved and popped open.
    /// </summary>
    private void OpenPins(ComputerSave computerToLoad, Case caseToLoadIn)
    {
        if (computerToLoad.m_openPins != null)
        {
            foreach (var pinPath in computerToLoad.m_openPins)
            {
                GameObject pinObj = pinPath.GetFor(caseToLoadIn.gameObject);
                // A path that no longer resolves, or an object without IPin, is skipped.
                if (pinObj)
                {
                    IPin pin = pinObj.GetComponent<IPin>();

                    if (pin != null)
                        pin.PopOpen();
                }
            }
        }
    }

    /// <summary>
    /// A false flag removes the prefab's cover; a true flag keeps whatever the prefab has.
    /// </summary>
    private void InstallPciCovers(ComputerSave computerToLoad, Case caseToLoadIn)
    {
        for (int i = 0; i < computerToLoad.casePciCovers.Length; i++)
        {
            if (computerToLoad.casePciCovers[i] == false && caseToLoadIn.pciCoverSlots[i].transform.childCount > 0)
            {
                GameObject.DestroyImmediate(caseToLoadIn.pciCoverSlots[i].transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Links each saved part to its next combo part both ways, when both are found in the built
    /// case.
    /// </summary>
    private void ReconstructCombos(ComputerSave computerToLoad, Case caseToLoadIn)
    {
        IEnumerable<PartInstance> savedParts = computerToLoad.GetAllParts();
        foreach (PartInstance part in savedParts)
        {
            if (part.NextPartInstanceInCombo != null)
            {
                ComponentPC currentComponentPC = caseToLoadIn.GetComponent(part);
                ComponentPC nextComponentPC = caseToLoadIn.GetComponent(part.NextPartInstanceInCombo);
                if (currentComponentPC != null && nextComponentPC != null)
                {

                    currentComponentPC.NextComponentInCombo = nextComponentPC;
                    nextComponentPC.PreviousComponentInCombo = currentComponentPC;
                }
            }
        }

    }

    /// <summary>
    /// Recreates saved cables between connector IDs, then wires a default cable when nothing is
    /// saved; it yields once per cable when run as a coroutine.
    /// </summary>
    public IEnumerator LoadCables(ComputerSave computerToLoad, Case caseToLoadIn, bool _shouldShowWarnings = true)
    {
        var cables = caseToLoadIn.cablesInThisCase as IEnumerable<Cable>;
        var connectors = caseToLoadIn.GetComponentsInChildren<PowerConnector>();

        // this is a workstation case
        var ws = caseToLoadIn.GetComponentInParent<WorkStation>();
        // Inside a workstation the cables and connectors of the whole workstation are used instead
        // of those of the case.
        if (ws)
        {
            cables = ws.GetComponentsInChildren<Cable>(); //lazy
            connectors = ws.GetComponentsInChildren<PowerConnector>();
        }
        for (int i = 0; i < computerToLoad.cablesInstalled.Length; i++)
        {
            // A cable with no saved type uses the database default cable.
            PartDesc cableType = computerToLoad.cablesInstalled[i].m_desc == null ? PartsDatabase.GetDefaultCables() : PartsDatabase.GetDesc(computerToLoad.cablesInstalled[i].m_desc);

            var currentCableInstance = caseToLoadIn.CreateCable(cables, connectors, cableType, computerToLoad.cablesInstalled[i].m_from, computerToLoad.cablesInstalled[i].m_to, _shouldShowWarnings);
            // A cable that could not be created is skipped; one that was created snaps to its
            // installed position.
            if (currentCableInstance)
                currentCableInstance.SnapToInstalled();

            // let parts initialise before threading again
            yield return new WaitForEndOfFrame();
        }
        // A generated PC (a prebuild or a customer's) has no cables saved yet: it comes wired with its default cable.
        if (computerToLoad.cablesInstalled.Length == 0 && !string.IsNullOrEmpty(computerToLoad.defaultCableId))
        {
            // Workstation connectors are passed only when the case sits in a workstation,
            // otherwise null.
            caseToLoadIn.ConnectCables(PartsDatabase.GetDesc(computerToLoad.defaultCableId), ws ? connectors : null, _shouldShowWarnings);
        }
        yield break;
    } // LoadCables

    /// <summary>
    /// Returns the state of the first connector with this ID, or false when none matches.
    /// </summary>
    private static bool IsConnected(PowerConnector[] list, string id)
    {
        foreach (var item in list)
            if (item.id == id)
                return item.IsConnected();

        return false;
    }

    /// <summary>
    /// Writes a live case into its own ComputerSave, creating one if missing, so fields not set
    /// below keep their old values.
    /// </summary>
    public ComputerSave SaveComputer(Case caseToSave, ComputerCareerStatus status)
    {
        ComputerSave computerToSave = caseToSave.m_computer;
        if (computerToSave == null)
        {
            computerToSave = caseToSave.m_computer = new ComputerSave();
        }

        computerToSave.m_status = status;

        // The case's own part instance, with the connection flags set by GetPartInstance.
        computerToSave.caseID = this.GetPartInstance<Case>(caseToSave);

        computerToSave.casePciCovers = new bool[caseToSave.pciCoverSlots.Length];
        for (int i = 0; i < computerToSave.casePciCovers.Length; i++)
        {
            // Each cover, misc and optional slot is stored as whether it is currently blocking.
            computerToSave.casePciCovers[i] = caseToSave.pciCoverSlots[i].IsBlocking();
        }

        computerToSave.miscCaseSlots = new bool[caseToSave.miscSlots.Length];
        for (int i = 0; i < computerToSave.miscCaseSlots.Length; i++)
        {
            computerToSave.miscCaseSlots[i] = caseToSave.miscSlots[i].IsBlocking();
        }

        computerToSave.optionalCaseSlots = new bool[caseToSave.optionalSlots.Length];
        for (int i = 0; i < computerToSave.optionalCaseSlots.Length; i++)
        {
            computerToSave.optionalCaseSlots[i] = caseToSave.optionalSlots[i].IsBlocking();
        }

        computerToSave.psuID = GetPartInstanceForSlot(caseToSave.psuSlot);
        computerToSave.storageSlots = GetPartInstancesForSlots(caseToSave.storageSlots);
        computerToSave.caseFanSlots = GetPartInstancesForSlots(caseToSave.caseFanSlots);
        computerToSave.radiatorSlots = GetPartInstancesForSlots(caseToSave.radiatorSlots);
        computerToSave.reservoirSlots = GetPartInstancesForSlots(caseToSave.reservoirSlots);
        // Decides where PCI cards are stored: case GPU slots when the case forbids motherboard
        // ones or holds any card, else the motherboard's.
        computerToSave.gpuSlotsInCase = caseToSave.m_disallowMotherboardGPUSlots || caseToSave.gpuSlots.Any(x => x.GetComponent());
        if (computerToSave.gpuSlotsInCase)
        {
            computerToSave.pciSlots = GetPartInstancesForSlots(caseToSave.gpuSlots);
        }

        Motherboard motherboard = caseToSave.GetMotherboard();
        if (motherboard != null)
        {
            computerToSave.motherboardID = GetPartInstance<Motherboard>(motherboard);
            computerToSave.ramSlots = GetPartInstancesForSlots(motherboard.ramSlots);
            if (!computerToSave.gpuSlotsInCase)
            {
                // The motherboard's GPU slots fill pciSlots only when the case slots were not
                // chosen above.
                computerToSave.pciSlots = GetPartInstancesForSlots(motherboard.gpuSlots);
            }
            computerToSave.usbSlots = GetPartInstancesForSlots(motherboard.usbSlots);
            computerToSave.m2Slots = GetPartInstancesForSlots(motherboard.m2Slots);

            computerToSave.cpuID = GetPartInstanceForSlot(motherboard.cpuSlot.GetComponent<Slot>());
            // Thermal paste counts only when a CPU is present in the slot.
            computerToSave.thermalPasteApplied = motherboard.cpuSlot.transform.childCount > 0 && motherboard.cpuSlot.transform.GetChild(0).GetComponent<CPU>().IsThermalPasteApplied();
            computerToSave.cpuCoolerID = GetPartInstanceForSlot(motherboard.cpuCoolerSlot.GetComponent<Slot>());
        }
        else
        {
            // With no motherboard its slot arrays are stored empty and the IDs as null.
            computerToSave.motherboardID = null;
            computerToSave.ramSlots = new PartInstance[0];
            if (!computerToSave.gpuSlotsInCase)
            {
                computerToSave.pciSlots = new PartInstance[0];
            }
            computerToSave.usbSlots = new PartInstance[0];
            computerToSave.m2Slots = new PartInstance[0];
            computerToSave.cpuID = null;
            computerToSave.cpuCoolerID = null;
        }

        computerToSave.m_openPins = this.RecordOpenPins(caseToSave);
        // One record per current cable, holding both connector IDs, the cable type and whether the
        // player chose it.
        computerToSave.cablesInstalled = new ComputerSave.CableSave[caseToSave.currentCables.Count];
        for (int i = 0; i < caseToSave.currentCables.Count; i++)
        {
            var cableInstance = caseToSave.currentCables[i];

            ComputerSave.CableSave cableSave = new ComputerSave.CableSave();
            cableSave.m_from = cableInstance.m_start.id;
            cableSave.m_to = cableInstance.m_end.id;
            cableSave.m_desc = cableInstance.m_desc.m_id;
            cableSave.m_playerChoice = cableInstance.m_playerChoice;
            computerToSave.cablesInstalled[i] = cableSave;

            // save the first manual cable as our default cable type
            if (cableSave.m_playerChoice && string.IsNullOrEmpty(computerToSave.defaultCableId))
            {
                computerToSave.defaultCableId = cableInstance.m_desc.m_id;
            }
        }
        var pipes = caseToSave.GetComponentsInChildren<WaterPipe>();
        // Pipes are saved relative to the case for WaterPipe.CreateFromSave to rebuild them.
        computerToSave.pipesInstalled = new WaterPipeSave[pipes.Length];
        for (int i = 0; i < pipes.Length; i++)
        {
            computerToSave.pipesInstalled[i] = pipes[i].Save(caseToSave);
        }

        // save state of any custom cooling loops
        caseToSave.m_loops.Save(caseToSave, computerToSave);

        return computerToSave;
    }

    /// <summary>
    /// Records every open pin as a path from the case root, as read back by OpenPins.
    /// </summary>
    public List<GameObjectRelativePath> RecordOpenPins(Case caseC)
    {
        List<GameObjectRelativePath> openPins = new List<GameObjectRelativePath>();

        var pins = caseC.GetComponentsInChildren<CPin>();

        foreach (var pin in pins)
        {
            if (pin.IsOpen())
            {
                openPins.Add(new GameObjectRelativePath(pin.gameObject, caseC.gameObject));
            }
        }

        return openPins;
    }

    /// <summary>
    /// Keeps slot order; a missing slot or an empty one leaves a null entry.
    /// </summary>
    private PartInstance[] GetPartInstancesForSlots(Slot[] slots)
    {
        PartInstance[] installed = new PartInstance[slots.Length];
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i])
            {
                installed[i] = GetPartInstanceForSlot(slots[i]);
            }
        }
        return installed;
    }

    private PartInstance GetPartInstanceForSlot(Slot slot)
    {
        // Null is returned for a missing slot or one with no component.
        if (slot == null || slot.GetComponent() == null)
        {
            return null;
        }
        return GetPartInstance(slot.GetComponent());
    }

    // The saved instance of a live part, marked with whether the player left it connected and on its water loop (a part
    // that takes no water counts as on it).
    private PartInstance GetPartInstance<T>(T _part) where T : Component
    {
        ComponentPC component = _part.GetComponent<ComponentPC>();
        // Parts without a ComputerPC fall back to a PartInstanceContainer, and those get no
        // connection flags.
        PartInstance instance = component != null ? component.GetPartInstance() : _part.GetComponent<PartInstanceContainer>()?.GetInstance();
        if (instance != null && component != null)
        {
            instance.m_connected = component.IsConnected();
            // Example: a fan whose type is not in the water cooling list counts as on the loop
            // even with no loop set.
            instance.m_onLoop = component.m_loop != null || !PartDesc.s_waterCoolingTypes.Contains(instance.GetPart().m_type);
        }
        return instance;
    }

    IEnumerator ToggleSavingText()
    {
        // Realtime wait, so the text still hides when the time scale is zero.
        yield return new WaitForSecondsRealtime(1f);
        savingText.SetActive(false);
    }

    public static string GetFinalSaveName(string _requestedName)
    {
        // Returns the requested name as given; used for every stored display name.
        return _requestedName;
    }

    /// <summary>
    /// Reads the whole file, changes the header's display name and writes header, save and any DLC
    /// progression back in the original order.
    /// </summary>
    public static void RenameSaveGame(string filename, string newName)
    {
        SaveGameHeader header;
        SaveGame save;
        // Default progressions are written back only when the mode matches, in which case the read
        // values replace them.
        EsportsStoryDLC.EsportsProgression dlcData = new EsportsStoryDLC.EsportsProgression();
        ITSupportStoryDLC.ITSupportProgression itSupportData = new ITSupportStoryDLC.ITSupportProgression();

        try
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                BinaryFormatter bf = new BinaryFormatter();

                header = (SaveGameHeader)bf.Deserialize(fs);
                save = (SaveGame)bf.Deserialize(fs);

                if (header.m_gameMode == GameMode.DLC_ESPORTS)
                {
                    dlcData = (EsportsStoryDLC.EsportsProgression)bf.Deserialize(fs);
                }
                else if (header.m_gameMode == GameMode.DLC_ITSUPPORT)
                {
                    itSupportData = (ITSupportStoryDLC.ITSupportProgression)bf.Deserialize(fs);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            // A read failure is logged and the file is left unchanged.
            return;
        }

        header.m_saveName = GetFinalSaveName(newName);
        // File.Create truncates the file before the rewrite.
        using (FileStream fs = File.Create(filename))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, header);
            bf.Serialize(fs, save);
            if (header.m_gameMode == GameMode.DLC_ESPORTS)
            {
                bf.Serialize(fs, dlcData);
            }
            else if (header.m_gameMode == GameMode.DLC_ITSUPPORT)
            {
                bf.Serialize(fs, itSupportData);
            }

            fs.Flush();
            fs.Close();
        }
    }

    /// <summary>
    /// Free build and each DLC have one autosave file; career picks the hard or normal file.
    /// </summary>
    public static string GetAutoSaveFileName(GameMode _gameMode, bool hard)
    {
        if (_gameMode == GameMode.FREEBUILD)
        {
            return s_freeBuildSaveName;
        }
        else if (_gameMode == GameMode.DLC_ESPORTS)
        {
            return s_eSportsDLCSaveName;
        }
        else if (_gameMode == GameMode.DLC_ITSUPPORT)
        {
            return s_itSupportDLCSaveName;
        }
        else
        {
            return hard ? s_hardAutoSaveName : s_autoSaveName;
        }
    }

    /// <summary>
    /// Shows the saving text and starts the coroutine that hides it after a second.
    /// </summary>
    public void ShowSaveImage()
    {
        savingText.SetActive(true);
        StartCoroutine(ToggleSavingText());
    }

    /// <summary>
    /// Reads major and minor from Application.version; e.g. "1.7.3" gives 1 and 7 and true, while
    /// "1" gives -1, -1 and false.
    /// </summary>
    public static bool ParseAppVersion(out int major, out int minor)
    {
        string[] versions = Application.version.Split('.');

        // Protection against malformed Version numbers. We must have at least a major and minor version number: e.g: "1.5"
        if (versions.Length >= 2)
        {
            try
            {
                major = Int32.Parse(versions[0]);
                minor = Int32.Parse(versions[1]);
                return true;
            }
            catch (FormatException)
            {
                Debug.LogError("Unable to parse App Version");
            }
        }
        else
        {
            Debug.LogError("App Version needs at least a Major and Minor version number, e.g.: '1.5'");
        }

        major = -1;
        minor = -1;
        return false;
    }

    /// <summary>
    /// True when the header's app version is below major.minor; e.g. 1.6 against 1.7 is true, 2.0
    /// against 1.7 is false, and -1.-1 is older than any real version.
    /// </summary>
    public static bool IsAppVersionOlder(SaveGameHeader header, int versionMajor, int versionMinor)
    {
        if ((header.m_appVersionMajor < versionMajor) || (header.m_appVersionMajor == versionMajor && header.m_appVersionMinor < versionMinor))
        {
            return true;
        }

        return false;
    }
}
