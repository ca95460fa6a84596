/*
 * PSU wattage objective for random jobs. It takes the start computer's PSU and picks a random
 * stronger PSU that fits the case. It installs that PSU in the finish computer and uses its
 * wattage as the target, which the installed PSU must then reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElraTor
{
    [Serializable]
    public class ITSupportInstallPSUWattsValueObjective : Objective
    {
        private int m_targetWatts;

        public ITSupportInstallPSUWattsValueObjective(ObjectiveDesc desc, Job forJob) : base(desc)
        {
            m_targetWatts = desc.GetTarget();
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
        {
            try
            {
                PartInstance partInstance = RandomJobComputer.GetPart(start, PartDesc.Type.PSU);
                if (partInstance == null)
                {
                    finish.MarkJobInvalid(this);
                }
                else
                {
                    PartDescPSU originalPart = partInstance.GetPart() as PartDescPSU;
                    if (originalPart != null)
                    {
                        PSUSize minSize = originalPart.m_size;
                        PartDescCase caseDesc = (PartDescCase)(start.caseID.GetPart());
                        IEnumerable<PartDesc> allPSUs = PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.PSU);
                        // A candidate needs more watts than the original, a PSUSize no smaller, a
                        // different id and a length within the case's m_maxPSULength; e.g. from a
                        // 500 W original, a 650 W unit of the same size that fits the case
                        // qualifies.
                        IEnumerable<PartDescPSU> strongerPSUs = allPSUs.OfType<PartDescPSU>().Where(x => x.m_wattage > originalPart.m_wattage && x.m_size >= minSize && x.m_id != originalPart.m_id && x.m_length <= caseDesc.m_maxPSULength);
                        // With no candidate nothing changes: the job stays valid and the target
                        // keeps the description's value.
                        if (strongerPSUs.Any())
                        {
                            var desc = strongerPSUs.ChooseRandom();
                            // The target is set before SetPart, so it names the chosen PSU even
                            // when SetPart fails and the job is marked invalid.
                            m_targetWatts = desc.m_wattage;
                            if (!finish.SetPart(PartDesc.Type.PSU, new PartInstance(desc.m_id)))
                            {
                                finish.MarkJobInvalid(this);
                            }
                        }
                    }
                }
            }
            catch (InvalidCastException exception)
            {
                // A failed cast, such as the case part not being a PartDescCase, is only logged;
                // the job is not marked invalid.
                Debug.LogError("ITSupportInstallPSUWattsValueObjective: Failed to cast LYNQ term to PartDescPSU: " + exception.Message);
            }
        }

        public override string EliminateDupeParam()
        {
            return PartDesc.s_typeNames[1];
        }

        public override void UnlockReplaceableParts(ComputerSave save)
        {
            UnlockReplaceableParts(save, PartDesc.Type.PSU);
        }

        public override string GetTagContents(Job job)
        {
            return m_targetWatts.ToString();
        }

        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            PartInstance psuid = save.psuID;
            if (psuid == null)
            {
                return false;
            }
            PartDescPSU partDescPSU = psuid.GetPart() as PartDescPSU;
            if (partDescPSU == null)
            {
                return false;
            }
            // The wattage is cast to int before comparing: with a 650 W target, a 650 W PSU passes
            // and 600 W fails.
            if ((int)partDescPSU.m_wattage < m_targetWatts)
            {
                return false;
            }
            return true;
        }
    }
}
