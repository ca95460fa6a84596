/*
 * Loads cheat-buy rows from an HTML table asset into a dictionary keyed by each row's Id. It then
 * answers lookups by id, by week, and by team and week. Initialise must run before any query,
 * because every query reads the dictionary it fills. GetEntriesByCurrentJobsDLC2 pairs each story
 * job in the career status with the entry of the same id. It marks that entry as given, so later
 * calls skip it, and returns only the newly given entries.
 */
using System.Collections.Generic;
using Txt = System.String;
using UnityEngine;

namespace ElraTor {
	public class ESportsCheatBuy : MonoBehaviour {
		[SerializeField] private TextAsset m_CheatBuyFile;
		private Dictionary<Txt, ESportsCheatBuyDesc> m_cheatEntries;//key is the Id in the desc

		public void Initialise () {
			m_cheatEntries = HTMLTableReader.GetContents<ESportsCheatBuyDesc> (m_CheatBuyFile);
		}

		public ESportsCheatBuyDesc GetCheatBuyEntryFromId (Txt Id) {
			if (m_cheatEntries.ContainsKey(Id)) {
				return m_cheatEntries[Id];
			}

			return null;
		}

		/// <summary>
		/// A found entry is returned only when its week also matches. An entry for week 3 asked for
		/// with week 2 gives null.
		/// </summary>
		public ESportsCheatBuyDesc GetCheatBuyInTargetWeek (int weekNum, Txt Id) {
			ESportsCheatBuyDesc entry = GetCheatBuyEntryFromId(Id);

			if (entry == null || entry.m_weekNum != weekNum) {
				return null;
			}

			return entry;
		}

		public List<ESportsCheatBuyDesc> GetWeekEntriesByWeek(int weekNum, bool showError = true) {
			List<ESportsCheatBuyDesc> entries = new List<ESportsCheatBuyDesc>();
			foreach (var kvp in m_cheatEntries) {
				if (kvp.Value.m_weekNum == weekNum) {
					entries.Add (kvp.Value);
				}
			}

			// No match gives null rather than an empty list, so callers must check for null. The
			// showError parameter is not read.
			if (entries.Count == 0) {
				return null;
			}

			return entries;
		}

		public List<ESportsCheatBuyDesc> GetWeekEntriesByTeam(Txt teamId, int weekNum, bool showError = true) {
			List<ESportsCheatBuyDesc> entries = new List<ESportsCheatBuyDesc>();

			foreach (var kvp in m_cheatEntries) {
				if (kvp.Value.m_teamId == teamId && kvp.Value.m_weekNum == weekNum ) {
					entries.Add (kvp.Value);
				}
			}

			if (entries.Count == 0) {
				return null;
			}

			return entries;
		}

		public List<ESportsCheatBuyDesc> GetEntriesByCurrentJobsDLC2() {
			List<ESportsCheatBuyDesc> entries = new List<ESportsCheatBuyDesc> ();
			List<Txt> jobIdStrings = new List<Txt> ();
			foreach (var job in CareerStatus.Get ().GetJobs()) {
				if (job.GetDesc ().m_isStory) {
					jobIdStrings.Add (job.GetDesc ().m_id);
				}
			}
			foreach (var jobId in jobIdStrings) {
				bool foundCheatBuy = false;
				foreach(var kvp in m_cheatEntries) {
					// The match ignores case, so a job id "job_1" finds the entry with Id "JOB_1".
					if (string.Equals (kvp.Value.m_id, jobId, System.StringComparison.OrdinalIgnoreCase)) {
						foundCheatBuy = true;
						if (kvp.Value.m_alreadyGiven) {
							Debug.Log ("CheatBuy:Parts have already been given for this job: " + jobId);
							// The dictionary's keys are compared with case, so more than one entry
							// can match here. The skip moves on to the next matching entry that
							// has not been given yet.
							continue;
						}

						kvp.Value.m_alreadyGiven = true;
						entries.Add (kvp.Value);
						Debug.Log ("CheatBuy:Buying parts for job: " + jobId);
						// The break means at most one entry is given per job on each call.
						break;
					}
				}
				if (!foundCheatBuy) {
					Debug.LogWarning ("CheatBuy:Unable to find cheat buy entry for job: " + jobId);
				}
			}

			return entries;
		}
	}
}
