/*
 * Requires that a specific peripheral part is installed at the job's workstation, in either the
 * esports or the IT support story. The constructor resolves the peripheral type from the first
 * parameter and takes the exact part ID from the second parameter list. If either is malformed,
 * the objective is flagged as badly set up. The description then shows an error text and the test
 * always passes. Otherwise the test finds the job's workstation for the active DLC and compares
 * the installed peripheral of that type with the required ID.
 */
using UnityEngine;
using System;

namespace ElraTor
{
	/// <summary>
	/// Job objective -  has the right peripheral installed (e.g. the right mouse, headphones, keyboard etc)
	/// </summary>
	[System.Serializable]
	public class EsportsHasSpecificPeripheralObjective : Objective
	{
		private Job m_ownerJob;

		[System.NonSerialized]
		private ExtendedWorkStation m_workStation;

		private string m_partId;
		private PartDesc.Type m_peripheralType;

		/// <summary>
		/// Set when the parameters cannot be parsed; it makes the description show an error and the
		/// test auto-pass.
		/// </summary>
		private bool m_badSetUp = false;

		public EsportsHasSpecificPeripheralObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_ownerJob = forJob;

			bool foundPeripheralType = false;
			// The type is matched case-insensitively by position in s_typeNames, so the index
			// found is cast straight to PartDesc.Type.
			for(int i = 0; i < PartDesc.s_typeNames.Length; i++)
			{
				if(string.Equals(desc.m_params[0], PartDesc.s_typeNames[i], StringComparison.OrdinalIgnoreCase))
				{
					m_peripheralType = (PartDesc.Type)i;
					foundPeripheralType = true;
					break;
				}
			}

			if(!foundPeripheralType)
			{
				Debug.LogWarningFormat("EsportsHasSpecificPeripheralObjective:Unable to match peripheral [{0}] in [{1}]", desc.m_params[0], desc.m_id);
				m_badSetUp = true;
				return;
			}

			// Exactly one non-empty part ID is needed; zero or several entries mark the setup as
			// bad.
			if (desc.m_params2.Count != 1 || string.IsNullOrEmpty(desc.m_params2[0]))
			{
				Debug.LogErrorFormat("EsportsHasSpecificPeripheralObjective:Incorrect number of parameters for this objective [{0}]", desc.m_id);
				m_badSetUp = true;
				return;
			}
			else
			{
				m_partId = desc.m_params2[0];
			}
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{}

		public override string GetTagContents( Job job )
		{
			return string.Empty;
		}

		public override string GetDescription( Job job )
		{
			if(m_badSetUp)
			{
				string notSetUp = "ESPORTS_DLC_HAS_SPECIFIC_PERIPHERAL HAS ERRORS. MUST FIX";
				return notSetUp;
			}

			string key = "Objectives/ESPORTS_DLC_HAS_SPECIFIC_PERIPHERAL";
			string peripheralType = "PeripheralNames/" + m_peripheralType;
			// The peripheral type's enum name forms the localisation key, e.g. "PeripheralNames/"
			// followed by the type name. The part name comes from the parts database entry's UI
			// name.
			string msg = string.Format(key.Localized(), peripheralType.Localized(), PartsDatabase.GetDesc(m_partId).m_uiName);
			return msg;
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			if(m_badSetUp)
			{
				Debug.LogWarning("EsportsHasSpecificPeripheralObjective:TestSatisfiedBy:There were setup issues with this objective (check Console) so auto-passing. This needs fixed.");
				return true;
			}

			ExtendedWorkStationBase workStation = null;

			if(GameController.IsEsportsDLC())
			{
				workStation				= SceneOnlySingleton<EsportsStoryDLC>.Instance.FindStageWorkStationForJob(m_ownerJob);
			}
			else if(GameController.IsITSupportDLC())
			{
				workStation				= SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.FindOffsiteWorkStationForJob(m_ownerJob as ITSupportJob);
			}

			// The workstation stays null when neither DLC is active or no workstation is assigned,
			// and the test then fails.
			if(workStation == null)
			{
				return false;
			}

			string installedPartId		= workStation.GetPeripheralID(m_peripheralType);
			return (installedPartId == m_partId);
		}
	}
}
