/*
 * Spills a cleanable liquid on the job's stage workstation and completes the objective only once
 * it is cleaned. Tick creates the spill exactly once, as soon as the esports story can find a
 * workstation for the owning job. Until then it retries on each tick. The satisfaction test fails
 * until the spill exists. After that it passes only when the workstation reports the object
 * cleaned up. Otherwise it triggers the cleaning tutorial popup.
 */
using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Job objective - create a liquid spill (e.g. bottle of coke) that must be cleaned up before completion
	/// </summary>
	[System.Serializable]
	public class EsportsCleanLiquidObjective : Objective
	{
		private Job m_ownerJob;
		/// <summary>
		/// Set by Tick once the spill exists; it guards against creating a second spill.
		/// </summary>
		private bool m_createdSpill;

		public EsportsCleanLiquidObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_ownerJob = forJob;
		}

		public override void FinaliseObjective()
		{
			base.FinaliseObjective();
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{}

		public override string GetTagContents( Job job )
		{
			return string.Empty;
		}

		public override void Tick()
		{
			base.Tick();

			if(!m_createdSpill)
			{
				ExtendedWorkStation workStation = SceneOnlySingleton<EsportsStoryDLC>.Instance.FindStageWorkStationForJob(m_ownerJob);
				// No stage workstation yet, so the spill is retried on a later tick.
				if(workStation == null)
				{
					return;
				}

				workStation.CreateCleanableObject(1);
				m_createdSpill = true;
			}
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			if(!m_createdSpill)
			{
				return false;
			}

			var context					= SceneOnlySingleton<EsportsStoryDLC>.Instance;

			ExtendedWorkStation workStation = context.FindStageWorkStationForJob(m_ownerJob);
			if(workStation != null && workStation.IsObjectCleanedUp())
			{
				return true;
			}
			else
			{
				// This runs on every failing test once the spill exists, so the popup trigger can
				// fire repeatedly.
				context.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_POPUP_CLEANINGJOB, false);
			}

			return false;
		}
	}
}
