/*
 * Tracks achievement progress for the current game mode and keeps it in step with Steam. Awake
 * reads the mode's binary progress file and loads the achievement rows from an HTML table. It
 * starts from a fresh state if the file is missing, unreadable or belongs to another Steam user.
 * Once Steam user stats arrive, Update runs SyncWithSteam a single time. Each On event handler
 * picks the active rows for its trigger, computes a value (often through an AchievementDesc
 * Evaluate method) and passes it to SetProgress. SetProgress only raises progress and saves after
 * each increase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Achievements : MonoBehaviour
{
    public enum Trigger
    {
        PC,
        BSOD,
        SKIP_DAY,
        CASH,
        BRICK,
        BENCHMARK,
        INV,
        LEVEL,
        BUILD,
        JOB,
        HBPC,
        SHARES,
        MONITOR,
        YEAR,
        DELIVERY,
        PLAY_MUSIC,
        PLAY_INET,
        RATING,
        TURN_ON_PC,
        DLC_ESPORTS_TEAM_A,
        DLC_ESPORTS_ALL_FRANCHISE,
        DLC_ESPORTS_TRAITOR,
        DLC_ESPORTS_GIFT,
        DLC_ESPORTS_BRONZE_WATCH,
        DLC_ESPORTS_SILVER_WATCH,
        DLC_ESPORTS_GOLD_WATCH,
        DLC_ESPORTS_SIGNED_GIFT,
        DLC_ESPORTS_SENT_EMOJIS,
        DLC_ESPORTS_LOST_MATCH,
        DLC_ESPORTS_TOP_LEAGUE,
        DLC_ESPORTS_HAPPY_COMPETITOR,
        DLC_ESPORTS_UNOCK_SECOND_WORKSHOP,
        DLC_ESPORTS_UNLOCK_THIRD_WORKSHOP,
        DLC_ESPORTS_COMPLETE_CEO_SIDE_JOB,
        DLC_ESPORTS_COMPLETE_ARENA_SET_UP_TIME,
        DLC_ESPORTS_COMPLETE_ARENA_DISASTER_TIME,
        DLC_ESPORTS_COMPLETE_NO_CHEAT,
        DLC_ITSUPPORT_PRINTER_HIT,
        DLC_ITSUPPORT_FIRST_OFFSITE,
        DLC_ITSUPPORT_SECOND_WORKSHOP,
        DLC_ITSUPPORT_THIRD_WORKSHOP,
        DLC_ITSUPPORT_SELL_PC,
        DLC_ITSUPPORT_COMPLETE_JOBS,
        DLC_ITSUPPORT_COMPLETED_ALL_STORY_JOBS,
        DLC_ITSUPPORT_SLIDE_COUNT,
        DLC_ITSUPPORT_MOTHERSHIP_PURCHASES,
        DLC_ITSUPPORT_UNCLE_TIM_PURCHASES,
        DLC_ITSUPPORT_SPECIFIC_STORY,
        DLC_ITSUPPORT_COMPLETE_NO_CHEAT,

    }

    /// <summary>
    /// Serialized progress: the best value per achievement id, completion flags, the Steam user the
    /// data belongs to, and the highest job count reported.
    /// </summary>
    [Serializable]
    class AchievementState
    {
        public Dictionary<string, int> m_progress = new Dictionary<string, int>();
        public Dictionary<string, bool> m_completed = new Dictionary<string, bool>();
        public string m_userID;
        public int m_jobsCompleted;
    }

    // only lets the achievement state and the core collection types it holds be read back
    sealed class AchievementStateBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves each type named in the stream and throws SerializationException for anything
        /// outside the allowed set. Awake catches that and starts from a fresh state.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Unexpected type in achievement state: " + typeName);

            return type;
        }

        /// <summary>
        /// Arrays are judged by their element type, and AchievementState, string, int and bool pass
        /// directly. Any other type must be a System.Collections.Generic type from the core library
        /// whose generic arguments all pass. So Dictionary&lt;string, int&gt; is accepted, while a
        /// type from another assembly is not.
        /// </summary>
        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());

            if (type == typeof(AchievementState) || type == typeof(string) || type == typeof(int) || type == typeof(bool))
                return true;

            if (type.Assembly != typeof(object).Assembly || type.Namespace != "System.Collections.Generic")
                return false;

            return type.GetGenericArguments().All(IsAllowed);
        }
    }

    [SerializeField] public TextAsset m_achievementDesc;

    /// <summary>
    /// There is one progress file per mode, chosen by GetSaveNameForMode, so DLC progress is kept
    /// apart from base-game progress.
    /// </summary>
    const string s_file = "AchievementProgress.binary";
    const string s_dlcSportsFile = "DLCESportsAchievementProgress.binary";
    const string s_dlcITSupportFile = "DLCITSupportAchievementProgress.binary";

    // static data
    static AchievementDesc[] s_achievements;

    // mutable data
    static AchievementState s_state;

    static bool s_dirty;
    /// <summary>
    /// Static, so the Steam sync runs only once per process even if the component is created again.
    /// </summary>
    static bool s_syncWithSteam;

    void Awake()
    {
        // The file is chosen by the mode current at Awake; LocalSave chooses it again on each
        // write.
        string file = SaveLoadSystem.s_saveDir + "/" + GetSaveNameForMode();

        // refresh from file
        bool resetState = true;
        try
        {
            // A missing file leaves resetState true, which gives a fresh state.
            if (File.Exists(file))
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder limits which types the stream may construct.
                    formatter.Binder = new AchievementStateBinder();
                    s_state = (AchievementState)formatter.Deserialize(stream);

                    // make sure this save matches steam cloud 
                    resetState = s_state.m_userID != SteamManager.s_userID;
                }
            }
        }
        catch (Exception ex)
        {
            // Any load failure, including a rejected type, is logged and falls through to a fresh
            // state.
            Debug.LogErrorFormat("Failed to load Achievements State: {0}", ex.ToString());
        }

        if (resetState)
        {
            s_state = new AchievementState();
            s_state.m_userID = SteamManager.s_userID;
        }

        // get the static data from HTML
        s_achievements = HTMLTableReader.GetContentsArray<AchievementDesc>(m_achievementDesc);
    }
    /// <summary>
    /// The Esports DLC is checked first. With no GameController, the base-game file is used.
    /// </summary>
    static string GetSaveNameForMode()
    {
        if (GameController.Get() != null && GameController.IsEsportsDLC())
            return s_dlcSportsFile;

        if (GameController.Get() != null && GameController.IsITSupportDLC())
            return s_dlcITSupportFile;

        return s_file;
    }
    /// <summary>
    /// Clears local progress and Steam achievements, then writes the empty state to disk at once.
    /// </summary>
    public static void ResetAll()
    {
        s_state = new AchievementState();
        s_state.m_userID = SteamManager.s_userID;

        SteamManager.ResetAllAchievements();
        LocalSave();
    }
    void Update()
    {
        // Waits until Steam has delivered the user's stats, syncs, then never syncs again.
        if (s_syncWithSteam == false && SteamManager.GotUserStats())
        {
            SyncWithSteam();
            s_syncWithSteam = true;
        }
    }

    /// <summary>
    /// First fills in missing ids with 0 and false, then merges each row. Stat-backed rows keep the
    /// higher value: local 7 against Steam 5 pushes 7 to Steam, and local 3 against Steam 5 stores
    /// 5 locally. Other rows push a local completion that Steam lacks, and otherwise take Steam's
    /// flag. Nothing is written to disk here; the merged state is saved at the next progress
    /// increase.
    /// </summary>
    bool SyncWithSteam()
    {
        // sync the local copy with steam, maybe this file is out of date
        foreach (var ach in s_achievements)
        {
            if (!s_state.m_progress.ContainsKey(ach.m_id))
                s_state.m_progress[ach.m_id] = 0;

            if (!s_state.m_completed.ContainsKey(ach.m_id))
                s_state.m_completed[ach.m_id] = false;

            if (!string.IsNullOrEmpty(ach.m_steamStat))
            {
                int stateProgress = SteamManager.GetStat(ach.m_steamStat);

                if (s_state.m_progress[ach.m_id] > stateProgress)
                {
                    // update stat
                    SteamManager.SetStat(ach.m_steamStat, s_state.m_progress[ach.m_id]);
                }
                else
                {
                    // update ours
                    s_state.m_progress[ach.m_id] = stateProgress;
                }
            }
            else
            {
                bool stateAchieved = SteamManager.GetAchievement(ach.m_id);

                if (s_state.m_completed[ach.m_id] && !stateAchieved)
                {
                    // set
                    SteamManager.SetAchievement(ach.m_id);
                }
                else
                {
                    // get
                    s_state.m_completed[ach.m_id] = stateAchieved;
                }
            }
        }
        return true;
    }

    public static bool IsCompleted(string id)
    {
        // Unknown ids count as not completed.
        return s_state.m_completed.ContainsKey(id) ? s_state.m_completed[id] : false;
    }

    public static int GetProgress(string id)
    {
        return s_state.m_progress.ContainsKey(id) ? s_state.m_progress[id] : 0; 
    }

    public static bool IsHardModeUnlocked()
    {
        // LEVEL_5 progress holds the level index plus one, as stored by OnLevel.
        return (GetProgress("LEVEL_5") >= CareerConstants.s_unlockHardModeLevel);
    }

    public static IEnumerable<AchievementDesc> GetAchievements()
    {
        foreach (var achi in s_achievements)
        {
            yield return achi;
        }
    }

    /// <summary>
    /// Returns the rows for one trigger that CanActivate allows, or an empty sequence before the
    /// rows are loaded. The filter is lazy, so mode and completion are checked as each row is
    /// reached.
    /// </summary>
    public static IEnumerable<AchievementDesc> GetAchievements(Trigger trig)
    {
        if (s_achievements == null)
            return new AchievementDesc[0];

        return s_achievements.Where((x) => { return x.m_trigger == trig && CanActivate(x); });
    }

    /// <summary>
    /// Clears one id in memory only; neither Steam nor the progress file is touched.
    /// </summary>
    public static void Reset(string id)
    {
        s_state.m_progress[id] = 0;
        s_state.m_completed[id] = false;
    }

    public static void OnPC(Case caseC, ComputerSave comp)
    {
        string status;
        // The status check runs once per call and its result is shared by every row.
        bool computerStatusOk = comp.CheckStatus(out status);

        bool officePC = IsOfficePC(caseC);

        foreach (AchievementDesc achi in GetAchievements(Trigger.PC))
        {
            // Skips only this achievement when a PC fails its status check; later ones that
            // allow incomplete PCs are still evaluated.
            if (!achi.m_incompletePC && !computerStatusOk)
                continue;

            // Office-only rows require the case to sit in a shop computer bench slot.
            if (achi.m_officePCOnly && !officePC)
                continue;

            SetProgress(achi, achi.EvaluatePC(comp));
        }
    }
    public static void OnTurnOnPC(Case caseC, ComputerSave comp)
    {
        string status;
        bool computerStatusOk = comp.CheckStatus(out status);

        bool officePC = IsOfficePC(caseC);

        foreach (AchievementDesc achi in GetAchievements(Trigger.TURN_ON_PC))
        {
            if (!achi.m_incompletePC && !computerStatusOk)
                continue;

            if (achi.m_officePCOnly && !officePC)
                continue;

            SetProgress(achi, achi.EvaluateTurnOnPC(comp));
        }
    }

    /// <summary>
    /// Passes the count straight through as progress.
    /// </summary>
    public static void OnBSOD(int count)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.BSOD))
        {
            SetProgress(achi, count);
        }
    }
    public static void OnSkipDay(int count)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.SKIP_DAY))
        {
            SetProgress(achi, count);
        }
    }
    public static void OnCash(int minCash, int cash)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.CASH))
        {
            SetProgress(achi, achi.EvaluateCash(minCash, cash));
        }
    }

    public static void OnInventory(List<PartInstance> inv)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.INV))
        {
            SetProgress(achi, achi.EvaluateInventory(inv));
        }
    }
    public static void OnLevel(int level)
    {
        // zero based index
        foreach (AchievementDesc achi in GetAchievements(Trigger.LEVEL))
        {
            // Level index 4 is stored as 5, so a row targeting 5 completes at index 4.
            SetProgress(achi, level + 1);
        }
    }
    public static void OnBuild(string item)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.BUILD))
        {
            // Scores 1 when the built item equals this row's m_param.
            SetProgress(achi, achi.m_param == item ? 1 : 0);
        }
    }
    public static void OnJobComplete(int totalCompleted)
    {
        // Keeps the highest count ever reported, so a smaller total cannot lower job progress: 12
        // followed by 9 leaves 12.
        s_state.m_jobsCompleted = Mathf.Max(s_state.m_jobsCompleted, totalCompleted);

        foreach (AchievementDesc achi in GetAchievements(Trigger.JOB))
        {
            SetProgress(achi, s_state.m_jobsCompleted);
        }
    }

    public static void OnStarRating(float rating)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.RATING))
        {
            // Scores 1 once rating reaches m_intParam, for example 4.5 against 4.
            SetProgress(achi, rating >= achi.m_intParam ? 1 : 0);
        }
    }
    public static void OnHBPC(float duration)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.HBPC))
        {
            SetProgress(achi, achi.EvaluateHBPC(duration));
        }
    }
    public static void OnShares(int share)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.SHARES))
        {
            SetProgress(achi, share);
        }
    }
    public static void OnUnconnectedMonitor()
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.MONITOR))
        {
            SetProgress(achi, 1);
        }
    }
    public static void OnYear(int year)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.YEAR))
        {
            SetProgress(achi, year);
        }
    }
    public static void OnDelivery(int items)
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.DELIVERY))
        {
            SetProgress(achi, items);
        }
    }
    public static void OnPlayMusic(bool userMusic)
    {
        // userMusic false selects PLAY_INET, and true selects PLAY_MUSIC.
        Trigger trig = userMusic == false ? Trigger.PLAY_INET : Trigger.PLAY_MUSIC;

        foreach (AchievementDesc achi in GetAchievements(trig))
        {
            SetProgress(achi, 1);
        }
    }
    public static void OnBrickedCPU()
    {
        foreach (AchievementDesc achi in GetAchievements(Trigger.BRICK))
        {
            SetProgress(achi, 1);
        }
    }

    /// <summary>
    /// Public entry point that reports progress under the same rules as SetProgress.
    /// </summary>
    public static void DLCSetProgress(AchievementDesc ach, int val)
    {
        SetProgress(ach, val);
    }

    /// <summary>
    /// Progress only ever rises. With current progress 4 and m_target 10, a value of 12 is stored,
    /// pushed to the Steam stat if there is one, marks completion and saves; a later 3 does
    /// nothing. A first-seen id starts at 0, so a value of 0 is never stored.
    /// </summary>
    static void SetProgress(AchievementDesc ach, int val)
    {
        if (!s_state.m_progress.ContainsKey(ach.m_id))
            s_state.m_progress[ach.m_id] = 0;

        if (val > s_state.m_progress[ach.m_id])
        {
            s_state.m_progress[ach.m_id] = val;

            if (!string.IsNullOrEmpty(ach.m_steamStat))
            {
                SteamManager.SetStat(ach.m_steamStat, val);
            }
            
            if (val >= ach.m_target)
            {
                // notify milestone
                s_state.m_completed[ach.m_id] = true;
                SteamManager.SetAchievement(ach.m_id);
            }

            // Saves only when progress actually increased.
            LocalSave();
        }
    }

    /// <summary>
    /// Rejects rows disabled for the current mode and rows already completed. GameController.Get()
    /// must return an instance here.
    /// </summary>
    static bool CanActivate(AchievementDesc ach)
    {
        if (!ach.m_inFreebuild && GameController.Get().m_gameMode == GameMode.FREEBUILD)
            return false;

        if (!ach.m_inCareer && GameController.Get().m_gameMode == GameMode.CAREER)
            return false;

        if (!ach.m_inEsportsDLC && GameController.IsEsportsDLC())
            return false;

        if(!ach.m_inITSupportDLC && GameController.IsITSupportDLC())
            return false;

        return !IsCompleted(ach.m_id);
    }

    static bool IsOfficePC(Case pc)
    {
        // Unity's bool conversion makes a missing slot count as not an office PC.
        BenchSlot bs = pc.GetComponentInParent<BenchSlot>();
        return bs && bs.m_type == BenchSlot.Type.SHOP_COMPUTER;
    }

    /// <summary>
    /// Overwrites the mode's progress file with the whole state, creating the folder first if
    /// needed. Only IOException is caught and logged.
    /// </summary>
    static void LocalSave()
    {
        try
        {
            //  write changes
            string file = SaveLoadSystem.s_saveDir + "/" + GetSaveNameForMode();
            if (!Directory.Exists(Path.GetDirectoryName(file)))
                Directory.CreateDirectory(Path.GetDirectoryName(file));

            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, s_state);
            }
        }
        catch (IOException Eio)
        {
            if (Eio.Message != null)
                Debug.LogError("IOException: " + Eio.Message);
        }
    }
}
