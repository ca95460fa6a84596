/*
 * Objective met when the DLC progression data records the job as reformatted and the computer's
 * boot drive holds software.
 */
using System;

namespace ElraTor
{
	[Serializable]
	public class ITSupportRunReformatObjective : Objective
	{
		public ITSupportRunReformatObjective(ObjectiveDesc desc, Job forJob) : base(desc)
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
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().HasJobReformatted(job.GetId()))
			{
				// A recorded reformat alone is not enough: a missing boot drive, or one with null
				// software, fails the test.
				PartInstance drive = save.GetBiosConfig().GetBootDrive();
				
				if (drive != null)
				{
					return (drive.m_software != null);
				}
			}

			return false;
		}
	}
}
