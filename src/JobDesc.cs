/*
 * Describes one job template read from a table row. ImportProp is called once for each column name
 * and value, filling in prerequisites, reward ranges, objectives and DLC flags, and a later column
 * overwrites an earlier one that sets the same field. Generate turns the template into a Job dated
 * today. GenerateComputer picks the starting machine from the job type, a prebuild or a persistent
 * PC. The objective lists, the esports and IT support type lists and the reveal-day map are all
 * filled during import and then read back by index or by objective id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ElraTor;

[Serializable]
public class JobDesc : HTMLTableReadable
{
    public enum Type
    {
        FIX,
        UPGRADE,
        BUILD,
        MESSAGE,
        SCAN,
        DIAGNOSE,
        CLEAN,
        OVERCLOCK,
        DLC1_SETUP,
        DLC1_FAKE_BUILD,
        DLC1_FAKE_COMPLETE,
        DLC2_INSTALL,
		DLC2_UNINSTALL
    }

    /// <summary>
    /// Key for the localized text properties below and the id quoted in import logs; the
    /// percent-through columns also pass it to the level lookup.
    /// </summary>
    public string m_id;
    /// <summary>
    /// The default kudos window of 0 to int.MaxValue leaves the job unrestricted until a row
    /// narrows it; int.MaxValue is also what the percent lookup returns when no level was set, so
    /// the job never unlocks.
    /// </summary>
    public int m_minPreReqKudos = 0;
    public int m_maxPreReqKudos = int.MaxValue;
    public string m_preRequisite;
    public int m_minPreReqRating = 0;
    public int m_maxPreReqRating = int.MaxValue;
    public bool m_isStory = false;
    public bool m_isSkippable = true;
    public bool m_autoAccept = false;
    public Type m_type;
    public int m_budgetPercentage; // only set iff we only want a % of our budget as the minimum cash reward we would want to do this
    public int m_minCashReward;
    public int m_maxCashReward;
    public int m_budget;
    public int m_minKudosReward;
    public int m_maxKudosReward;
    /// <summary>
    /// The star rating range stays 0 to 0 unless "Star Rating" or the min and max star columns set
    /// it.
    /// </summary>
    public float m_minStarRating = 0;
    public float m_maxStarRating = 0;
    public float m_minBonusStarRating;
    public float m_maxBonusStarRating;
    public ComputerSpec m_baseComputer;
    public List<ObjectiveDesc> m_objectives = new List<ObjectiveDesc>();
    public List<ObjectiveDesc> m_optionalObjectives = new List<ObjectiveDesc>();
    /// <summary>
    /// Filled from "Objective Type" cells in column order, so entry n is what
    /// GetEsportsObjectiveTypeForObjectiveIndex returns for index n.
    /// </summary>
    [SerializeField] List<EsportsObjective.EsportsObjectiveType> m_esportsObjectiveTypes = new List<EsportsObjective.EsportsObjectiveType>();
    /// <summary>
    /// Maps an objective id to its reveal day, keyed by the last required objective added before
    /// the "Objective Reveal Day" column.
    /// </summary>
    [SerializeField] Dictionary<string, int> m_esportsObjectiveRevealDays = new Dictionary<string, int>();
    /// <summary>
    /// Uses the same order-based scheme as the esports list, but holds only the PRIMARY and
    /// SECONDARY values.
    /// </summary>
    [SerializeField] List<ITSupportObjective.ITSupportObjectiveType> m_itSupportObjectiveTypes = new List<ITSupportObjective.ITSupportObjectiveType>();
    string m_persistPCId = string.Empty; // This PC saves over the generated one to a persistent ID that is unique to this user // DLC1
    string m_dlc2ReplacementPCId = string.Empty; // The PC this one falls back to if the user doesnt have a radvision (this would've been persistPCId in PCBS where the other one was uninstlaled - this is if it's needed)
    int m_dlc2OffsiteIndex = 0; // Which, if any, off-site PC it flags // DLC2
    bool m_dlc2HasPrinterObjective = false; // We flag this for turning the single player printer into a LAN printer
    bool m_dlc2RequiresNoMoney = false; // Check this boolean for whether or not this DLC2 job requires no money on hand in order to be started
    /// <summary>
    /// Stays -1 when the "Richmond Deadline" cell is blank.
    /// </summary>
    int m_dlc2Deadline = -1; // Richmond readyness
    string m_dlc2Reward = null;

    /// <summary>
    /// Each text property builds a key from the id, so id "A" reads "Job/A_FROM", "Job/A_SUBJECT"
    /// and so on, and is localized again on every access.
    /// </summary>
    public string m_from { get { return ("Job/" + m_id + "_FROM").Localized(); } }
    public string m_subject { get { return ("Job/" + m_id + "_SUBJECT").Localized(); } }
    public string m_body { get { return ("Job/" + m_id + "_BODY").Localized(); } }
    public string m_review { get { return ("Job/"+m_id+"_REVIEW").Localized(false); } }

    public string GetPersistPCId() { return m_persistPCId; }
    public string GetDLC2ReplacementPCId() { return m_dlc2ReplacementPCId; } // DLC2
    public int GetDLC2OffsiteIndex() { return m_dlc2OffsiteIndex; } // DLC2
    /// <summary>
    /// An offsite index of 0, the default, means no offsite PC, so only positive values count.
    /// </summary>
    public bool IsDLC2OffsiteJob() { return GetDLC2OffsiteIndex() > 0; } // DLC2
    public int GetDLC2Deadline() { return m_dlc2Deadline; } // DLC 2
    public bool IsDLC2PrinterJob() { return m_dlc2HasPrinterObjective; } // DLC 2
    public bool IsDLC2FreeJob() { return m_dlc2RequiresNoMoney; } // DLC 2
    public string GetDLC2Reward() { return m_dlc2Reward; } // DLC 2

    /// <summary>
    /// The new job is initialized from this template with the given id and the calendar's current
    /// day.
    /// </summary>
    public Job Generate(int id)
    {
        Job job = new Job();
        job.Init(this, id, CareerStatus.Get().GetCalendar().GetToday(), null, true);
        return job;
    }

    /// <summary>
    /// The checks run in a fixed order and the first match wins: an IT support message job with a
    /// persist PC, then BUILD, then a prebuild, then a persist PC, otherwise a blank save.
    /// </summary>
    public ComputerSave GenerateComputer(bool _showError = true)
    {
		// In IT support mode a message job must not carry a persistent PC, so this case logs a
		// warning and returns a blank save instead of loading that PC.
		if (GameController.IsITSupportDLC() && m_type == Type.MESSAGE && string.IsNullOrEmpty(m_persistPCId) == false)
		{
			Debug.LogWarning("GenerateComputer:Message job has a persist PC set, this will cause problems: " + m_id);
			return new ComputerSave();
		}

        // BUILD is tested before m_baseComputer, so a prebuild set on a build job is ignored.
        if (m_type == Type.BUILD)
        {
            // We always use the empty prebuild for build jobs
            ComputerSave pc = CareerDesc.GetPreBuild("empty", true).GenerateComputer();
            return pc;
        }
        else if (m_baseComputer != null)
        {
            return m_baseComputer.GenerateComputer();
        }
        else if (m_persistPCId != string.Empty)
        {
            // A persist PC - which has a static data set which is uniqe to the user and always available
            bool persistent;
            // _showError is passed on so callers can quiet the lookup's error report; the
            // persistent flag is read into a local and not used.
            ComputerSave pc = CareerStatus.Get().GetPersistentPC(m_persistPCId, out persistent, _showError);
            return pc;
        }
        else
        {
            // With no source set, this returns an empty ComputerSave rather than null.
            return new ComputerSave();
        }
    }

    /// <summary>
    /// Returns true when the column name is handled and false for any other name, and logs nothing
    /// for unknown names. Several columns write the same field, so the last one in the row wins.
    /// </summary>
    public bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Id": m_id = value; break;
            case "Min Kudos":
            // "Min Kudos" and "Min level" share one field; the number stored here is what "Min %
            // through" then treats as a level.
            case "Min level": m_minPreReqKudos = HTMLTableReader.GetIntFromString(errorStack, value); break;
            // Takes the level stored by an earlier "Min level" column and replaces it with a kudos
            // value part way through that level. With thresholds 100 and 250, level 2 and value
            // "50" give increment 49, from 100, to 249 and distance 149, so the result is 100 +
            // 149*49/99 = 173. If no level was set yet (0), the result is int.MaxValue.
            case "Min % through": m_minPreReqKudos = LevelProgression.GetPercentThroughLevel(errorStack, m_id, m_minPreReqKudos, value); break;
            case "Max Kudos":
            case "Max level": m_maxPreReqKudos = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max % through": m_maxPreReqKudos = LevelProgression.GetPercentThroughLevel(errorStack, m_id, m_maxPreReqKudos, value); break;
            case "Prerequisite": m_preRequisite = value; break;
            case "Prereq Rating": m_minPreReqRating = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Prereq Max Rating": m_maxPreReqRating = HTMLTableReader.GetIntFromString(errorStack, value); break;
            // Matches the text against the enum's names and casts the resulting index, so the
            // spelling must match a Type member.
            case "Type": m_type = (Type)HTMLTableReader.GetEnumFromString(errorStack, Enum.GetNames(typeof(Type)), value); break;
            case "Skippable": m_isSkippable = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "AutoAccept": m_autoAccept = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            // Sets min and max to one value for a fixed reward; later "Min Cash Reward" or "Max
            // Cash Reward" columns in the row can still change either end.
            case "Cash Labour": m_minCashReward = m_maxCashReward = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Kudos Reward": m_minKudosReward = m_maxKudosReward = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Cash Parts": m_budget = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Star Rating": m_minStarRating = m_maxStarRating = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "PreBuild Id":
                {
                    // A blank cell leaves m_baseComputer unchanged; an unknown id stores null and
                    // logs the row's context.
                    if (string.Empty != value)
                    {
                        m_baseComputer = CareerDesc.GetPreBuild(value, true);
                        if (m_baseComputer == null)
                            Debug.LogErrorFormat("Unknown prebuild '{0}' in {1}", value, errorStack());
                    }
                }
                break;
            case "Persist PC Id":
                m_persistPCId = value; break; // DLC1

            case "DLC2 Replacement Id": // DLC2
                m_dlc2ReplacementPCId = value; break;

            case "Richmond Target": // DLC2 extra field generally just a colomn identifier
                m_dlc2OffsiteIndex = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Richmond Deadline": // DLC2 extra field - hours till deadline
                // A blank cell keeps the default of -1.
                if (!string.IsNullOrEmpty(value)) m_dlc2Deadline = HTMLTableReader.GetIntFromString(errorStack, value);
                break;
            case "Richmond Free":
                // Only "Yes", in any letter case, sets the flag; any other value leaves it as it
                // was and never resets it to false.
                if (!string.IsNullOrEmpty(value) && value.Equals("Yes", StringComparison.InvariantCultureIgnoreCase)) m_dlc2RequiresNoMoney = true;
                break;
            case "Richmond Reward":
                m_dlc2Reward = value;
                break;
            case "Min Cash Reward": m_minCashReward = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Cash Reward": m_maxCashReward = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Min Kudos Reward": m_minKudosReward = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Kudos Reward": m_maxKudosReward = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Min Star Rating": m_minStarRating = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Max Star Rating": m_maxStarRating = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Min Bonus Star Rating": m_minBonusStarRating = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Max Bonus Star Rating": m_maxBonusStarRating = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Budget %": m_budgetPercentage = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Objective/Limit":
            case "Optional Objective/Limit":
                {
                    if (string.Empty != value)
                    {
                        // Unknown objective ids are logged and skipped, so the rest of the row
                        // still imports.
                        ObjectiveDesc objective = CareerDesc.GetObjective(value, false);
                        if (objective == null)
                        {
                            Debug.LogErrorFormat("Unknown objective '{0}' in {1}", value, errorStack());
                        }
                        else
                        {
                            // Column order sets the order in each list.
                            if (name == "Objective/Limit")
                                m_objectives.Add(objective);
                            else
                                m_optionalObjectives.Add(objective);

							// A printer objective in either list marks the job for
							// IsDLC2PrinterJob.
							if (objective.m_type == Objective.Type.ITSUPPORT_PRINTER)
								m_dlc2HasPrinterObjective = true;
                        }
                    }
                }
                break;
            case "Objective Type":
                {
                    if (string.Empty != value)
                    {
                        // Matching ignores case. The six esports values go to one list and PRIMARY
                        // and SECONDARY go to the other, so the two lists are indexed separately.
                        // Any other value is logged and not added, which moves later entries down
                        // by one index.
                        if (string.Equals(value, "MANAGER", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_esportsObjectiveTypes.Add(EsportsObjective.EsportsObjectiveType.MANAGER);
                        }
                        else if (string.Equals(value, "COMPETITOR", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_esportsObjectiveTypes.Add(EsportsObjective.EsportsObjectiveType.COMPETITOR);
                        }
                        else if (string.Equals(value, "SPONSOR", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_esportsObjectiveTypes.Add(EsportsObjective.EsportsObjectiveType.SPONSOR);
                        }
                        else if (string.Equals(value, "MANAGER_HIDDEN", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_esportsObjectiveTypes.Add(EsportsObjective.EsportsObjectiveType.MANAGER_HIDDEN);
                        }
                        else if (string.Equals(value, "COMPETITOR_HIDDEN", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_esportsObjectiveTypes.Add(EsportsObjective.EsportsObjectiveType.COMPETITOR_HIDDEN);
                        }
                        else if (string.Equals(value, "SPONSOR_HIDDEN", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_esportsObjectiveTypes.Add(EsportsObjective.EsportsObjectiveType.SPONSOR_HIDDEN);
                        }
                        //it support
                        else if (string.Equals(value, "PRIMARY", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_itSupportObjectiveTypes.Add(ITSupportObjective.ITSupportObjectiveType.PRIMARY);
                        }
                        else if (string.Equals(value, "SECONDARY", StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_itSupportObjectiveTypes.Add(ITSupportObjective.ITSupportObjectiveType.SECONDARY);
                        }
                        else
                        {
                            Debug.LogErrorFormat("Unknown 'Objective Type' {0} for job {1}, check spelling etc.", value, m_id);
                        }
                    }
                }
                break;
            case "Objective Reveal Day":
                {
                    // When parsing fails, TryParse leaves result at 0, so after the warning the
                    // objective still gets day 0.
                    int result = 0;

                    if (string.Empty != value)
                    {
                        if (!int.TryParse(value, out result))
                        {
                            Debug.LogWarningFormat("JobDesc:ImportProp:Unable to parse Objective Reveal Days: [{0}] in [{1}]", value, m_id);
                        }

                        // The day belongs to the most recent required objective, so this column
                        // has to follow its "Objective/Limit" column; optional objectives never
                        // get a reveal day.
                        string id = m_objectives[m_objectives.Count - 1].m_id;
                        // A repeated objective id keeps its first day; the second value is logged
                        // and dropped.
                        if (m_esportsObjectiveRevealDays.ContainsKey(id))
                        {
                            Debug.LogErrorFormat("JobDesc:[{0}] contains a repeated Objective. Tell Alex...", m_id);
                        }
                        else
                        {
                            //add data to dictionary
                            m_esportsObjectiveRevealDays[id] = result;
                        }
                    }
                }
                break;
            default: return false;
        }

        return true;
    }

    public EsportsObjective.EsportsObjectiveType GetEsportsObjectiveTypeForObjectiveIndex(int _index)
    {
        // An index past the end returns UNSET; for example, with two recorded types, index 2 gives
        // UNSET.
        if (_index < m_esportsObjectiveTypes.Count)
        {
            return m_esportsObjectiveTypes[_index];
        }

        return EsportsObjective.EsportsObjectiveType.UNSET;
    }

    public int GetObjectiveRevealDayForObjectiveID(string _jobID, string _objectiveID)
    {
        int result = 0;

        // A missing id logs an error and returns 0, because TryGetValue sets result to its
        // default; _jobID is used only in that message.
        if (!m_esportsObjectiveRevealDays.TryGetValue(_objectiveID, out result))
        {
            Debug.LogErrorFormat("JobDesc:GetObjectiveRevealDayForObjectiveID:[{0}] contains an objective [{1}] that does not have a reveal day set. Please investigate", _jobID, _objectiveID);
        }

        return result;
    }

    /// <summary>
    /// Uses the same bounds rule as the esports lookup, applied to the IT support list.
    /// </summary>
    public ITSupportObjective.ITSupportObjectiveType GetITSupportObjectiveTypeForObjectiveIndex(int _index)
    {
        if (_index < m_itSupportObjectiveTypes.Count)
        {
            return m_itSupportObjectiveTypes[_index];
        }

        return ITSupportObjective.ITSupportObjectiveType.UNSET;
    }


}
