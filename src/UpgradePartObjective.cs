/*
 * Asks for one part to be replaced with a better one. ConditionComputer records a reference from
 * the starting computer: total GB and lowest RAM rating for RAM, total GB for storage, and the
 * part id otherwise. TestSatisifiedBy requires strictly more than that reference, or, for other
 * parts, whatever IsUpgraded decides against the best part the shop currently offers.
 */
using System;
using System.Linq;


[Serializable]
public class UpgradePartObjective : Objective {
    private PartDesc.Type m_partType;
    private string m_refPart;
    private int m_refGB;
    private int m_minRamRating;
    /// <summary>
    /// Not saved; rebuilt on demand in TestSatisifiedBy after loading.
    /// </summary>
    [NonSerialized]
    private PartDesc m_bestPart;

    public UpgradePartObjective(ObjectiveDesc desc, Job forJob) : base(desc) {
        m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(delegate { return string.Empty; }, PartDesc.s_typeNames, desc.GetSingleParam(forJob, ref m_invalid));
    }

    public override string EliminateDupeParam() {
        return PartDesc.s_typeNames[(int)m_partType];
    }

    public override void UnlockReplaceableParts(ComputerSave save) {
        UnlockReplaceableParts(save, m_partType);
    }

    public override void ConditionComputer(ComputerSave save) {
        PartInstance p = save.GetPart(m_partType);
        // A missing HDD falls back to an SSD and then an M2, and m_partType follows, so the tag
        // and checks use that type.
        if (p == null && m_partType == PartDesc.Type.HDD) {
            m_partType = PartDesc.Type.SSD;
            p = save.GetPart(m_partType);
            if (p == null) {
                m_partType = PartDesc.Type.M2;
                p = save.GetPart(m_partType);
            }
        }
        // A GPU falls back to a water-cooled GPU, but m_partType stays GPU.
        if (p == null && m_partType == PartDesc.Type.GPU) {
            p = save.GetPart(PartDesc.Type.WATER_COOLED_GPU);
        }
        m_refPart = p == null ? null : p.GetPartId();
        if (m_partType == PartDesc.Type.RAM) {
            m_refGB = save.GetRAM();
            m_minRamRating = save.GetMinRAMRating();
        } else if (PartDesc.s_storageTypes.Contains(m_partType)) {
            m_refGB = save.GetStorage();
        }
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish) {
        finish.SetPart(m_partType, RandomJobComputer.Upgrade(finish.GetPart(m_partType)), 0);
    }

    public override string GetTagContents(Job job) {
        return ("PartTypes/" + PartDesc.s_typeNames[(int)m_partType]).Localized();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save) {
        if (m_partType == PartDesc.Type.RAM) {
            // Both values must strictly rise: a reference of 16 with rating 2400 needs more than
            // 16 and a lowest rating above 2400.
            return (save.GetRAM() > m_refGB) && (save.GetMinRAMRating() > m_minRamRating);
        } else if (PartDesc.s_storageTypes.Contains(m_partType)) {
            return save.GetStorage() > m_refGB;
        } else {
            TryPatchRefPart(save);

            if (m_bestPart == null)
            {
                // esports
                if (GameController.IsITSupportDLC() && m_refPart == null)
                {
                    UnityEngine.Debug.LogError("UpgradePartObjetive:No reference part was found, are you sure the PC/Job is set-up correctly? " + job.GetDesc().m_id);
                    return false;
                }

                PartDesc.Type refPartType = PartsDatabase.GetPartFromID(m_refPart).m_type; // esports
                // The best part is the highest-quality part of the reference part's type that is
                // available in the shop, and it is cached in m_bestPart.
                m_bestPart = PartsDatabase.GetAllParts().Where(x => x.m_type == refPartType && CareerStatus.Get().IsAvailableInShop(x))
                    .OrderByDescending(x => x.GetQuality()).FirstOrDefault();
            }

            bool b = save.IsUpgraded(m_refPart, m_bestPart);
            return b;
        }
    }

    private void TryPatchRefPart(ComputerSave save) {
        // Fills a missing GPU reference from a water-cooled GPU in the submitted computer.
        if (m_refPart == null && m_partType == PartDesc.Type.GPU) {
            PartInstance p = save.GetPart(PartDesc.Type.WATER_COOLED_GPU);
            m_refPart = p == null ? null : p.GetPartId();
        }
    }
}
