/*
 * Objective requiring every colour-changeable LED on a booted PC to be static and black. Generated
 * PCs without any LED that allows both effect and colour changes are marked invalid for this job.
 */
using System;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsNoLightsObjective : Objective {
        public EsportsNoLightsObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
            LEDDriverConfig lEDDriverConfig = LEDDriverConfig.CreateForComputer(start);
            int compatibleLights = 0;
            foreach (string light in lEDDriverConfig.GetLights()) {
                foreach (LEDConfig item in lEDDriverConfig.GetConfig(light)) {
                    if (item.m_allowChangeEffect && item.m_allowChangeColour) {
                        compatibleLights++;
                    }
                }
            }

            // One LED that allows both changes is enough to keep the job.
            if (compatibleLights <= 0) {
                Debug.Log("EsportsNoLightsObjective:No compatible lights on this PC. Will discard.");
                finish.MarkJobInvalid(this);
            }
        }

        public override string GetTagContents(Job job) {
            return string.Empty;
        }

        /// <summary>
        /// Each channel must be at most 0.01, so (0.005, 0, 0) counts as black and (0.02, 0, 0)
        /// does not; alpha is not checked.
        /// </summary>
        private static bool IsBlack(ColorSerializable _colour) {
            if (_colour.m_r > 0.01f || _colour.m_g > 0.01f || _colour.m_b > 0.01f) {
                return false;
            }

            return true;
        }

        public override void UnlockReplaceableParts(ComputerSave save) {
            foreach (PartInstance allPart in save.GetAllParts()) {
                allPart.UnlockJob();
            }
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            if (!save.m_status.bootedToOS) {
                return false;
            }

            bool result = true;
            foreach (string light in save.m_software.m_LEDConfig.GetLights()) {
                foreach (LEDConfig item in save.m_software.m_LEDConfig.GetConfig(light)) {
                    // LEDs that cannot change colour are skipped, so they never fail the test.
                    if (item.m_allowChangeColour) {
                        if (item.m_effect != LEDEffect.STATIC) {
                            result = false;
                        }

                        if (!IsBlack(item.m_colour)) {
                            result = false;
                        }

                        // The break leaves only the inner loop; later lights are still visited,
                        // but result cannot become true again.
                        if (!result) {
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
