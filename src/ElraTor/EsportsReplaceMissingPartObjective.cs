/*
 * Objective that strips parts of one type from a job's computer and requires the player to fit
 * replacements. ConditionComputer removes the parts, and ConditionRandomComputer rejects generated
 * PCs that lack the part. TestSatisifiedBy counts fitted parts that qualify as replacements and
 * compares that count with the required quantity. The description switches to a plural form when
 * more than one part is needed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsReplaceMissingPartObjective : Objective {
        private PartDesc.Type m_partType;

        private int m_quantity = 1;

        public EsportsReplaceMissingPartObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
            string singleParam = desc.GetSingleParam(forJob);
            m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(() => string.Empty, PartDesc.s_typeNames, m_desc.GetSingleParam(forJob, ref m_invalid));
            m_quantity = desc.GetTarget();
            // A target of 0 is read as one part.
            if (m_quantity == 0) {
                m_quantity = 1;
            }
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
            // Works on the finish state: a PC without the part type is marked invalid; otherwise
            // the part is swapped for a new instance with the same part id.
            PartInstance part = finish.GetPart(m_partType);
            if (part == null) {
                finish.MarkJobInvalid(this);
            } else {
                finish.ReplacePart(part, new PartInstance(part.GetPartId()));
            }
        }

        private static void RemovePartsFromSave(ComputerSave _save, PartDesc.Type _partType) {
            switch (_partType) {
                case PartDesc.Type.GPU:
                    // Empties every PCI slot, not only the GPU's.
                    _save.pciSlots = new PartInstance[0];
                    break;
                // Storage clears both the M.2 slots and the other storage slots.
                case PartDesc.Type.HDD:
                    _save.m2Slots = new PartInstance[0];
                    _save.storageSlots = new PartInstance[0];
                    break;
                case PartDesc.Type.CPU:
                    _save.cpuID = null;
                    break;
                case PartDesc.Type.CASE_FAN:
                    // Case fan slots are set to null in place, so the array keeps its length.
                    for (int i = 0; i < _save.caseFanSlots.Length; i++) {
                        _save.caseFanSlots[i] = null;
                    }

                    break;
                case PartDesc.Type.PSU:
                    _save.psuID = null;
                    break;
                case PartDesc.Type.RAM:
                    _save.ramSlots = new PartInstance[0];
                    break;
                case PartDesc.Type.AIR_COOLER:
                    // Removing the cooler also clears the thermal paste flag.
                    _save.thermalPasteApplied = false;
                    _save.cpuCoolerID = null;
                    break;
                // Other types log a warning and remove nothing.
                default:
                    Debug.LogWarningFormat("EsportsReplaceMissingPartObjective:Unsupported Part Type [{0}], speak to Tobias and he will add this.", new object[] {
                        _partType
                    });
                    break;
            }
        }

        public override void UnlockReplaceableParts(ComputerSave save) {
            UnlockReplaceableParts(save, m_partType);
        }

        public override void ConditionComputer(ComputerSave save) {
            RemovePartsFromSave(save, m_partType);
        }

        private string PartNameLocalised() {
            string stringId = "PartTypes/" + PartDesc.s_typeNames[(int)m_partType];
            return stringId.Localized();
        }

        public override string GetTagContents(Job job) {
            return PartNameLocalised();
        }

        public override string GetDescription(Job job) {
            string stringId = "Objectives/ESPORTS_DLC_REPLACE_MISSING_PART";
            string arg = PartNameLocalised();
            string result = string.Format(stringId.Localized(), arg);

            // The plural text is used only when the quantity is above 1, for example 2 RAM sticks.
            if (m_quantity > 1) {
                stringId = "Objectives/ESPORTS_DLC_REPLACE_MISSING_PARTS";
                result = string.Format(stringId.Localized(), m_quantity, arg);
            }

            return result;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            // Counts every part in the save that passes ReplacementSatisfiedBy; with a quantity of
            // 2 for RAM, two installed RAM sticks satisfy it.
            var matchingParts = save.GetAllParts().Where(x => ReplacementSatisfiedBy(x.GetPart().m_type));
            int matchingCount = 0;
            foreach (var item in matchingParts) {
                matchingCount++;
            }

            if (matchingCount >= m_quantity) {
                return true;
            }

            return false;
        }

        private bool ReplacementSatisfiedBy(PartDesc.Type partType) {
            // GPU also accepts water-cooled GPUs, and HDD accepts any storage type. CPU, case fan,
            // PSU, RAM and air cooler fall through to an exact type match, as do unsupported types
            // after their warning.
            switch (m_partType) {
                case PartDesc.Type.GPU:
                    return partType == PartDesc.Type.GPU || partType == PartDesc.Type.WATER_COOLED_GPU;
                case PartDesc.Type.HDD:
                    return PartDesc.s_storageTypes.Contains(partType);
                case PartDesc.Type.CPU:

                case PartDesc.Type.CASE_FAN:

                case PartDesc.Type.PSU:

                case PartDesc.Type.RAM:

                case PartDesc.Type.AIR_COOLER:

                    break;
                default:
                    Debug.LogWarningFormat("EsportsReplaceMissingPartObjective:Unsupported Part Type [{0}], speak to Tobias and he will add this.", new object[] {
                        m_partType
                    });
                    break;
            }

            return partType == m_partType;
        }
    }
}
