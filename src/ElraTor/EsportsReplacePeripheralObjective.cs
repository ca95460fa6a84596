/*
 * Objective that hides one peripheral on the job's workstation and is met when the player puts it
 * back, or, for monitors, when the monitor is swapped. Tick finds the workstation through
 * whichever of the Esports or IT Support stories is active. It hides the peripheral once, then
 * tracks the monitor slot's changed flag. TestSatisifiedBy looks up the workstation the same way
 * and reads either the peripheral's visibility or the tracked flag.
 */
using System;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsReplacePeripheralObjective : Objective {
        private Job m_ownerJob;

        private PartDesc.Type m_peripheralType;

        [NonSerialized]
        private MonitorPerifSlot m_monitorSlot;

        private bool m_monitorSwapped;

        private bool m_doneSetUp;

        public EsportsReplacePeripheralObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
            m_ownerJob = forJob;
            bool matched = false;
            // Matches the first parameter, ignoring case, against PartDesc.s_typeNames and uses
            // the matching index as the type; with no match, the type keeps its default value.
            for (int i = 0; i < PartDesc.s_typeNames.Length; i++) {
                if (string.Equals(desc.m_params[0], PartDesc.s_typeNames[i], StringComparison.OrdinalIgnoreCase)) {
                    m_peripheralType = (PartDesc.Type)i;
                    matched = true;
                    break;
                }
            }

            if (!matched) {
                Debug.LogWarningFormat("EsportsReplacePeripheralObjective:Unable to match peripheral [{0}] in [{1}]", new object[] {
                    desc.m_params[0],
                    desc.m_id
                });
            }
        }

        public override void FinaliseObjective() {
            base.FinaliseObjective();
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        }

        public override string GetTagContents(Job job) {
            return string.Empty;
        }

        public override string GetDescription(Job job) {
            string stringId = "Objectives/ESPORTS_DLC_REPLACE_PERIPHERAL";
            string peripheralNameId = "PeripheralNames/" + m_peripheralType;
            string result = string.Format(stringId.Localized(), peripheralNameId.Localized());
            return result;
        }

        private void CheckMonitorSlot(ExtendedWorkStationBase _workStation) {
            // Looks up the slot only when none is cached, and on success resets the slot's changed
            // flag so that only changes made after setup count.
            if (!(m_monitorSlot != null)) {
                m_monitorSlot = _workStation.GetPeripheralSlot(PartDesc.Type.Monitors) as MonitorPerifSlot;
                if (m_monitorSlot == null) {
                    Debug.LogError("EsportsReplacePeripheralObjective:Unable to find a monitor in the slot, objective will not work.");
                } else {
                    m_monitorSlot.ResetMonitorChangedFlag();
                }
            }
        }

        public override void Tick() {
            base.Tick();
            ExtendedWorkStationBase extendedWorkStationBase = null;
            if (GameController.IsEsportsDLC()) {
                extendedWorkStationBase = SceneOnlySingleton<EsportsStoryDLC>.Instance.FindStageWorkStationForJob(m_ownerJob);
            } else if (GameController.IsITSupportDLC()) {
                extendedWorkStationBase = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.FindOffsiteWorkStationForJob(m_ownerJob as ITSupportJob);
            }

            // Setup is retried on every tick until a workstation is found; the error is logged
            // only when ShouldShowAllErrors allows it.
            if (!m_doneSetUp) {
                if (extendedWorkStationBase == null) {
                    if (EsportsStoryDLC.ShouldShowAllErrors()) {
                        Debug.LogError("EsportsReplacePeripheralObjective:Unable to find workstation, check for PC errors/warnings in the console: " + m_ownerJob.GetDesc().m_id);
                    }
                } else {
                    extendedWorkStationBase.HidePerhipheral(m_peripheralType);
                    CheckMonitorSlot(extendedWorkStationBase);
                    m_doneSetUp = true;
                }
            } else if (m_peripheralType == PartDesc.Type.Monitors) {
                // m_monitorSlot is not serialised, so after a load with setup already done it is
                // null here; the slot is looked up again and the monitor is treated as swapped.
                if (m_monitorSlot == null) {
                    CheckMonitorSlot(extendedWorkStationBase);
                    m_monitorSwapped = true;
                    return;
                }

                bool previouslySwapped = m_monitorSwapped;
                m_monitorSwapped = m_monitorSlot.GetMonitorChangedFlag();
                // Shows the display only on the tick where the flag turns true, not on every tick
                // while it stays true.
                if (m_monitorSwapped && m_monitorSwapped != previouslySwapped && extendedWorkStationBase != null) {
                    extendedWorkStationBase.ShowDisplayOnMonitor(true);
                }
            }
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            ExtendedWorkStationBase extendedWorkStationBase = null;
            if (GameController.IsEsportsDLC()) {
                extendedWorkStationBase = SceneOnlySingleton<EsportsStoryDLC>.Instance.FindStageWorkStationForJob(m_ownerJob);
            } else if (GameController.IsITSupportDLC()) {
                extendedWorkStationBase = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.FindOffsiteWorkStationForJob(m_ownerJob as ITSupportJob);
            }

            if (extendedWorkStationBase == null) {
                return false;
            }

            if (m_peripheralType == PartDesc.Type.Monitors) {
                // Monitors use the flag kept by Tick instead of visibility.
                return m_monitorSwapped;
            }

            // Other peripherals pass once the workstation shows them again.
            if (extendedWorkStationBase.IsPeripheralVisible(m_peripheralType)) {
                return true;
            }

            return false;
        }
    }
}
