/*
 * Light-installing objective that, on a generated PC, lowers the inherited required count m_number
 * to the number of LEDs allowing both effect and colour changes.
 */
using System;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsObjectiveChangeLights : InstallLightsObjective {
        public EsportsObjectiveChangeLights(ObjectiveDesc desc, Job forJob) : base(desc, forJob) {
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

            // A request for 4 lights on a PC with 2 such lights becomes 2. A PC with none drops
            // the count to 0 rather than invalidating the job.
            if (compatibleLights < m_number) {
                Debug.Log("EsportsObjectiveChangeLights:ConditionRandomComputer:PC does not have enough lightable components, dropping the requested count.");
                m_number = compatibleLights;
            }
        }
    }
}
