/*
 * A scene component that exposes debug and build options. Every property except ExternalBetaBuild
 * returns a fixed value, whatever its serialized field holds. GetForcedStartDayAndTeam reports the
 * serialized forced start day and team. If a DebugTeamQuickStart object is in the scene, its
 * chosen day and team replace those values, and that object is then told to self-destruct.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace ElraTor {
	public class ESportsSceneConfig : MonoBehaviour {
		[SerializeField] private bool m_disableConfigForTestScenes;

		[SerializeField] private bool m_externalBetaBuild;

		[SerializeField] private bool m_startWithFullInventory;
		[SerializeField] private bool m_fastArenaFades;
		[SerializeField] private bool m_muteMusic;
		[SerializeField] private bool m_autoAcceptAllJobs;
		[SerializeField] private bool m_alwaysAllowDayEnd;
		[SerializeField] private bool m_alwaysDoHalfTimeDisaster;
		[SerializeField] private bool m_alwaysTriggerOptionalJobs;
		[SerializeField] private bool m_forceWonLeagueOnFinalMonday;
		[SerializeField] private bool m_instantPhoneMessageDelivery;

		[Header ("Easy Mode")]
		[SerializeField] private bool m_revealHiddenObjectivesCheatActive;

		[SerializeField] private int m_forcedStartDay = -1;
		[SerializeField] private string m_forceStartTeam = "TEAM_A_1";
		[SerializeField] private bool m_startInFastWork = true;
		[SerializeField] private bool m_showOnboarding = true;

		[SerializeField] private bool m_autoInstallAllSoftwareOnAllPCs = true;

		[SerializeField] private EsportsPlayerScoring.HappinessLevel m_forcedHappinessLevel = EsportsPlayerScoring.HappinessLevel.NOT_SET;


		public void GetForcedStartDayAndTeam(out int _day, out string _team) {
			_day = m_forcedStartDay;
			_team = m_forceStartTeam;

			// This is important for the story scenes only
			var sneakyDebugTeamQuickStart = FindObjectOfType<DebugTeamQuickStart> ();
			// FindObjectOfType returns null when no such object exists, and the serialized values
			// set above are then kept.
			if( sneakyDebugTeamQuickStart != null )
			{
				Debug.LogError ("EsportsSceneConfig:GetForcedStartDayAndTime:Found a Quick Start setting, so will use that:" + sneakyDebugTeamQuickStart.Chosen);

				// Both out values are copied from Chosen before SelfDestruct runs, so they stay
				// valid once the quick-start object is gone.
				_day = sneakyDebugTeamQuickStart.Chosen.m_day;
				_team = sneakyDebugTeamQuickStart.Chosen.m_team;
				sneakyDebugTeamQuickStart.SelfDestruct ();
			}
		}

		public bool FastArenaFades { get { return false; } }
		public bool ShowOnboarding { get { return true; } }
		public bool StartWithFullInventory { get { return false; } }
		public bool AutoAcceptAllJobs { get { return false; } }
		public bool AlwaysAllowDayEnd { get { return false; } }

		public bool AlwaysTriggerOptionalJobs { get { return false; } }
		public bool AlwaysDoHalfTimeDisaster { get { return false; } }
		public bool AutoInstallAllSoftware { get { return false; } }
		public bool InstantPhoneMessageDelivery { get { return false; } }

		public bool ExternalBetaBuild { get { return m_externalBetaBuild; } }

		public bool ForcedWonFinalLeague { get { return false; } }
		public EsportsPlayerScoring.HappinessLevel ForcedHappinessLevel { get { return EsportsPlayerScoring.HappinessLevel.NOT_SET; } }

		public bool ForceActiveRevealHiddenObjectivesCheat { get { return false; } }
		
		[UsedImplicitly]
		private void Awake() {
			if( m_disableConfigForTestScenes ) {
				return;
			}
		}
	}
}
