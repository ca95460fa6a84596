/*
 * Objective met once the IT support DLC's progression data, looked up by job ID, records the job's
 * network as analysed. The computer setup steps do nothing and the tag text is empty.
 */
using System;

namespace ElraTor
{
	[Serializable]
	public class ITSupportRunNetworkAnalyseObjective : Objective
	{
		public ITSupportRunNetworkAnalyseObjective(ObjectiveDesc desc, Job forJob) : base(desc)
		{
		}

		public override void ConditionComputer(ComputerSave save)
		{

		}

		public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
		{

		}

		public override string GetTagContents(Job job)
		{
			return string.Empty;
		}

		public override bool TestSatisifiedBy(Job job, ComputerSave save)
		{
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().HasJobNetworkAnalysed(job.GetId()))
			{
				return true;
			}

			return false;
		}
	}
}
