/*
 * Objective met when the job's stage workstation exists, is an arena table, holds a running case,
 * and the saved PC has booted to the OS. It makes no changes to generated PCs.
 */
using System;

namespace ElraTor {
    [Serializable]
    public class EsportsPCOnStageObjective : Objective {
        private Job m_ownerJob;

        [NonSerialized]
        private ExtendedWorkStation m_extendedWorkStation;

        public EsportsPCOnStageObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
            m_ownerJob = forJob;
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        }

        public override string GetTagContents(Job job) {
            return string.Empty;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            // The workstation is looked up from the owning job stored at construction, not from
            // the job argument.
            ExtendedWorkStation extendedWorkStation = SceneOnlySingleton<EsportsStoryDLC>.Instance.FindStageWorkStationForJob(m_ownerJob);
            if (extendedWorkStation == null) {
                return false;
            }

            if (!extendedWorkStation.IsEsportsArenaTable()) {
                return false;
            }

            Case caseInSlot = extendedWorkStation.m_slot.GetCaseInSlot();
            // Unity's implicit object test also treats a destroyed case as absent.
            if (!caseInSlot || !caseInSlot.IsRunning()) {
                return false;
            }

            if (!save.m_status.bootedToOS) {
                return false;
            }

            return true;
        }
    }
}
