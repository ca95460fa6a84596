/*
 * A debug component that audits the localization terms used by random jobs and writes a report to
 * the Unity console and to a text file. CheckRandomObjectives collects every "DLC2RandomJob" term
 * key as a stem in m_allJobStrings, initially marked unused. It then derives the stems the random
 * jobs and hidden-objective lists should need, marks each one it finds, and reports stems that are
 * missing and stems never asked for. DelayedOutput chooses which audit to run from m_checkMode,
 * and OutputLine is the single sink for report lines. Further helpers find a story job's
 * neighbours and compare two ComputerSpecs part by part through reflection.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Linq;
using I2.Loc;
using UnityEngine.Serialization;

namespace ElraTor {
    public class DebugITSupportStoryChecker : MonoBehaviour {
        /// <summary>
        /// Chooses which audit DelayedOutput runs.
        /// </summary>
        [SerializeField]
        private CheckMode m_checkMode;

        /// <summary>
        /// File.CreateText creates this file on the first OutputLine call, replacing any existing
        /// file at the path.
        /// </summary>
        [SerializeField]
        private string m_outputPath = @"c:/temp/DLC2StoryChecker.txt";
        /// <summary>
        /// Opened lazily and kept open for the component's lifetime; OutputLine flushes it after
        /// every line.
        /// </summary>
        private StreamWriter m_outputFile;

        /// <summary>
        /// Maps each term stem (trailing digits and the 14-character prefix removed) to whether
        /// CheckForMissingString has looked it up; filled and read by CheckRandomObjectives.
        /// </summary>
        private Dictionary<string, bool> m_allJobStrings = new Dictionary<string, bool>();


        public enum CheckMode
        {
            StoryJobs,
            RandomJobs
        }
 


        public void Start() {
        }

        /// <summary>
        /// Waits one second, then runs the audit that matches m_checkMode.
        /// </summary>
        IEnumerator DelayedOutput() {

            yield return new WaitForSeconds(1);

            switch (m_checkMode) {
                case CheckMode.StoryJobs: {
                        CheckPrebuildAndReplacements();
                    }
                    break;
                case CheckMode.RandomJobs: {
                        CheckRandomObjectives();
                    }
                    break;
                // Reached only by an enum value outside the two named modes, for example an
                // integer cast to CheckMode.
                default:
                    Debug.LogError("UNSUPPORTED MODE: " + m_checkMode);
                    break;
            }
        }

        private void CheckPrebuildAndReplacements() {
            
        }

        /// <summary>
        /// Scans the story jobs once. The follow-up is a job whose m_preRequisite equals _check's
        /// id, and the predecessor is the job whose id equals _check's m_preRequisite. With several
        /// matches it warns and keeps the last one in array order; with none, both stay null.
        /// </summary>
        private void GetFollowUpAndPreceedingJobFor(JobDesc _check, out JobDesc _preceedingJob, out JobDesc _followUpJob) {

            _preceedingJob = null;
            _followUpJob = null;

            JobDesc[] jobs = CareerDesc.GetStoryJobs();

            foreach (JobDesc candidate in jobs) {

                if (candidate.m_preRequisite == _check.m_id) {

                    if (_followUpJob != null) {
                        Debug.LogWarning("Job is used as a prerequiste multiple times, do we care?");
                    }

                    _followUpJob = candidate;
                }
                if (_check.m_preRequisite == candidate.m_id) {

                    if (_preceedingJob != null) {
                        Debug.LogWarning("Job is has multiple predecessors, do we care?");
                    }

                    _preceedingJob = candidate;
                }
            }
        }

        /// <summary>
        /// One reported difference: Prop is the field name, and partA and partB are the part ids on
        /// each side, or "NONE" where a side has no part.
        /// </summary>
        public class Variance
        {
            public string Prop { get; set; }
            public string partA { get; set; }
            public string partB { get; set; }
        }

        /// <summary>
        /// Reads every public and non-public instance field of _specA's runtime type from both
        /// specs, so _specB must be of that type for GetValue to succeed. Single PartDesc fields
        /// are compared once. List fields are compared index by index up to the longer length.
        /// Example: lists [x, y] and [x] give one Variance for index 1, y against NONE.
        /// </summary>
        private List<Variance> CompareComputerSpecs(ComputerSpec _specA, ComputerSpec _specB) {

            List<Variance> variances = new List<Variance>();

            System.Reflection.FieldInfo[] theFields = _specA.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var field in theFields) {

                object variableA = field.GetValue(_specA);
                object variableB = field.GetValue(_specB);

                PartDesc partA = variableA as PartDesc;
                PartDesc partB = variableB as PartDesc;

                Variance differences;

                // Skips fields where neither side is a PartDesc. CompareParts then reports only
                // when the ids differ, so distinct objects with equal ids produce nothing.
                if (!(partA == null && partB == null)) {
                    if (!Equals(variableA, variableB)) {
                        differences = CompareParts(field.Name, partA, partB);
                        if (differences != null) {
                            variances.Add(differences);
                        }
                    }
                }

                List<PartDesc> firstPartDesc = variableA as List<PartDesc>;
                List<PartDesc> secondPartDesc = variableB as List<PartDesc>;

                // Slot lists are reduced to their m_desc parts so both list kinds share the index
                // comparison below; slot data is not compared.
                if (variableA is List<ComputerSpec.PartDescWithSlot>) {
                    firstPartDesc = ExtractPartDesc((List<ComputerSpec.PartDescWithSlot>)(variableA));
                }
                if (variableB is List<ComputerSpec.PartDescWithSlot>) {
                    secondPartDesc = ExtractPartDesc((List<ComputerSpec.PartDescWithSlot>)(variableB));
                }

                if (!(firstPartDesc == null && secondPartDesc == null)) {

                    // The loop runs to the longer list, and the shorter or null side supplies null
                    // parts for the extra indices.
                    int longestList = 0;

                    if (firstPartDesc != null) {
                        longestList = firstPartDesc.Count;
                    }
                    if (secondPartDesc != null && secondPartDesc.Count > longestList) {
                        longestList = secondPartDesc.Count;
                    }

                    for (int i = 0; i < longestList; i++) {

                        PartDesc currentPartA = null;
                        PartDesc currentPartB = null;

                        if (firstPartDesc != null && i < firstPartDesc.Count) {
                            currentPartA = firstPartDesc[i];
                        }
                        if (secondPartDesc != null && i < secondPartDesc.Count) {
                            currentPartB = secondPartDesc[i];
                        }

                        differences = CompareParts(field.Name, currentPartA, currentPartB);
                        if (differences != null) {
                            variances.Add(differences);
                        }
                    }
                }
            }
            return variances;
        }

        /// <summary>
        /// Compares by m_id, treating a null part as a null id. It returns null when the ids match,
        /// including when both parts are null, so callers add only real differences.
        /// </summary>
        private Variance CompareParts(string _name, PartDesc _partA, PartDesc _partB) {

            Variance variance = null;

            if (!Equals(_partA != null ? _partA.m_id : null, _partB != null ? _partB.m_id : null)) {

                variance = new Variance();
                variance.Prop = _name;

                if (_partA != null) {
                    variance.partA = _partA.m_id;
                } else {
                    variance.partA = "NONE";
                }

                if (_partB != null) {
                    variance.partB = _partB.m_id;
                } else {
                    variance.partB = "NONE";
                }
            }
            return variance;
        }



        private bool WillJobUseAReplacement(JobDesc _nextJob) {

            return false;
        }

        /// <summary>
        /// Keeps list order so indices line up with the other spec's list.
        /// </summary>
        private List<PartDesc> ExtractPartDesc(List<ComputerSpec.PartDescWithSlot> _list) {

            List<PartDesc> newList = new List<PartDesc>();

            foreach(ComputerSpec.PartDescWithSlot scanPart in _list) {
                newList.Add(scanPart.m_desc);
            }
            return newList;    
        }


        /// <summary>
        /// Every report line goes to the console and to the file; flushing each line keeps the file
        /// complete up to the last line written.
        /// </summary>
        private void OutputLine(string _line) {

            Debug.Log(_line);

            if (m_outputFile == null) {
                m_outputFile = File.CreateText(m_outputPath);
            }

            m_outputFile.WriteLine(_line);
            m_outputFile.Flush();
        }


        /// <summary>
        /// The order matters. The catalogue must be built before any CheckForMissingString call,
        /// and all lookups must finish before the unused loop, because that loop reads the flags
        /// the lookups set.
        /// </summary>
        private void CheckRandomObjectives() {

            // find all keys containing JOB
            List<string> allTermKeys = LocalizationManager.GetTermsList("DLC2RandomJob");

            foreach (string strKey in allTermKeys) {

                // ignore matches
                if (strKey.Contains("FirstName_") || strKey.Contains("LastName_") || strKey.Contains("JobDisplayRole_") || strKey.Contains("RandomJobRole_") || strKey.Contains("DO_NOT_TRANSLATE_MATCH") ||
                    strKey.Contains("Notes_") || strKey.Contains("Review_") || strKey.Contains("Email_") || strKey.Contains("Domain_") || strKey.Contains("Username_") || strKey.Contains("JobDisplayFullName_") ||
                    strKey.Contains("JobDisplayFirstName_") || strKey.Contains("ALLOBJECTIVES_PASSED") || strKey.StartsWith("DLC2RandomJob/Primary_") || strKey.StartsWith("DLC2RandomJob/Secondary_")) {
                } else {

                    // Trailing digits are removed so numbered variants share one stem. Example:
                    // "DLC2RandomJob/Foo_Primary_12" becomes "DLC2RandomJob/Foo_Primary_" and
                    // then, after Remove(0, 14), "Foo_Primary_". This assumes every key starts
                    // with the 14-character "DLC2RandomJob/".
                    System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"\d+$");
                    string result = string.Empty;
                    string matchKey = rgx.Replace(strKey, result);

                    // strip off the DLC2RandomJob Prefex
                    matchKey = matchKey.Remove(0, 14);

                    // Variants that strip to the same stem collapse into one entry.
                    if (!m_allJobStrings.ContainsKey(matchKey)) {
                        m_allJobStrings[matchKey] = false;
                    }
                }
            }

            OutputLine("============================= USED PRIMARY OBJECTIVE TYPES =============================");

            List<string> alreadyChecked = new List<string>();
            List<string> uniqueUsedPrimaryObjectives = new List<string>();
            List<string> uniqueUsedJobTypes = new List<string>();
            // dump out any used ones
            JobDesc[] randomJobs = CareerDesc.GetRandomJobs();

            // Gathers job types, objective ids and objective types from all random jobs, each
            // deduplicated in first-seen order with List.Contains; each new objective type is
            // printed as soon as it is seen.
            foreach (JobDesc job in randomJobs) {
                
                if (!uniqueUsedJobTypes.Contains(job.m_type.ToString())) {
                    uniqueUsedJobTypes.Add(job.m_type.ToString());
                }

                foreach (ObjectiveDesc obj in job.m_objectives) {

                    string keyId = obj.m_id;
                    if (!uniqueUsedPrimaryObjectives.Contains(keyId)) {
                        uniqueUsedPrimaryObjectives.Add(keyId);
                    }

                    string primaryObj = obj.m_type.ToString();
                    if (!alreadyChecked.Contains(primaryObj)) {
                        alreadyChecked.Add(primaryObj);
                        OutputLine(primaryObj);
                    }
                }
            }

            // Called here so its header and type list appear between the primary objective types
            // and the job types.
            List<string> alreadyCheckSecondaryObjectives = GetUniqueRandomHiddenObjectives();

            OutputLine("============================= USED JOB TYPES =============================");
            foreach (string jobType in uniqueUsedJobTypes) {
                OutputLine(jobType);
            }
           
            OutputLine("============================= MISSING STRINGS =============================");

            // check for missing primary objectives 
            foreach(string primaryObjType in alreadyChecked) {
                // Builds stems in the stripped catalogue form, for example type "Foo" gives
                // "Foo_Primary_".
                string check = primaryObjType + "_Primary_";
                CheckForMissingString(check);
            }

            // check for missing secondary objectives
            foreach (string secrondaryObjType in alreadyCheckSecondaryObjectives) {
                string check = secrondaryObjType + "_Secondary_";
                string failCheck = secrondaryObjType + "_HIDDENOBJECTIVE_FAILED_";
                CheckForMissingString(check);
                CheckForMissingString(failCheck);
            }

            // check for missing String checks
            foreach (string jobTypeType in uniqueUsedJobTypes) {
                string check = jobTypeType + "_PrimaryIntro_";
                CheckForMissingString(check);
                check = jobTypeType + "_SecondaryIntro_";
                CheckForMissingString(check);

                //Email_Subject_ segment
                check = jobTypeType + "Subject_";                
                CheckForMissingString(check);
            }

            OutputLine("============================= UNUSED STRINGS =============================");

            // Stems never looked up keep false and are reported as NOT USED; found stems go to the
            // console only.
            foreach (KeyValuePair<string, bool> entry in m_allJobStrings) {
                if (!entry.Value) {
                    OutputLine("NOT USED: " + entry.Key);
                } else {
                    Debug.Log("Used: " + entry.Key);
                }
            }

            List<string> uniqueHiddenObjectives = new List<string>();
            OutputLine("\n\n\n");
            OutputLine("============================= OBJECTIVES IDs USED IN RANDOM JOBS =============================");
            foreach (string usedObj in uniqueUsedPrimaryObjectives) {
                OutputLine(usedObj);
            }

            OutputLine("============================= UNUSED RANDOM OBJECTIVES IDs =============================");
            foreach (string hiddenObj in uniqueHiddenObjectives) {
                if (!uniqueUsedPrimaryObjectives.Contains(hiddenObj)) {
                    OutputLine(hiddenObj);
                }
            }

            Debug.LogError("===== OUTPUT COMPLETE =====");
        }


        /// <summary>
        /// Exact match against the stripped stems; a hit sets the flag to true so the unused report
        /// leaves it out. Repeated lookups are harmless.
        /// </summary>
        private void CheckForMissingString(string _lookUp) {

            if (!m_allJobStrings.ContainsKey(_lookUp)) {
                OutputLine("MISSING: " + _lookUp);
            } else {
                m_allJobStrings[_lookUp] = true;
                Debug.Log("Found string: " + _lookUp);
            }

        }

        /// <summary>
        /// Merges the three comma-separated hidden-objective id lists, resolves each distinct id
        /// with CareerDesc.GetObjective and returns the distinct objective types in first-seen
        /// order, printing each one under its own header.
        /// </summary>
        private List<string> GetUniqueRandomHiddenObjectives() {

            List<string> totalCollection = new List<string>();
            List<string> randomSecondaryObjectives = ITSupportJobConstants.s_randomHiddenObjectives.Split(',').ToList();
            List<string> randomSecondaryObjectives_Build = ITSupportJobConstants.s_randomHiddenObjectives_Build.Split(',').ToList();
            List<string> randomSecondaryObjectives_NoBudget = ITSupportJobConstants.s_randomHiddenObjectives_NoBudget.Split(',').ToList();

            totalCollection.AddRange(randomSecondaryObjectives);
            totalCollection.AddRange(randomSecondaryObjectives_Build);
            totalCollection.AddRange(randomSecondaryObjectives_NoBudget);

            // Clean up the atrings so they're not padded with spaces.
            for (int i = 0; i < totalCollection.Count; i++) {
                totalCollection[i] = totalCollection[i].Trim();
            }

            // Runs after trimming so " a" and "a" count as one id.
            totalCollection = totalCollection.Distinct().ToList();

            OutputLine("============================= ADDITIONAL USED SECONDARY OBJECTIVE TYPES =============================");
            List<string> alreadyChecked = new List<string>();

            foreach (string secondaryObj in totalCollection) {
                ObjectiveDesc obj = CareerDesc.GetObjective(secondaryObj, false);
                string type = obj.m_type.ToString();
                if (!alreadyChecked.Contains(type)) {
                    alreadyChecked.Add(type);
                    OutputLine(type);
                }
            }

            return alreadyChecked;
        }
    }
}
