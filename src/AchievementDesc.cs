/*
 * Holds one achievement's definition, filled column by column from an HTML table through
 * ImportProp, and scores game events against it. Each Evaluate method picks its rule by matching
 * m_id and returns an int. The Achievements class feeds that int into its progress tracking and
 * compares it with m_target. Two static lookup tables map column names and PC-rule ids to case
 * numbers; both are built on first use and shared by every instance. An id with no matching rule
 * is logged and scores 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class AchievementDesc : HTMLTableReadable
{
    /// <summary>
    /// Maps table column names to the case numbers in ImportProp; it is created on the first
    /// ImportProp call with a non-null name.
    /// </summary>
    static Dictionary<string, int> s_declarationsMap;
    /// <summary>
    /// Maps ids to the rule cases in EvaluatePC; several ids share one case, such as the three
    /// TREAT ids, which all use case 5.
    /// </summary>
    static Dictionary<string, int> s_evaluationStringMap;

    [SerializeField] public string m_id;
    [SerializeField] public bool m_inFreebuild;
    [SerializeField] public bool m_inCareer;
    /// <summary>
    /// Setting either DLC flag during import also clears m_inFreebuild and m_inCareer, so
    /// CanActivate filters the row out of those base modes.
    /// </summary>
    [SerializeField] public bool m_inEsportsDLC;
    [SerializeField] public bool m_inITSupportDLC;
    [SerializeField] public bool m_incompletePC;
    [SerializeField] public bool m_officePCOnly;
    /// <summary>
    /// Selects which Achievements event handler evaluates this row.
    /// </summary>
    [SerializeField] public Achievements.Trigger m_trigger;
    [SerializeField] public string m_param;
    /// <summary>
    /// Parsed as a float and used as a threshold by REPAY, HBPC_TIME and star ratings.
    /// </summary>
    [SerializeField] public float m_intParam;
    /// <summary>
    /// Progress at or above this value completes the achievement.
    /// </summary>
    [SerializeField] public float m_target;
    /// <summary>
    /// When non-empty, progress is mirrored to this stat, and the Steam sync compares stat values
    /// instead of the achievement flag.
    /// </summary>
    [SerializeField] public string m_steamStat;

    /// <summary>
    /// Stores one column value by name and returns true if the name is recognised; a null or
    /// unknown name returns false and changes nothing. Boolean, float and enum columns are parsed
    /// through HTMLTableReader, which receives errorStack.
    /// </summary>
    public bool ImportProp(string name, string value, GetString errorStack)
    {
        if (name != null)
        {
            if (s_declarationsMap == null)
            {
                s_declarationsMap = new Dictionary<string, int>(12)
                {
                    {"Id", 0},
                    {"InFreebuild", 1 },
                    {"InCareer", 2 },
                    {"InEsportsDLC", 3 },
                    {"InITSupportDLC", 4 },
                    {"IncompletePC", 5 },
                    {"OfficePCOnly", 6 },
                    {"Trigger", 7 },
                    {"Target", 8 },
                    {"Param", 9 },
                    {"IntParam", 10 },
                    {"SteamStat", 11 }
                };
            }

            if (s_declarationsMap.TryGetValue(name, out var value2))
            {
                switch (value2)
                {
                    case 0:
                        m_id = value;
                        return true;
                    case 1:
                        m_inFreebuild = HTMLTableReader.GetBoolFromString(errorStack, value);
                        return true;
                    case 2:
                        m_inCareer = HTMLTableReader.GetBoolFromString(errorStack, value);
                        return true;
                    case 3:
                        m_inEsportsDLC = HTMLTableReader.GetBoolFromString(errorStack, value);
                        // Only clears base-mode flags that were already imported; an InFreebuild
                        // or InCareer column read later in the row sets them again.
                        m_inFreebuild &= !m_inEsportsDLC;
                        m_inCareer &= !m_inEsportsDLC;
                        return true;
                    case 4:
                        m_inITSupportDLC = HTMLTableReader.GetBoolFromString(errorStack, value);
                        m_inFreebuild &= !m_inITSupportDLC;
                        m_inCareer &= !m_inITSupportDLC;
                        return true;
                    case 5:
                        m_incompletePC = HTMLTableReader.GetBoolFromString(errorStack, value);
                        return true;
                    case 6:
                        m_officePCOnly = HTMLTableReader.GetBoolFromString(errorStack, value);
                        return true;
                    case 7:
                        // The parsed index is cast straight to Trigger. This works because
                        // Enum.GetNames lists names in value order and Trigger uses the default
                        // values 0, 1, 2 and so on.
                        m_trigger = (Achievements.Trigger)HTMLTableReader.GetEnumFromString(errorStack, Enum.GetNames(typeof(Achievements.Trigger)), value);
                        return true;
                    case 8:
                        m_target = HTMLTableReader.GetFloatFromString(errorStack, value);
                        return true;
                    case 9:
                        m_param = value;
                        return true;
                    case 10:
                        m_intParam = HTMLTableReader.GetFloatFromString(errorStack, value);
                        return true;
                    case 11:
                        m_steamStat = value;
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scores a built PC for rows with the PC trigger. Results are either 0/1 flags or raw numbers
    /// such as resale value or the last benchmark, which SetProgress compares with m_target.
    /// </summary>
    public int EvaluatePC(ComputerSave comp)
    {
        string id = m_id;
        if (id != null)
        {
            if (s_evaluationStringMap == null)
            {
                s_evaluationStringMap = new Dictionary<string, int>(15)
                {
                    {"CRYSIS", 0},
                    {"STOP_IT", 1 },
                    {"1920X1080", 2 },
                    {"AMD_NVIDIA", 3 },
                    {"PERFECTION", 4 },
                    {"TREAT_1", 5 },
                    {"TREAT_2", 5 },
                    {"TREAT_3", 5 },
                    {"OPC_BM_1", 6 },
                    {"OPC_BM_2", 6 },
                    {"OPC_BM_3", 6 },
                    {"OPC_WC", 7 },
                    {"OPC_LIGHTS", 8 },
                    {"OPC_PURPLE", 9 },
                    {"RADS", 10},
               };
            }
            if (s_evaluationStringMap.TryGetValue(id, out var value))
            {
                switch (value)
                {
                    case 0:
                        return comp.GetResaleValue();
                    case 1:
                        // STOP_IT needs all of these: liquid cooling (an active AIO cooler or a
                        // reservoir), every RAM slot filled, a GeForce GTX 1080 Ti in some PCI
                        // slot, and a Celeron CPU. Any missing condition returns 0 early.
                        if (comp.GetActiveAIOWaterCooler() == null && comp.GetPart(PartDesc.Type.RESERVOIR) == null)
                            return 0;
                        if (comp.ramSlots.Any(x => x == null))
                            return 0;
                        if (!comp.pciSlots.Any(x => x != null && (x.GetPart() as PartDescGPU).m_chipSet == "GeForce GTX 1080 Ti"))
                            return 0;

                        return comp.cpuID.GetPart().m_uiName.Contains("Celeron") ? 1 : 0;
                    case 2:
                        // Both checks are substring matches on display names, so any CPU name
                        // containing 1920 and any card name containing 1080 qualify.
                        return comp.cpuID.GetPart().m_uiName.Contains("1920") && comp.pciSlots.Any(x => x != null && x.GetPart().m_uiName.Contains("1080")) ? 1 : 0;
                    case 3:
                        return comp.cpuID.GetPart().m_manufacturer == "AMD" && comp.pciSlots.Any(x => x != null && (x.GetPart() as PartDescGPU).m_chipSet.Contains("GeForce")) ? 1 : 0;
                    case 4:
                        {
                            // A PC not tied to a job (jobID 0) cannot score. Otherwise it scores 1
                            // when its last benchmark exactly equals the target of any
                            // benchmark-score objective of that job.
                            if (comp.m_status.jobID == 0)
                                return 0;

                            var job = CareerStatus.Get().GetJob(comp.m_status.jobID);

                            foreach (var objective in job.GetObjectives())
                            {
                                if (objective.GetType() == Objective.Type.BENCHMARK_SCORE && comp.m_status.lastBenchMark == (objective as BenchmarkScoreObjective).GetTargetScore())
                                    return 1;
                            }

                            return 0;
                        }
                    case 5:
                        // The TREAT ids read their requirement from m_param. A value like 16gb is
                        // cut before gb and parsed, so 16 or more RAM scores 1 and 8 scores 0. Any
                        // other text is matched against the CPU name and the GPU chipsets, and
                        // scores 1 if either contains it.
                        if (m_param.Contains("gb"))
                        {
                            return comp.GetRAM() < int.Parse(m_param.Substring(0, m_param.IndexOf("gb"))) ? 0 : 1;
                        }
                        else
                        {
                            return !comp.cpuID.GetPart().m_uiName.Contains(m_param) && !comp.pciSlots.Any(x => x != null && (x.GetPart() as PartDescGPU).m_chipSet.Contains(m_param)) ? 0 : 1;
                        }
                    case 6:
                        // Returns the raw last benchmark score, so the OPC_BM ids differ only in
                        // the m_target each row sets.
                        return comp.m_status.lastBenchMark;
                    case 7:
                        return comp.GetPart(PartDesc.Type.RESERVOIR) == null ? 0 : 1;
                    case 8:
                        return comp.m_software == null ? 0 : comp.m_software.m_LEDConfig.GetLights().Count;
                    case 9:
                        {
                            if (comp.m_software == null)
                                return 0;

                            // Records whether any LED config was seen, so a PC with no configs
                            // scores 0 instead of passing by default.
                            bool nonEmpty = false;

                            foreach (string light in comp.m_software.m_LEDConfig.GetLights())
                            {
                                foreach (LEDConfig config in comp.m_software.m_LEDConfig.GetConfig(light))
                                {
                                    nonEmpty = true;

                                    // Only colour-changeable configs are checked. Each must have
                                    // red and blue at 0.95 or above and green at 0.05 or below;
                                    // one failure scores 0.
                                    if (config.m_allowChangeColour)
                                    {
                                        if (config.m_colour.m_r < 0.95f || config.m_colour.m_g > 0.05f || config.m_colour.m_b < 0.95f)
                                            return 0;
                                    }
                                }
                            }

                            return nonEmpty ? 1 : 0;
                        }
                    case 10:
                        // Counts installed parts of type RADIATOR, so two radiators give progress
                        // 2.
                        return comp.GetAllParts().Count((x)=> { return x.GetPart().m_type == PartDesc.Type.RADIATOR; });
                }
            }
        }
        // Reached for a null id, an id missing from the map, or an id whose case has no branch.
        // Returning 0 leaves progress unchanged, because SetProgress only stores larger values.
        Debug.LogErrorFormat("Unexpected id '{0}'", m_id);
        return 0;
    }
    public int EvaluateCash(int minCash, int cash)
    {
        string id = m_id;
        if (id != null)
        {
            switch (id)
            {
                case "BROKE":
                    // BROKE scores the size of the debt: cash of -300 gives 300, and any
                    // non-negative cash gives 0.
                    return cash < 0 ? -cash : 0;

                case "REPAY":
                    // REPAY scores current cash only while minCash is at or below m_intParam. With
                    // m_intParam -1000 and minCash -1500, cash of 200 scores 200.
                    return minCash <= m_intParam ? cash : 0;

                case "CASH_1":
                case "CASH_2":
                case "CASH_3":
                case "CASH_4":
                    // The CASH tiers all report current cash and differ only in their m_target.
                    return cash;

            }
        }

        Debug.LogErrorFormat("Unexpected id '{0}'", m_id);
        return 0;
    }
    public int EvaluateInventory(List<PartInstance> inv)
    {
        string id = m_id;
        if (id != null)
        {
            switch (id)
            {
                case "HOARDER":
                    {
                        // Works on a copy made by ToList, so removing matches never alters the
                        // caller's inventory.
                        var personalInv = inv.ToList();
                        foreach (PartDesc part in PartsDatabase.GetAllParts())
                        {
                            // Only parts that can be bought repeatedly, have a type and are sold
                            // in the shop are required.
                            if (part.IsOneTimePurchase())
                                continue;

                            if(part.m_type == PartDesc.Type.NONE)
                                continue;

                            if (!part.m_inShop)
                                continue;

                            // Removes every instance of the part from the copy. If none were
                            // there, a required part is missing and HOARDER scores 0.
                            if (personalInv.RemoveAll((x) => { return x.GetPart() == part; }) == 0)
                                return 0;
                        }
                        return 1;
                    }

                case "GPUS":
                    // Counts parts of type GPU or WATER_COOLED_GPU.
                    return inv.Count((x) => { return x.GetPart().m_type == PartDesc.Type.GPU || x.GetPart().m_type == PartDesc.Type.WATER_COOLED_GPU; });

                case "INVENTORY":
                    return inv.Sum((x) => { return x.GetResaleValue(); });

                default:
                    break;
            }
        }

        Debug.LogErrorFormat("Unexpected id '{0}'", m_id);
        return 0;
    }
    public int EvaluateHBPC(float duration)
    {
        string id = m_id;
        if (id != null)
        {
            switch (id)
            {
                case "HBPC":
                    return 1;

                case "HBPC_TIME":
                    // HBPC_TIME scores 1 only when duration is strictly below m_intParam; plain
                    // HBPC scores 1 whenever the event fires.
                    return duration < m_intParam ? 1 : 0;

                default:
                    break;
            }
        }

        Debug.LogErrorFormat("Unexpected id '{0}'", m_id);
        return 0;
    }
		public int EvaluateTurnOnPC(ComputerSave comp)
		{
			string id = m_id;
			if (id != null)
			{
				switch (id)
				{
					case "NO_PASTE":
						// NO_PASTE needs all of these: a CPU, no thermal paste applied, a cooled
						// CPU, and a cooler changed by the player.
						return comp.cpuID != null && !comp.thermalPasteApplied && comp.IsCPUCooled() && comp.cpuCoolerChangedByPlayer ? 1 : 0;

					default:
						break;
				}
			}

			Debug.LogErrorFormat("Unexpected id '{0}'", m_id);
			return 0;
		}
	}
