/*
 * Holds the esports story's save data as one serializable object. The current event and team are
 * stored as IDs and resolved through the story singleton's registries each time they are read. The
 * nested types carry the easy-mode toggles, the gift dictionary and per-station peripheral data.
 * Before saving, UpdateVersionNumber flattens the gift dictionary. After deserialization,
 * OnDeserialization rebuilds the dictionary and replaces null lists with empty ones.
 * FixUpEasyModeData separately restores missing easy-mode settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using UnityEngine;

namespace ElraTor
{
    public partial class EsportsStoryDLC
    {
        [Serializable]
        public class EsportsProgression : IDeserializationCallback
        {
            /// <summary>
            /// Written into m_versionNumber on creation, by UpdateVersionNumber and by
            /// FixUpEasyModeData. Until one of those runs, VersionNumber reports whatever number a
            /// loaded save carried.
            /// </summary>
            public const int c_currVersion = 7;

            [SerializeField] private int m_versionNumber = c_currVersion;
            [SerializeField] private EasyModeSettings m_easyModeSettings = new EasyModeSettings();
            /// <summary>
            /// -1 means no phase timer is running. EsportsStoryDLC.Update counts it down only while
            /// it is positive and stops it at 0. EndArenaDayRoutine sets it back to -1.
            /// </summary>
            [SerializeField] private float m_phaseTimer = -1f;
            [SerializeField] private int m_leagueLikes;
            [SerializeField] private bool m_weekBudgetWasEasy;
            [SerializeField] private List<EsportsEventResults> m_eventResults = new List<EsportsEventResults>();
            /// <summary>
            /// Kept as a string so the save holds only IDs. CurrentEvent resolves it on every read,
            /// and a null or empty ID gives null without a registry lookup.
            /// </summary>
            [SerializeField] private string m_currentEventID;
            /// <summary>
            /// StartWithTeam sets this to the first day after today whose number modulo 7 is 4.
            /// Rounds are counted in whole weeks from it.
            /// </summary>
            [SerializeField] private int m_eventStartDay;
            [SerializeField] private string m_currentTeamID;
            [SerializeField] private int m_ourArenaScore;
            [SerializeField] private int m_rivalArenaScore;
            /// <summary>
            /// Every team joined, in order. JoinTeam appends without checking, so rejoining a team
            /// repeats its ID.
            /// </summary>
            [SerializeField] private List<string> m_prevTeamsJoined = new List<string>();
            /// <summary>
            /// Keyed by the names GiftDisplayCase looks up: gift object names, and watch names that
            /// are team IDs.
            /// </summary>
            [SerializeField] private GiftDictionary m_giftData = new GiftDictionary();
            [SerializeField] private int m_numEmojisSent;
            [SerializeField] private bool m_hasShownFirstPhoneConversation;
            [SerializeField] private List<OnboardingManager.OnboardingMessages> m_onboardingSeen = new List<OnboardingManager.OnboardingMessages>();
            /// <summary>
            /// One entry per stage workstation index, as assigned in EsportsStoryDLC.Awake.
            /// GetExtendedWorkStationData grows the list on demand.
            /// </summary>
            [SerializeField] private List<ExtendedWorkStationData> m_workStationData = new List<ExtendedWorkStationData>();

            [Serializable]
            public class EasyModeSettings
            {
                /// <summary>
                /// These two are read directly by PlayNewPhoneMessageSound. They are not among the
                /// cheats that CheckForNoCheatsUsed looks at, and neither is BudgetLocked.
                /// </summary>
                [SerializeField] public bool m_phoneMuted;
                [SerializeField] public bool m_phoneVibrateDisabled;
                [SerializeField] private bool m_freezeTimers;
                [SerializeField] private bool m_freePostage;
                [SerializeField] private bool m_extraBudget;
                [SerializeField] private bool m_showHiddenObjectives;
                [SerializeField] private bool m_budgetLocked;
                [SerializeField] private bool m_hasShownIntroPopUp;
                [SerializeField] private bool m_everShownNewGameFinalPopUp;
                /// <summary>
                /// Only CheckForNoCheatsUsed sets this, and nothing here clears it. Once any cheat
                /// has been seen, the no-cheat achievement stays lost for this save.
                /// </summary>
                [SerializeField] private bool m_noCheatAchievementDisabled;

                public bool FreezeTimers { get { return m_freezeTimers; } set { m_freezeTimers = value; } }
                public bool FreePostage { get { return m_freePostage; } set { m_freePostage = value; } }
                public bool ExtraBudget { get { return m_extraBudget; } set { m_extraBudget = value; } }
                public bool ShowHiddenObjectives { get { return m_showHiddenObjectives; } set { m_showHiddenObjectives = value; } }
                public bool BudgetLocked { get { return m_budgetLocked; } set { m_budgetLocked = value; } }
                public bool HasShownIntroPopUp { get { return m_hasShownIntroPopUp; } set { m_hasShownIntroPopUp = value; } }
                public bool EverShownNewGameFinalPopUp { get { return m_everShownNewGameFinalPopUp; } set { m_everShownNewGameFinalPopUp = value; } }
                public bool IsNoCheatsAchievementDisabled { get { return m_noCheatAchievementDisabled; } }

                /// <summary>
                /// Sees the four cheat settings only as they are at the moment of the call. Turning
                /// a cheat off afterwards does not undo the flag.
                /// </summary>
                public void CheckForNoCheatsUsed()
                {
                    if (FreezeTimers || FreePostage || ExtraBudget || ShowHiddenObjectives)
                    {
                        m_noCheatAchievementDisabled = true;
                    }
                }
            }

            [Serializable]
            public class ObjectiveScoreInfo
            {
                public int m_numObjectivesAvailable;
                public int m_numObjectivesCompleted;

                /// <summary>
                /// Mathf.Abs turns a negative count positive: -3 displays as "x3".
                /// </summary>
                public string GetTextDisplay()
                {
                    return "x" + Mathf.Abs(m_numObjectivesCompleted);
                }
            }

            /// <summary>
            /// A serializable dictionary that must be flattened with UpdateSerializationData before
            /// saving and rebuilt with UpdateAfterDeserialization after loading.
            /// </summary>
            [Serializable]
            public class GiftDictionary : ElraTorSerializableDictionary<string, EsportsGift.GiftLevel> { }

            [Serializable]
            public class ExtendedWorkStationData
            {
                public string m_keyboardPeripheralID;
                public string m_mousePeripheralID;
                public string m_mousePadPerhiperalID;
                public string m_monitorPeripheralID;
                public float m_cleanableObjectFraction;
            }

            public int VersionNumber { get { return m_versionNumber; } }
            public EasyModeSettings EasyModeData { get { return m_easyModeSettings; } }
            public float PhaseTimer { get { return m_phaseTimer; } set { m_phaseTimer = value; } }
            public int LeagueLikes { get { return m_leagueLikes; } set { m_leagueLikes = value; } }
            public bool WeekBudgetWasEasy { get { return m_weekBudgetWasEasy; } set { m_weekBudgetWasEasy = value; } }
            public List<EsportsEventResults> EventResults { get { return m_eventResults; } }
            public int OurArenaScore { get { return m_ourArenaScore; } }
            public int RivalArenaScore { get { return m_rivalArenaScore; } }
            /// <summary>
            /// AsReadOnly wraps the live list. Later joins show through the view, but callers
            /// cannot add to it.
            /// </summary>
            public ReadOnlyCollection<string> PrevTeamsJoined { get { return m_prevTeamsJoined.AsReadOnly(); } }
            public int NumEmojisSent { get { return m_numEmojisSent; } set { m_numEmojisSent = value; } }
            public bool HasShownFirstPhoneConversation { get { return m_hasShownFirstPhoneConversation; } set { m_hasShownFirstPhoneConversation = value; } }

            public EsportsEventDesc CurrentEvent
            {
                get { return string.IsNullOrEmpty(m_currentEventID) ? null : Instance.Events.GetEvent(m_currentEventID); }
                // A null event stores a null ID, so the getter then returns null.
                set { m_currentEventID = value == null ? null : value.ID; }
            }

            public int EventStartDay { get { return m_eventStartDay; } set { m_eventStartDay = value; } }

            public EsportsTeamDesc CurrentTeam
            {
                // Looked up again on every read. JoinTeam is the only code here that changes the
                // ID.
                get { return string.IsNullOrEmpty(m_currentTeamID) ? null : Instance.Teams.GetTeam(m_currentTeamID); }
            }

            // Rounds are played round-robin: in round n the rival is the n-th other team of the
            // league (by ID), wrapping round.
            public EsportsTeamDesc GetCurrentRival()
            {
                EsportsTeamDesc ourTeam = CurrentTeam;
                // A rival needs both a current team and results for the current event; without
                // either there is none.
                EsportsEventResults results = CurrentEvent == null ? null : Instance.Events.GetResults(CurrentEvent);
                if (ourTeam == null || results == null)
                {
                    return null;
                }
                List<EsportsTeamDesc> others = new List<EsportsTeamDesc>();
                foreach (EsportsEventResults.EsportsEventRoundLeagueTableEntry entry in results.GetLeagueTable())
                {
                    // Our team is left out by reference comparison of the table entries.
                    if (entry.Team != ourTeam)
                    {
                        others.Add(entry.Team);
                    }
                }
                // Sorting by ordinal ID makes the order independent of league standings, so a
                // round's rival does not shift as the table changes. Example: other teams A, B and
                // C in round 4 give index 4 % 3 = 1, so the rival is B.
                others.Sort((a, b) => string.CompareOrdinal(a.ID, b.ID));
                return others.Count == 0 ? null : others[Instance.GetCurrentRound() % others.Count];
            }

            public void JoinTeam(EsportsTeamDesc _team)
            {
                // Only the team changes here. StartWithTeam in EsportsStoryDLC sets the event and
                // start day straight after.
                m_currentTeamID = _team.ID;
                m_prevTeamsJoined.Add(_team.ID);
            }

            public void SetArenaScore(int _our, int _rival)
            {
                m_ourArenaScore = _our;
                m_rivalArenaScore = _rival;
            }

            public GiftDictionary GetGiftData()
            {
                return m_giftData;
            }

            public bool HasOnboardingMessageBeenSeen(OnboardingManager.OnboardingMessages _message)
            {
                return m_onboardingSeen.Contains(_message);
            }

            public void SetOnboardingMessage(OnboardingManager.OnboardingMessages _message)
            {
                if (!m_onboardingSeen.Contains(_message))
                {
                    m_onboardingSeen.Add(_message);
                }
            }

            public ExtendedWorkStationData GetExtendedWorkStationData(int _index)
            {
                // Pads the list with blank entries so any non-negative index is valid. Asking for
                // index 3 of a one-entry list adds entries 1 to 3 and returns the last one.
                while (m_workStationData.Count <= _index)
                {
                    m_workStationData.Add(new ExtendedWorkStationData());
                }
                return m_workStationData[_index];
            }

            // Called just before saving: stamps the format version and flattens the gift dictionary.
            public void UpdateVersionNumber()
            {
                m_versionNumber = c_currVersion;
                // Gift entries must be flattened here, or the saved data would not hold the
                // current dictionary.
                m_giftData.UpdateSerializationData();
            }

            /// <summary>
            /// Replaces a null settings object with defaults, then stamps the current version.
            /// </summary>
            public void FixUpEasyModeData()
            {
                if (m_easyModeSettings == null)
                {
                    m_easyModeSettings = new EasyModeSettings();
                }
                m_versionNumber = c_currVersion;
            }

            public void DebugLogXP()
            {
                Debug.LogFormat("EsportsProgression: team {0}, event {1}, likes {2}, kudos {3}, cash {4}, teams joined {5}",
                    m_currentTeamID, m_currentEventID, m_leagueLikes, CareerStatus.Get().GetKudos(), CareerStatus.Get().GetCash(), string.Join(",", m_prevTeamsJoined));
            }

            /// <summary>
            /// Runs after the whole object graph has been deserialized by a formatter that honours
            /// IDeserializationCallback. It replaces every null list with an empty one so the rest
            /// of the class needs no null checks. Easy-mode settings are not handled here;
            /// FixUpEasyModeData does that.
            /// </summary>
            public void OnDeserialization(object _sender)
            {
                if (m_giftData == null)
                {
                    m_giftData = new GiftDictionary();
                }
                // Rebuilds the live dictionary from its flattened form, which is also why a null
                // instance is replaced first.
                m_giftData.UpdateAfterDeserialization();
                m_eventResults = m_eventResults ?? new List<EsportsEventResults>();
                m_onboardingSeen = m_onboardingSeen ?? new List<OnboardingManager.OnboardingMessages>();
                m_workStationData = m_workStationData ?? new List<ExtendedWorkStationData>();
                m_prevTeamsJoined = m_prevTeamsJoined ?? new List<string>();
            }
        }
    }
}
