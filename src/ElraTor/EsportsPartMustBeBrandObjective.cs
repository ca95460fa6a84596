/*
 * Objective requiring at least one part of a given type from a given manufacturer. The constructor
 * reads the part type from the first parameter list and the manufacturer from the second. The
 * manufacturer also forms the localisation key for the tag and description text.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ElraTor {
    [Serializable]
    public class EsportsPartMustBeBrandObjective : Objective {
        private string m_manufacturer;

        private PartDesc.Type m_partType;

        public EsportsPartMustBeBrandObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
            // Each parameter list must hold exactly one entry; otherwise an error is logged and
            // the fields keep their defaults.
            if (desc.m_params == null || desc.m_params.Count != 1) {
                Debug.LogError("EsportsPartMustBeBrandObjective:First parameter must be a Part Type: " + desc.m_id);
                return;
            }

            if (desc.m_params2 == null || desc.m_params2.Count != 1) {
                Debug.LogError("EsportsPartMustBeBrandObjective:Second parameter must be a Manufacturer: " + desc.m_id);
                return;
            }

            string singleParam = desc.GetSingleParam(forJob);
            // Parses the part type name against PartDesc.s_typeNames; problems are reported
            // through m_invalid.
            m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(() => string.Empty, PartDesc.s_typeNames, m_desc.GetSingleParam(forJob, ref m_invalid));
            m_manufacturer = desc.m_params2[0];
            // Upper-cased so the "Manufacturers/" localisation keys use one spelling; the test
            // itself ignores case.
            m_manufacturer = m_manufacturer.ToUpper();
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        }

        private string GetBrandLocalised() {
            string stringId = "Manufacturers/" + m_manufacturer;
            return stringId.Localized();
        }

        public override string GetTagContents(Job job) {
            return GetBrandLocalised();
        }

        public override void UnlockReplaceableParts(ComputerSave save) {
            UnlockReplaceableParts(save, m_partType);
        }

        public override string GetDescription(Job job) {
            string stringId = "Objectives/ESPORTS_DLC_PART_MUST_BE_BRAND";
            string stringId2 = "Manufacturers/" + m_manufacturer;
            string stringId3 = "PartTypes/" + PartDesc.s_typeNames[(int)m_partType];
            string result = string.Format(stringId.Localized(), stringId3.Localized(), stringId2.Localized());
            return result;
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save) {
            // Only parts of the target type are checked; if there are none, the objective is
            // unmet.
            PartInstance[] array = save.GetAllParts().Where(x => x.GetPart().m_type == m_partType).ToArray();
            PartInstance[] array2 = array;
            foreach (PartInstance partInstance in array2) {
                if (string.Equals(partInstance.GetPart().m_manufacturer, m_manufacturer, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }

            return false;
        }
    }
}
