/*
 * Turns a job's printer objective into faults on a scene printer, then checks when the player has
 * cleared them. The constructor picks the printer bench from the job's offsite index and finds the
 * matching workstation in the scene. It parses a comma list of goal names into goal objects and
 * leaves that printer reset, broken and switched off. FinaliseObjective then tags the printer with
 * the job id. TestSatisifiedBy polls every goal and latches the printer as fixed, and
 * DLC2CleanUpObjectiveAfterJob marks it fixed and clears the tag. Workstations are looked up by
 * bench id with a scene scan on each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;

namespace ElraTor
{
    [System.Serializable]
    public class ITSupportPrinterObjective : Objective
    {
        /// <summary>
        /// Holds the objective desc id once construction gets that far. "err" is both the default
        /// and the value rejected as invalid.
        /// </summary>
        private string m_objective = "err";

        /// <summary>
        /// Filled in FinaliseObjective from the job held in m_tempForJob, then written to the
        /// workstation.
        /// </summary>
        private int m_jobID;

        /// <summary>
        /// The single printer that every goal and lookup refers to. It is chosen by
        /// GetPrinterBenchIDForJob.
        /// </summary>
        private PerifBenchID m_printerBenchID;

        /// <summary>
        /// Holds one entry per name in the first desc parameter, in list order. All of them must be
        /// satisfied for the objective to pass.
        /// </summary>
        private List<PrinterObjectiveGoal> m_objectiveGoals = new List<PrinterObjectiveGoal>();

        /// <summary>
        /// The job passed to the constructor, kept only until FinaliseObjective reads its id. It is
        /// not serialized with the objective.
        /// </summary>
        [NonSerialized]
        private Job m_tempForJob;

        /// <summary>
        /// Goal names accepted in the first desc parameter are compared with these member names,
        /// ignoring case.
        /// </summary>
        [Serializable]
        public enum GoalType
        {
            BASH,
            POWERCYCLE,
            TRAY1,
            TRAY2,
            TRAY3,
            TRAY4
        }

        /// <summary>
        /// Base goal tied to one printer bench. Subclasses set m_type and test one printer
        /// condition.
        /// </summary>
        [Serializable]
        public class PrinterObjectiveGoal
        {
            protected GoalType m_type;

            protected bool m_satisfied;

            protected PerifBenchID m_benchID;

            /// <summary>
            /// Cached scene printer, filled lazily by GetWorkstation and not serialized.
            /// </summary>
            [NonSerialized]
            private ITSupportPrinterWorkstation m_workstation;

            public GoalType Goal { get { return m_type; } }

            public PrinterObjectiveGoal(PerifBenchID _benchID)
            {
                m_benchID = _benchID;
            }

            /// <summary>
            /// A base goal never counts as satisfied; only the subclasses test the printer.
            /// </summary>
            public virtual bool IsSatisfied()
            {
                return false;
            }

            /// <summary>
            /// Looks the printer up on first use and caches it. When no printer has the bench id it
            /// logs and returns null, and the next call searches again.
            /// </summary>
            public ITSupportPrinterWorkstation GetWorkstation()
            {
                if (m_workstation == null)
                {
                    m_workstation = ITSupportPrinterObjective.FindPrinterForPrinterBenchID(m_benchID);
                }
                if(m_workstation == null)
                {
                    Debug.LogError("PrinterObjectiveGoal:" + "Unable to find a matching printer. Game will likely crash: " + m_benchID);
                }
                return m_workstation;
            }
        }

        [Serializable]
        public class PowerCycleGoal : PrinterObjectiveGoal
        {
            public PowerCycleGoal(PerifBenchID _benchID) : base(_benchID)
            {
                m_type = GoalType.POWERCYCLE;
            }

            /// <summary>
            /// Satisfied once the printer reports a completed power cycle.
            /// </summary>
            public override bool IsSatisfied()
            {
                return GetWorkstation().IsPowerCycled();
            }
        }

        [Serializable]
        public class PrinterTrayGoal : PrinterObjectiveGoal
        {
            /// <summary>
            /// Maps a zero-based index to a tray goal, so 0 gives TRAY1 and 3 gives TRAY4. The
            /// callers in this file pass only 0 to 3. Any other index leaves m_type at its default,
            /// BASH.
            /// </summary>
            public PrinterTrayGoal(PerifBenchID _benchID, int trayIndex) : base(_benchID)
            {
                switch (trayIndex)
                {
                    case 0:
                        m_type = GoalType.TRAY1;
                        break;
                    case 1:
                        m_type = GoalType.TRAY2;
                        break;
                    case 2:
                        m_type = GoalType.TRAY3;
                        break;
                    case 3:
                        m_type = GoalType.TRAY4;
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Reverses the constructor mapping, e.g. TRAY3 asks the workstation about tray index
            /// 2.
            /// </summary>
            public override bool IsSatisfied()
            {
                int trayIndex = -1;
                switch (m_type)
                {
                    case GoalType.TRAY1:
                        trayIndex = 0;
                        break;
                    case GoalType.TRAY2:
                        trayIndex = 1;
                        break;
                    case GoalType.TRAY3:
                        trayIndex = 2;
                        break;
                    case GoalType.TRAY4:
                        trayIndex = 3;
                        break;
                    default:
                        break;
                }
                return GetWorkstation().IsPrinterTrayFixed(trayIndex);
            }
        }

        [Serializable]
        public class BashGoal : PrinterObjectiveGoal
        {
            public BashGoal(PerifBenchID _benchID) : base(_benchID)
            {
                m_type = GoalType.BASH;
            }

            /// <summary>
            /// Satisfied once the printer reports it has been bashed.
            /// </summary>
            public override bool IsSatisfied()
            {
                return GetWorkstation().IsPrinterBashed();
            }
        }

        /// <summary>
        /// False when the desc's second parameter list starts with HIDE, in any case. That hides
        /// the part name from the tag and the description.
        /// </summary>
        private bool m_displayIssue;

        /// <summary>
        /// The whole setup runs inside one try, so a missing ITSupportJob, an unknown goal name or
        /// any other exception is only logged. Construction then finishes with the goals parsed so
        /// far, and the printer calls at the end are skipped.
        /// </summary>
        public ITSupportPrinterObjective(ObjectiveDesc desc, Job forJob) : base(desc)
        {
            try
            {
                m_tempForJob = forJob;
                // A job that is not an ITSupportJob becomes null here and throws inside the
                // lookup, which lands in the catch below.
                m_printerBenchID = GetPrinterBenchIDForJob(forJob as ITSupportJob);
                ITSupportPrinterWorkstation workstation = FindPrinterForPrinterBenchID(m_printerBenchID);

                if(workstation == null)
                {
                    Debug.LogError("ITSupportPrinterObjective:" + "Unable to find a printer workstation to match: " + m_printerBenchID);
                    return;
                }
                
                m_objective = desc.m_id;
                if(m_objective == "err")
                {
                    Debug.LogError("ITSupportPrinterObjective: Invalid objective ID provided");
                    return;
                } 

                // Names are split on commas without trimming. "powercycle,Tray2" gives a
                // PowerCycleGoal and a tray goal with index 1, while " tray2" with a leading space
                // matches nothing and throws.
                List<string> goals = m_desc.m_params[0].Split(new char[]{','}).ToList();
                foreach(string goal in goals)
                {
                    if(string.Equals(goal, GoalType.POWERCYCLE.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_objectiveGoals.Add(new PowerCycleGoal(m_printerBenchID));
                    }
                    else if (string.Equals(goal, GoalType.BASH.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_objectiveGoals.Add(new BashGoal(m_printerBenchID));
                    }
                    else if (string.Equals(goal, GoalType.TRAY1.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_objectiveGoals.Add(new PrinterTrayGoal(m_printerBenchID, 0));
                    }
                    else if (string.Equals(goal, GoalType.TRAY2.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_objectiveGoals.Add(new PrinterTrayGoal(m_printerBenchID, 1));
                    }
                    else if (string.Equals(goal, GoalType.TRAY3.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_objectiveGoals.Add(new PrinterTrayGoal(m_printerBenchID, 2));
                    }
                    else if (string.Equals(goal, GoalType.TRAY4.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_objectiveGoals.Add(new PrinterTrayGoal(m_printerBenchID, 3));
                    }
                    else
                    {
                        // This exception is caught by the handler at the end of this constructor,
                        // so it is logged rather than propagated.
                        throw new ITSupportPrinterWorkstation.PrinterCriticalException("ITSupportPrinterObjective: Supplied description ID did not match a known goal type");
                    }
                }
                m_displayIssue = true;
                if((desc.m_params2.Count >0) && (String.Equals(desc.m_params2[0], "HIDE", StringComparison.OrdinalIgnoreCase) == true))
                {
                    m_displayIssue = false;
                }

                // Faults are reset before the printer is flagged broken and switched off. Because
                // it is left off, TestSatisifiedBy cannot pass until the printer is on again.
                workstation.ResetPrinterFaults();
                workstation.SetPrinterIsBroken();
                workstation.SetPrinterOn(false);
            }
            catch (Exception _error)
            {
                Debug.LogError(string.Format("Initialisation error: {0}", _error.Message));
            }
        }

        /// <summary>
        /// An index of 0 or below keeps the main printer. An index n above 0 maps to enum value 21
        /// + n - 1, so index 3 gives (PerifBenchID)23.
        /// </summary>
        private static PerifBenchID GetPrinterBenchIDForJob(ITSupportJob _job)
        {
            PerifBenchID printerBenchID = PerifBenchID.ITSupportDLC_MainPrinter;
            int dlc2OffsiteIndex = _job.GetDesc().GetDLC2OffsiteIndex();
            if(dlc2OffsiteIndex > 0)
            {
                int offsiteID = 21 + (dlc2OffsiteIndex - 1);
                printerBenchID = (PerifBenchID)offsiteID;
            }
            return printerBenchID;
        }

        /// <summary>
        /// Scans all loaded active ITSupportPrinterWorkstation objects on every call and returns
        /// the first whose m_benchID matches, or null.
        /// </summary>
        public static ITSupportPrinterWorkstation FindPrinterForPrinterBenchID(PerifBenchID _id)
        {
            ITSupportPrinterWorkstation[] foundPrinters = UnityEngine.Object.FindObjectsOfType<ITSupportPrinterWorkstation>();

            foreach(var printer in foundPrinters)
            {
                if(printer.m_benchID == _id)
                {
                    return printer;
                }
            }
            return null;
        }

        /// <summary>
        /// Must run after the constructor has stored the job. It calls the base first, then tags
        /// the printer with the job id. Any exception, including one from a null job, is rethrown
        /// as PrinterCriticalException carrying only the original message.
        /// </summary>
        public override void FinaliseObjective()
        {
            try
            {
                base.FinaliseObjective();
                
                m_jobID = m_tempForJob.GetId();
                ITSupportPrinterWorkstation workstation = FindPrinterForPrinterBenchID(m_printerBenchID);
                if(workstation == null)
                {
                    Debug.LogError("ITSupportPowerCycleObjective: Printer workstation has not been assigned");
                    return;
                }
                workstation.SetJobID(m_jobID);
            }
            catch (NullReferenceException _error)
            {
                throw new ITSupportPrinterWorkstation.PrinterCriticalException(string.Format("ITSupportPrinterObjective: Failed to finalise objective: {0}", _error.Message));
            }
            catch (Exception _error)
            {
                throw new ITSupportPrinterWorkstation.PrinterCriticalException(string.Format("ITSupportPrinterObjective: Failed to finalise objective: {0}", _error.Message));
            }
        }

        /// <summary>
        /// This objective sets up no computer state; its work lives on the printer.
        /// </summary>
        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) { }

        /// <summary>
        /// Returns empty when the issue is hidden. Otherwise only the first goal names the part,
        /// and later goals in the list never appear in the tag.
        /// </summary>
        public override string GetTagContents(Job job)
        {
            if(m_displayIssue == false)
            {
                return string.Empty;
            }
            
            string text = string.Empty;
            switch (m_objectiveGoals[0].Goal)
            {
                case GoalType.BASH:
                    text = "PartName/Printer_Bash";
                    break;
                case GoalType.POWERCYCLE:
                    text = "PartName/Printer_PowerCycle";
                    break;
                case GoalType.TRAY1:
                    text = "PartName/Printer_Tray1";
                    break;
                case GoalType.TRAY2:
                    text = "PartName/Printer_Tray2";
                    break;
                case GoalType.TRAY3:
                    text = "PartName/Printer_Tray3";
                    break;
                case GoalType.TRAY4:
                    text = "PartName/Printer_Tray4";
                    break;
                default:
                    text = "UNKNOWN: TELL SAM";
                    break;
            }

            return text.Localized();
        }

        /// <summary>
        /// Hidden issues get a generic diagnose line. Otherwise the localized fix-part template
        /// receives this job's tag text as its {0}.
        /// </summary>
        public override string GetDescription(Job job)
        {
            if(m_displayIssue == false)
            {
                return "Objectives/ITSUPPORT_PRINTER_DIAGNOSE".Localized();
            }

            string resource = ("Objectives/ITSUPPORT_PRINTER_FIX_PART").Localized();
            string text = string.Format(resource, GetTagContents(job));

            return text;
        }

        /// <summary>
        /// Runs the base cleanup, then leaves the printer fixed and replaces the job id set in
        /// FinaliseObjective with -1.
        /// </summary>
        public override void DLC2CleanUpObjectiveAfterJob()
        {
            base.DLC2CleanUpObjectiveAfterJob();
            ITSupportPrinterWorkstation workstation = FindPrinterForPrinterBenchID(m_printerBenchID);
            
            workstation.SetPrinterIsFixed();
            workstation.SetJobID(-1);
        }

        /// <summary>
        /// Re-finds the printer on each call. The Unity object check also treats a destroyed
        /// printer as missing.
        /// </summary>
        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            ITSupportPrinterWorkstation workstation = FindPrinterForPrinterBenchID(m_printerBenchID);
            if(!workstation)
            {
                return false;
            }

            // Stays true when the printer is already fixed, so after the latch only the power
            // state decides the result.
            bool fixed_printer = true;

            if(workstation.IsPrinterFixed() == false)
            {
                // Every goal is tested with no early exit, and any single failure makes the result
                // false. For example, goals POWERCYCLE,TRAY2 with only the tray fixed give false.
                foreach(var test in m_objectiveGoals)
                {
                    if(test.IsSatisfied() == false)
                    {
                        fixed_printer = false;
                    }
                }

                // Returning here while the printer is off means the fixed latch below is only ever
                // set while it is on.
                if(workstation.IsPrinterOn() == false)
                {
                    return false;
                }

                if(fixed_printer)
                {
                    // Latches the fixed state, so later calls skip the goal tests.
                    workstation.SetPrinterIsFixed();
                }
            }

            if(workstation.IsPrinterOn() == false)
            {
                return false;
            }

            return fixed_printer;
        }
    }
}
