/*
 * Requires that the job's computer sits at a particular seated bench on the esports stage. The
 * description's 1-based target is converted to a bench ID once, in the constructor. The
 * satisfaction test looks up the job's stage workstation each time and compares its bench ID.
 */
using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Job objective - make sure that a particular computer is assigned to a sat bench
	/// </summary>
	[System.Serializable]
	public class EsportsCompetitorMustBeSatObjective : Objective
	{
		private Job m_ownerJob;
		private PerifBenchID m_benchID;

		public EsportsCompetitorMustBeSatObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_ownerJob = forJob;

			// The target is 1-based, so target 1 maps to SAT1 and target 3 to SAT1 plus 2.
			int benchIndex = (m_desc.GetTarget() - 1);
			m_benchID = (PerifBenchID)(PerifBenchID.SAT1 + benchIndex);
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{}

		public override string GetTagContents( Job job )
		{
			return string.Empty;
		}

		public override string GetDescription( Job job )
		{
			string key = "Objectives/ESPORTS_DLC_MUST_BE_SAT";
			string msg = string.Format(key.Localized(), m_desc.GetTarget());
			return msg;
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			ExtendedWorkStation workStation = SceneOnlySingleton<EsportsStoryDLC>.Instance.FindStageWorkStationForJob(m_ownerJob);
			if(workStation == null)
			{
				// No workstation is assigned to this job yet, so the objective cannot be met.
				return false;
			}
			return (workStation.m_benchID == m_benchID);
		}
	}
}
