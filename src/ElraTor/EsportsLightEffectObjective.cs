/*
 * Objective requiring a PC's LEDs to run the lighting effect named in the objective's single
 * parameter, either on a minimum number of lights or, when the target is -1, on all of them.
 * ConditionRandomComputer fits that count to the lights a generated PC can actually change.
 * TestSatisifiedBy then counts matching LEDs on the booted computer. The description and tag text
 * are built from the same effect and count.
 */
using System;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsLightEffectObjective : Objective {
        private bool m_anyType;
        /// <summary>
        /// COUNT marks that no specific effect is set; it stays when the parameter is ANY or
        /// unrecognised.
        /// </summary>
        private LEDEffect m_targetEffect = LEDEffect.COUNT;
        /// <summary>
        /// -1 means every light must match; any other value is the minimum number of matching LEDs.
        /// </summary>
        private int m_minLights = -1;

        public EsportsLightEffectObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
            string singleParam = desc.GetSingleParam(forJob);
            if (string.Equals(singleParam, "STATIC", StringComparison.OrdinalIgnoreCase)) {
                m_targetEffect = LEDEffect.STATIC;
            } else if (string.Equals(singleParam, "BREATHE", StringComparison.OrdinalIgnoreCase)) {
                m_targetEffect = LEDEffect.BREATHE;
            } else if (string.Equals(singleParam, "FLASH", StringComparison.OrdinalIgnoreCase)) {
                m_targetEffect = LEDEffect.FLASH;
            } else if (string.Equals(singleParam, "RAINBOW", StringComparison.OrdinalIgnoreCase)) {
                m_targetEffect = LEDEffect.RAINBOW;
            } else if (string.Equals(singleParam, "RAMP", StringComparison.OrdinalIgnoreCase)) {
                m_targetEffect = LEDEffect.RAMP;
            } else if (string.Equals(singleParam, "ANY", StringComparison.OrdinalIgnoreCase)) {
                m_anyType = true;
            } else {
                Debug.LogWarningFormat("EsportsLightEffectObjective:Unknown effect [{0}] in [{1}]", new object[] {
                    desc.m_params[0],
                    desc.m_id
                });
            }

            m_minLights = desc.GetTarget();
            // With ANY every light matches, so a demand for all lights of any type would always be
            // met.
            if (m_anyType && m_minLights == -1) {
                Debug.LogWarningFormat("EsportsLightEffectObjective:It does not make sense to ask for ALL lights to be ANY type [{0}]", new object[] {
                    desc.m_id
                });
            }
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
            LEDDriverConfig lEDDriverConfig = LEDDriverConfig.CreateForComputer(start);
            int usableLights = 0;
            foreach (string light in lEDDriverConfig.GetLights()) {
                foreach (LEDConfig item in lEDDriverConfig.GetConfig(light)) {
                    // STATIC or ANY counts every LED entry; other effects count only entries that
                    // allow the effect to be changed.
                    if (m_targetEffect == LEDEffect.STATIC || m_anyType) {
                        usableLights++;
                    } else if (item.m_allowChangeEffect) {
                        usableLights++;
                    }
                }
            }

            // A positive target with no usable lights cannot be met, so the job is marked invalid
            // instead of having its target clamped.
            if (m_minLights >= 1 && usableLights == 0) {
                Debug.Log("EsportsLightEffectObjective:No compatible lights on this PC. Will discard.");
                finish.MarkJobInvalid(this);
                return;
            }

            // Clamps the target down: a target of 5 on a PC with 3 usable lights becomes 3. A
            // target of -1 is never clamped.
            if (m_minLights > usableLights) {
                Debug.Log("EsportsLightEffectObjective:More lights required than this PC can handle. Dropping the target count.");
                m_minLights = usableLights;
            }
        }

        public override void UnlockReplaceableParts(ComputerSave save) {
            foreach (PartInstance allPart in save.GetAllParts()) {
                allPart.UnlockJob();
            }
        }

        public override string GetTagContents(Job job) {
            return GetEffectNameLocalised();
        }

        private string GetEffectNameLocalised() {
            string stringId = "Lighting/" + m_targetEffect;
            return stringId.Localized();
        }

        public override string GetDescription(Job job) {
            string result = "";
            if (m_anyType) {
                string stringId = "Objectives/ESPORTS_DLC_LIGHTING_EFFECT_ANY";
                result = string.Format(stringId.Localized(), m_minLights);
            } else if (m_minLights == -1) {
                string stringId = "Objectives/ESPORTS_DLC_LIGHTING_EFFECT_ALL";
                result = string.Format(stringId.Localized(), GetEffectNameLocalised());
            } else {
                string stringId = "Objectives/ESPORTS_DLC_LIGHTING_EFFECT_MIN";
                result = string.Format(stringId.Localized(), m_minLights, GetEffectNameLocalised());
            }

            return result;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            // An unbooted PC never satisfies the objective.
            if (!save.m_status.bootedToOS) {
                return false;
            }

            int matchingLights = 0;
            bool allMatch = true;
            foreach (string light in save.m_software.m_LEDConfig.GetLights()) {
                foreach (LEDConfig item in save.m_software.m_LEDConfig.GetConfig(light)) {
                    if (item.m_effect == m_targetEffect || m_anyType) {
                        matchingLights++;
                    } else {
                        allMatch = false;
                    }
                }
            }

            // In the all-lights case a single mismatch fails it; with no LEDs at all, allMatch
            // stays true.
            if (m_minLights == -1) {
                return allMatch;
            }

            // A target of 0 is met by any booted PC.
            if (matchingLights >= m_minLights) {
                return true;
            }

            return false;
        }
    }
}
