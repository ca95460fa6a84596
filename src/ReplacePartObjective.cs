/*
 * Breaks one part of the job's computer and asks for it to be replaced with one at least as good.
 * ConditionComputer picks the part, records what the check will compare against, and marks the
 * part broken. TestSatisifiedBy compares the submitted computer with those records: total GB for
 * RAM and storage, and otherwise a count of parts that are good enough. InstalledInferiorPart uses
 * the same records to name the part type.
 */
using System;
using System.Linq;

[Serializable]
public class ReplacePartObjective : Objective {
    private PartDesc.Type m_partType;
    private string m_refPart;
    private int m_totalPartsOfType;
    private int m_refGB;
    private int m_minRamRating;

    public ReplacePartObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(delegate { return string.Empty; }, PartDesc.s_typeNames,
            m_desc.GetSingleParam(forJob, ref m_invalid));
    }

    public override string GetObjParam() {
        return m_partType.ToString();
    }

    public override string EliminateDupeParam() {
        return PartDesc.s_typeNames[(int)m_partType];
    }

    public override void UnlockReplaceableParts(ComputerSave save) {
        UnlockReplaceableParts(save, m_partType);
    }

    public override void ConditionComputer(ComputerSave save) {
        PartInstance p = save.GetPart(m_partType);
        // When the requested type is absent, a related type is tried: a liquid cooler for an air
        // cooler, a water-cooled GPU for a GPU, and an SSD and then an M2 for an HDD.
        if (p == null) {
            if (m_partType == PartDesc.Type.AIR_COOLER) {
                p = save.GetPart(PartDesc.Type.LIQUID_COOLER);
            } else if (m_partType == PartDesc.Type.GPU) {
                p = save.GetPart(PartDesc.Type.WATER_COOLED_GPU);
            } else if (m_partType == PartDesc.Type.HDD) {
                p = save.GetPart(PartDesc.Type.SSD);
                if (p == null)
                    p = save.GetPart(PartDesc.Type.M2);
            }
        }
        if (p != null) {
            // m_partType is replaced by the type actually found, so later checks and the tag text
            // use it.
            m_partType = p.GetPart().m_type;
            if (m_partType == PartDesc.Type.RAM) {
                m_refGB = save.GetRAM();
                m_minRamRating = save.GetMinRAMRating();
            } else if (PartDesc.s_storageTypes.Contains(m_partType)) {
                m_refGB = save.GetStorage();
            }
            p.SetBroken();
            m_refPart = p.GetPartId();
            // Counts parts of that type at least as good as the broken one, itself included; e.g.
            // two equal GPUs give 2, and TestSatisifiedBy then needs exactly two active parts of
            // that quality or better.
            m_totalPartsOfType = save.GetAllParts().Count((PartInstance x) => {
                return x.GetPart().m_type == m_partType && x.GetPart().GetQuality() >= p.GetPart().GetQuality();
            });
        }
        base.ConditionComputer(save);
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        PartInstance p = finish.GetPart(m_partType);
        if (p == null) {
            finish.MarkJobInvalid(this, string.Empty);
        } else {
            finish.ReplacePart(p, new PartInstance(p.GetPartId()));
        }
    }

    public override bool StartWaterCooled() {
        return PartDesc.s_waterCoolingTypes.Contains(m_partType);
    }

    public override string GetTagContents(Job job) {
        return ("PartTypes/" + PartDesc.s_typeNames[(int)m_partType]).Localized();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        // With no reference part recorded, no part was broken and the objective passes.
        if (m_refPart == null)
            return true;

        if (m_partType == PartDesc.Type.RAM) {
            return (save.GetRAM() >= m_refGB) && (save.GetMinRAMRating() >= m_minRamRating);
        } else if (PartDesc.s_storageTypes.Contains(m_partType)) {
            return save.GetStorage() >= m_refGB;
        } else {
            PartDesc refPart = PartsDatabase.GetDesc(m_refPart);
            // The count must equal m_totalPartsOfType exactly; one part more or one fewer fails.
            return save.GetAllParts().Count((PartInstance x) => {
                if (x == null || !x.IsActive())
                    return false;
                PartDesc partDesc = x.GetPart();
                return partDesc.MatchForUpgrade(refPart.m_type) && partDesc.GetQuality() >= refPart.GetQuality();
            }) == m_totalPartsOfType;
        }
    }

    public override PartDesc.Type InstalledInferiorPart(ComputerSave save, Job job) {
        if (IsSatisified())
            return PartDesc.Type.COUNT;
        if (m_partType == PartDesc.Type.RAM) {
            // Returns COUNT when the RAM total is below the reference; otherwise it returns the
            // RAM type.
            return save.GetRAM() < m_refGB ? PartDesc.Type.COUNT : m_partType;
        } else if (PartDesc.s_storageTypes.Contains(m_partType)) {
            return PartDesc.Type.COUNT;
        } else {
            int installedParts = save.GetAllParts().Count((PartInstance x) => {
                return x.IsActive() && x.GetPart().m_type == m_partType;
            });
            int startingParts = job.GetStartComputer().GetAllParts().Count(x => x.GetPart().m_type == m_partType);
            // COUNT is returned when the start computer had none of this type or the number of
            // active parts of the type differs from the start; otherwise the type itself is
            // returned.
            return startingParts == 0 || installedParts != startingParts ? PartDesc.Type.COUNT : m_partType;
        }
    }
}
