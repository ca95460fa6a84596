/*
 * Overclock objective whose target clock lies a given percentage of the way from the current clock
 * to the part's maximum. FinaliseObjective picks the CPU or GPU calculation, which reads the job's
 * computer and its BIOS settings, and stores the result in the inherited m_targetClockspeed.
 */
using System;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsObjectiveOverclockPercentMaximum : OverclockObjective {
        private float m_targetMultiplier;

        public EsportsObjectiveOverclockPercentMaximum(ObjectiveDesc desc, Job forJob) : base(desc, forJob) {
            // A target of 50 gives a multiplier of 0.5.
            m_targetMultiplier = (float)desc.GetTarget() / 100f;
        }

        public override void UnlockReplaceableParts(ComputerSave save) {
            base.UnlockReplaceableParts(save);
        }

        protected override int CalculateTargetCPUSpeed(ComputerSave _computer, float _targetMultiplier) {
            if (_computer.cpuID == null) {
                Debug.LogWarning("EsportsObjectiveOverclockPercentMaximum:No CPU found. This should never happen in the real game, probably the result of jumping ahead in time");
                return 0;
            }

            PartDescCPU partDescCPU = _computer.cpuID.GetPart() as PartDescCPU;
            int cPUSpeed = _computer.GetBiosConfig().GetCPUSpeed();
            int headroom = partDescCPU.m_maxFreqMhz;
            headroom -= cPUSpeed;
            // Clamped at zero, so a part already past its maximum keeps its current speed as the
            // target.
            headroom = Mathf.Max(0, headroom);
            // For a maximum of 4000 MHz, a current speed of 3600 and a multiplier of 0.5: headroom
            // 400, boost 200, target 3800. The int cast drops any fraction.
            int boost = (int)((float)headroom * _targetMultiplier);
            return boost + cPUSpeed;
        }

        protected override int CalculateTargetGPUSpeed(ComputerSave _computer, float _targetMultiplier) {
            PartInstance gPU = _computer.GetGPU();
            // The GPU path applies the same formula, using the BIOS GPU clock and the part's
            // maximum core clock.
            if (gPU != null && gPU.GetPart() is PartDescGPU partDescGPU) {
                int gpuClock = _computer.GetBiosConfig().m_gpuClock;
                int headroom = partDescGPU.m_maxCoreClockFreq - gpuClock;
                headroom = Mathf.Max(0, headroom);
                int boost = (int)((float)headroom * _targetMultiplier);
                return boost + gpuClock;
            }

            Debug.LogError("EsportsObjectiveOverclockPercentMaximum:CalculateTargetGPUSpeed:Unable to find a GPU, is there a ReplaceGPU objective too? " + m_ownerJob.GetDesc().m_id);
            return 0;
        }

        public override void FinaliseObjective() {
            ComputerSave computer = m_ownerJob.GetComputer();
            if (computer == null) {
                Debug.LogErrorFormat("EsportsObjectiveOverclockPercentMaximum:FinaliseObjectve:Unable to find a computer for [{0}], this objective will not work correctly. ", new object[] {
                    m_ownerJob.GetDesc().m_id
                });
                // With no computer, the target is set to 0.
                m_targetClockspeed = 0;
                return;
            }

            m_targetClockspeed = IsForCPU(this) ? CalculateTargetCPUSpeed(computer, m_targetMultiplier) : CalculateTargetGPUSpeed(computer, m_targetMultiplier);
        }
    }
}
