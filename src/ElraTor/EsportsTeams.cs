/*
 * Loads the team table into a dictionary keyed by team id. It then calls Initialise on each team
 * with its key, which is how each EsportsTeamDesc gets its id. Teams are looked up by id, or by
 * scanning for the team whose competitors include a given competitor. Performance evaluation is
 * passed on to the EsportsTeamsPerformance component.
 */
using System.Collections.Generic;
using System.Linq;
using Txt = System.String;
using UnityEngine;
namespace ElraTor {
	public class EsportsTeams : MonoBehaviour {
		[SerializeField] private TextAsset m_teamData;
		[SerializeField] private EsportsTeamsPerformance m_performance;	

		private Dictionary <Txt, EsportsTeamDesc> m_teams;

		public Dictionary<Txt, EsportsTeamDesc>.ValueCollection GetTeamsIterator() {
			return m_teams.Values;
		}

		public void Initialise ()
		{
			m_teams = HTMLTableReader.GetContents<EsportsTeamDesc> (m_teamData);

				foreach (var teamIterator in m_teams) {
					teamIterator.Value.Initialise(teamIterator.Key);
				}

		}

		public EsportsTeamDesc GetTeam(Txt _id, bool _showError = true) {
			// A missing id returns null, and logs a warning unless _showError is false.
			if (!m_teams.ContainsKey (_id)) {
				if (_showError) {
					Debug.LogWarning ("EsportsTeams:GetTeam:Unable to find Team for: " + _id);
				}
				return null;
			}
			return m_teams [_id];
		}

		public void EvaluateTeamPerformance() {
			m_performance.EvaluateTeamPerformance ();
		}

		public EsportsTeamDesc GetTeamFromCompetitor(EsportsCompetitorDesc _competitor) {
			foreach (var team in m_teams) {
				// The first team in dictionary order whose competitors contain the competitor is
				// returned.
				if (team.Value.Competitors.Contains (_competitor)) {
					return team.Value;
				}
			}
			return null;
		}
	}

}
