/*
 * Storage-speed objective for random jobs. It finds the first HDD, SSD or M2 drive in the start
 * computer and puts a randomly chosen faster drive into the finish computer. That drive's speed
 * becomes the target, and the objective is met once any storage slot holds a drive at least that
 * fast.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElraTor
{
    [Serializable]
    public class ITSupportInstallHddSpeedValueObjective : Objective
    {
        /// <summary>
        /// Set to HDD in the constructor, so duplicate elimination and part unlocking always use
        /// HDD, whichever drive type was found.
        /// </summary>
        private PartDesc.Type m_partType;
        private int m_targetSpeed;

        public ITSupportInstallHddSpeedValueObjective(ObjectiveDesc desc, Job forJob) : base(desc)
        {
            m_partType = PartDesc.Type.HDD;
            m_targetSpeed = desc.GetTarget();
        }

        public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
        {
            // Types are tried in the order HDD, SSD, M2 and the first one present is used; a
            // computer with none of them invalidates the job.
            PartInstance partInstance = RandomJobComputer.GetPart(start, PartDesc.Type.HDD);
            if (partInstance == null)
            {
                partInstance = RandomJobComputer.GetPart(start, PartDesc.Type.SSD);
                if (partInstance == null)
                {
                    partInstance = RandomJobComputer.GetPart(start, PartDesc.Type.M2);
                    if (partInstance == null)
                    {
                        finish.MarkJobInvalid(this);
                        return;
                    }
                }
            }
            PartDescStorage origStorageDesc = partInstance.GetPart() as PartDescStorage;
            IEnumerable<PartDesc> allParts = PartsDatabase.GetAllParts();
            IEnumerable<PartDesc> allStorage = allParts.Where(x => x.m_type == PartDesc.Type.HDD || x.m_type == PartDesc.Type.SSD || x.m_type == PartDesc.Type.M2);
            // Only strictly faster drives count: with an original at 500 MB/s and drives at 300,
            // 500, 550 and 3500, the candidates are 550 and 3500.
            IEnumerable<PartDescStorage> fasterDrives = allStorage.OfType<PartDescStorage>().Where(x => x.m_speedMbs > origStorageDesc.m_speedMbs);
            if (fasterDrives.Any())
            {
                var desc = fasterDrives.ChooseRandom();
                // The chosen drive goes into the slot of the original's type in finish. If SetPart
                // refuses it the job is marked invalid, but the target speed below is still
                // updated.
                if (!finish.SetPart(origStorageDesc.m_type, new PartInstance(desc.m_id)))
                {
                    finish.MarkJobInvalid(this);
                }
                // The speed is truncated to int; e.g. picking the 3500 drive makes the tag read
                // "3500".
                m_targetSpeed = (int)desc.m_speedMbs;
            }
            else
            {
                finish.MarkJobInvalid(this);
            }
        }

        public override string EliminateDupeParam()
        {
            return PartDesc.s_typeNames[(int)m_partType];
        }

        public override void UnlockReplaceableParts(ComputerSave save)
        {
            UnlockReplaceableParts(save, m_partType);
        }

        public override string GetTagContents(Job job)
        {
            return m_targetSpeed.ToString();
        }

        /// <summary>
        /// Passes on the first non-null storage slot whose drive reaches the target, whatever the
        /// slot or drive type.
        /// </summary>
        public override bool TestSatisifiedBy(Job job, ComputerSave save)
        {
            foreach (PartInstance storageSlot in save.allStorageSlots)
            {
                if (storageSlot != null)
                {
                    PartDescStorage partDescStorage = storageSlot.GetPart() as PartDescStorage;
                    if (partDescStorage != null && partDescStorage.m_speedMbs >= m_targetSpeed)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
