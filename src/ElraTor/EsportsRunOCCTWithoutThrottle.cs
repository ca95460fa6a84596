/*
 * Objective met once OCCT has been run and the CPU load temperature is below the CPU's shutdown
 * temperature; generated PCs are left unchanged.
 */
using System;

namespace ElraTor {
    [Serializable]
    public class EsportsRunOCCTWithoutThrottle : Objective {
        public EsportsRunOCCTWithoutThrottle(ObjectiveDesc desc, Job forJob) : base(desc) {
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        }

        public override string GetTagContents(Job job) {
            return string.Empty;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            return save.GetCPULoadInternalTemp() < save.GetCPUShutdownTemp() && save.m_status.ranOCCT;
        }
    }
}
