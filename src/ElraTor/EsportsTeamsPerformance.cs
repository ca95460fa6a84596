/*
 * Evaluates the player's current team, taken from the EsportsStoryDLC progression. It looks up
 * each competitor's persistent PC in the career status. A PC that cannot be found is logged and
 * skipped, and each one found goes to EvaluateSinglePC.
 */
using UnityEngine;

namespace ElraTor{
	public class EsportsTeamsPerformance : MonoBehaviour {
		public void EvaluateTeamPerformance () {
			// The player's current team is evaluated.
			var team = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.CurrentTeam;
			EvaluatePCs (team);
		}

		private void EvaluateSinglePC(ComputerSave _computer) {
		}

		private void EvaluatePCs (EsportsTeamDesc _team) {
			// go through each competitor and find their save PC
			for (int i = 0; i < _team.Competitors.Count; ++i) {
				EsportsCompetitorDesc competitor = _team.Competitors[i];
				bool didFail;
				ComputerSave pc = CareerStatus.Get ().GetPersistentPC (competitor.GamePC, out didFail);
				// The out flag, not a null check on pc, decides whether the PC was found.
				if (didFail) {
					Debug.LogWarning ("EsportsTeamPerformance:Unable to find a PC for: " + competitor.GamePC);
				} else {
					Debug.Log ("EvaluatePC for: " + competitor.GamePC);
					EvaluateSinglePC (pc);
				}
			}
		}
	}
}
