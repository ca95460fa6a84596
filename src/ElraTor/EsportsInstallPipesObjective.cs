/*
 * Requires that every water pipe in the customer's PC uses one specific pipe part. The constructor
 * logs an error when the ID is not a pipe part in the database. While the job is generated, a
 * start PC without water loops invalidates the job. Otherwise the finish PC's pipes are swapped
 * for the required pipe. The test needs at least one installed pipe, and every installed pipe must
 * match.
 */
using UnityEngine;

namespace ElraTor
{
	/// <summary>
	/// Job objective - make sure that the customer has pipe tubing in the case (with a particular pipe glow/colour/type)
	/// </summary>
	[System.Serializable]
	public class EsportsInstallPipesObjective : Objective
	{
		private string m_pipeId;

		public EsportsInstallPipesObjective( ObjectiveDesc desc, Job forJob ) : base( desc )
		{
			m_pipeId = desc.GetSingleParam(forJob);

			var pipePart = PartsDatabase.GetDesc(m_pipeId);
			// Only logged: construction continues with the unknown ID.
			if (pipePart == null || pipePart.m_type != PartDesc.Type.PIPES)
			{
				Debug.LogErrorFormat("EsportsInstallPipesObjective {0}: Part id '{1}' doesn't exist (or isn't a pipe)", forJob.GetDesc().m_id, m_pipeId);
			}
		}

		public override void ConditionRandomComputer( Job job, ComputerSave start, ComputerSave finish )
		{
			// reject a start PC that doesn't have any pipes
			if (start.m_loops == null || start.m_loops.Count <= 0)
			{
				Debug.Log("EsportsInstallPipesObjective:No pipes in this PC. Will discard.");
				finish.MarkJobInvalid(this);
				return;
			}

			PartInstance currPipes		= finish.GetPart(PartDesc.Type.PIPES);
			// The finish PC becomes the reference build, so it is given the required pipe.
			finish.ReplacePart(currPipes, new PartInstance(m_pipeId));			
		}

		public override string GetTagContents( Job job )
		{
			PartDescPipe pipeDesc = PartsDatabase.GetDesc(m_pipeId) as PartDescPipe;
			return pipeDesc.GetUIDescription();
		}

		public override bool TestSatisifiedBy( Job job, ComputerSave save )
		{
			// An empty pipe list fails, because the loop below alone would pass it.
			if(save.pipesInstalled.Length == 0)
			{
				return false;
			}

			foreach(WaterPipeSave pipeSave in save.pipesInstalled)
			{
				if(pipeSave.m_pipeDesc != m_pipeId)
				{
					return false;
				}
			}

			return true;
		}
	}
}
