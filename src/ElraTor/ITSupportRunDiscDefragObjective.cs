/*
 * Disc defrag objective that leaves the computers unchanged. It is satisfied only once the story
 * DLC's additional job data reports this job's id as defragmented, so completion depends on that
 * recorded state, not on the saved computer.
 */
using System;

namespace ElraTor
{
    [Serializable]
    public class ITSupportRunDiscDefragObjective : Objective
    {
        public ITSupportRunDiscDefragObjective(ObjectiveDesc desc, Job forJob) : base(desc) {}

        public override void ConditionComputer(ComputerSave save) {}

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {}

        public override string GetTagContents(Job job)
        {
            return string.Empty;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetAdditionalJobData().HasJobDiscDefraged(job.GetId()))
            {
                return true;
            }

            return false;
        }
    }
}
