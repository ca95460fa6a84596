/*
 * Requires that a given game or program launches at startup from the PC's storage and that the
 * hardware meets a named requirements set. It works for both the esports and the IT support story.
 * The game ID and the requirements ID come from the first and second parameter lists. The
 * requirements description is looked up lazily and is not serialized, so it is fetched again after
 * loading. During IT support job generation, a PC that already fails the requirements is rejected.
 * A job that also uninstalls the same software is rejected too. Esports jobs are not conditioned.
 */
using UnityEngine;
using System;
using System.Linq;

namespace ElraTor
{
	/// <summary>
	/// Job objective - install and run the given software (i.e. it does no harm when launching the game)
	/// </summary>
	[System.Serializable]
	public class EsportsInstalledAndPlayableObjective : Objective
	{
		// the software required to play
		private string m_gameID;
		private string m_requirementsID;

		[System.NonSerialized]
		private ProgramRequirementsDesc m_requirements;

		public EsportsInstalledAndPlayableObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			// Missing parameters only log an error and return early, leaving the game ID or the
			// requirements ID null.
			if( m_desc.m_params.Count <= 0 )
			{
				Debug.LogError( "EsportsInstalledAndPlayableObjective:No software id listed: " + forJob.GetDesc().m_id );
				return;
			}

			m_gameID = m_desc.m_params[0];

			if(m_desc.m_params2.Count <= 0)
			{
				Debug.LogError("EsportsInstalledAndPlayableObjective:No requirements listed: " + forJob.GetDesc().m_id );
				return;
			}

			m_requirementsID = m_desc.m_params2[0];
		}

		public string GetRawSoftwareID()
		{
			return m_gameID;
		}

		/// <summary>
		/// Esports resolves the raw ID through the story's game list, IT support uses it as is, and
		/// any other mode returns "ERROR!".
		/// </summary>
		private string SoftwareID()
		{
			if (GameController.IsEsportsDLC())
			{
				var gameDesc			= SceneOnlySingleton<EsportsStoryDLC>.Instance.Games.GetGame(m_gameID);
				return gameDesc.ID;
			}
			else if (GameController.IsITSupportDLC())
			{
				return m_gameID;
			}

			return "ERROR!";
		}

		/// <summary>
		/// Static so other code can localise a software ID. Esports uses the game's own name, IT
		/// support uses the "WillItRun/" localisation key, and otherwise it returns null.
		/// </summary>
		public static string GetLocalisedSoftwareName(string _id)
		{
			if(GameController.IsEsportsDLC())
			{
				var gameDesc = SceneOnlySingleton<EsportsStoryDLC>.Instance.Games.GetGame(_id);
				return gameDesc.GetLocalisedName();
			}
			else if(GameController.IsITSupportDLC())
			{
				string gameDesc = "WillItRun/" + _id;
				return gameDesc.Localized();
			}

			return null;
		}

		private string GetLocalisedSoftwareName()
		{
			return GetLocalisedSoftwareName(m_gameID);
		}

		private ProgramRequirementsDesc Requirements
		{
			get
			{
				// Cached after the first successful lookup. A failed lookup stays null and is
				// retried and logged on each access.
				if(m_requirements == null)
				{
					m_requirements = CareerDesc.GetProgramRequirements(m_requirementsID);

					if(m_requirements == null)
					{
						Debug.LogWarning("EsportsInstalledAndPlayableObjective:Can't match requirements:" + m_requirementsID);
					}
				}

				return m_requirements;
			}
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{
			//
			// IT Support jobs: reject the start PC if it doesn't meet the software requirements, or if another objective uninstalls this software.
			//
			if (GameController.IsITSupportDLC())
			{
				// The start PC must already be able to run the software, otherwise the job is
				// discarded.
				if (!Requirements.Assess(start))
				{
					Debug.LogWarning("EsportsInstalledAndPlayableObjective:Rejecting PC, it cannot run the software already");
					finish.MarkJobInvalid(this );
					return;
				}

				// also, if there's an actual objective "Uninstall X software" for this software, fail the job.
                foreach ( Objective obj in job.GetObjectives() )
                {
                    if ( obj.GetObjectiveType() == Type.ITSUPPORT_DLC_UNINSTALL_SOFTWARE )
                    {
						ITSupportUninstallObjective uninstallObj = obj as ITSupportUninstallObjective;
						// IDs are compared case-insensitively, so an uninstall objective for the
						// same software in any case rejects the PC.
						if( uninstallObj != null && string.Equals( uninstallObj.GetRawSoftwareID(), m_gameID, StringComparison.OrdinalIgnoreCase ) )
                        {
							Debug.LogWarning("EsportsInstalledAndPlayableObjective:Rejecting PC, it has another objective to install this software: " + m_gameID);
							finish.MarkJobInvalid(this);
							return;
						}
                    }
                }
			}
		}

		public override void UnlockReplaceableParts( ComputerSave save )
		{
			// Only these part types become replaceable, i.e. the performance-related parts plus
			// lighting and case fans.
			UnlockReplaceableParts(save, new []
			{
				PartDesc.Type.CPU,
				PartDesc.Type.GPU,
				PartDesc.Type.RAM,
				PartDesc.Type.HDD,
				PartDesc.Type.SSD,
				PartDesc.Type.M2,
				PartDesc.Type.LIGHTING,
				PartDesc.Type.CASE_FAN});
		}

		public override string GetTagContents( Job job )
		{
			return GetLocalisedSoftwareName();
		}

		public override string GetDescription( Job job )
		{
			string key = "ERROR";

			if( GameController.IsEsportsDLC() )
            {
				key = "Objectives/ESPORTS_DLC_INSTALLED_AND_PLAYABLE";

				// The arena scene uses its own wording for the same objective.
				if(SceneOnlySingleton<EsportsStoryDLC>.Instance.IsCurrentSceneTheArena())
                {
					key = "Objectives/ESPORTS_DLC_INSTALLED_AND_PLAYABLE_ARENA";
				}
			}
			else if (GameController.IsITSupportDLC())
			{
				key = "Objectives/ITSUPPORT_DLC_INSTALLED_AND_PLAYABLE";
			}

			string msg = key.Localized();
			string desc = string.Format(msg, GetLocalisedSoftwareName());
			return desc;
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			// find at least one instance of the right software
			bool foundSoftware = false;
			// Null storage slots and drives without software or startup lists are skipped.
			foreach(PartInstance part in save.allStorageSlots)
			{
				if(part == null)
				{
					continue;
				}

				if(part.m_software != null)
				{
					if(part.m_software.m_programsAtStartup != null)
					{
						// This is reassigned for each drive, and the loop breaks as soon as one
						// drive lists the software at startup.
						foundSoftware = part.m_software.m_programsAtStartup.Contains(SoftwareID());
					}
				}
				if(foundSoftware)
				{
					break;
				}
			}

			if(!foundSoftware)
			{
				return false;
			}

			// the debug scene config can skip the requirements check
			bool runsOofOnHardware = GameController.IsITSupportDLC() && SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.IgnoreProgramRequirements;
			// When the debug scene config ignores requirements, finding the software is enough.
			if (runsOofOnHardware)
			{
				return true;
			}

			// test the save data against the requirements for this objective (e.g. install game x on an i3)
			return Requirements.Assess(save);
		}
	}
}
