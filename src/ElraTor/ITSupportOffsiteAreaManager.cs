/*
 * Maps a job's offsite index to the workstation, bench slot and ITSupportOffsiteArea that serve
 * it, and records in progression data which area the player is in. Workstations are found in the
 * scene once, on first use, and sorted by bench ID. A slot lookup turns the index into a bench ID,
 * then scans that array. The current area is stored by name, with an empty string meaning the
 * player is in the office; CurrentlyOffsite and InOffsiteAreaForJob read that name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElraTor
{
    public class ITSupportOffsiteAreaManager : MonoBehaviour
    {
        private ITSupportOffsiteArea[] m_offsiteAreas;
        private ITSupportExtendedWorkstation[] m_offsiteWorkstations;
        /// <summary>
        /// Guards SetUpWorkStations so the scene search and sort happen only once per manager.
        /// </summary>
        private bool m_workStationsSetUp = false;

        public void Initialise()
        {
            m_offsiteAreas = FindObjectsOfType<ITSupportOffsiteArea>();
            foreach (ITSupportOffsiteArea area in m_offsiteAreas)
            {
                area.Initalise();
            }
        }

        private void SetUpWorkStations()
        {
            if (m_workStationsSetUp)
            {
                return;
            }

            m_workStationsSetUp = true;
            if (m_offsiteWorkstations == null)
            {
                List<ITSupportExtendedWorkstation> workstations = new List<ITSupportExtendedWorkstation>(FindObjectsOfType<ITSupportExtendedWorkstation>());
                // Sorting by bench ID gives the array a fixed order, which
                // FindOffsiteWorkStationForJob indexes into.
                workstations.Sort((ITSupportExtendedWorkstation a, ITSupportExtendedWorkstation b) => { return a.m_benchID.CompareTo(b.m_benchID); });
                m_offsiteWorkstations = workstations.ToArray();
            }
        }

        private PerifBenchID GetOffsiteBenchIDFromIndex(int _index)
        {
            // The workstations are orgnized in index order...so just
            // take the index and offset it from the first offsite bench ID.
            _index--;
            // Index 1 maps to bench ID 11, index 2 to 12, and so on; index 0 gives 10.
            int benchID = 11 + (_index);
            return (PerifBenchID)benchID;
        }

        public BenchSlot GetOffsiteBenchSlotFromID(int _index)
        {
            PerifBenchID id = GetOffsiteBenchIDFromIndex(_index);

            SetUpWorkStations();

            foreach (ITSupportExtendedWorkstation bench in m_offsiteWorkstations)
            {
                if (bench.m_benchID == id)
                {
                    return bench.m_slot;
                }
            }

            // Logs an error and returns null when no workstation has the computed bench ID.
            Debug.LogError("ITSupportOffsiteAreaManager:Unable to find slot for index: " + _index);
            return null;
        }

        public ITSupportOffsiteArea GetAreaForJob(ITSupportJob _job)
        {
            BenchSlot slot = GetOffsiteBenchSlotFromID(_job.GetDesc().GetDLC2OffsiteIndex());
            // The area comes from the workstation that owns the slot, found by searching the
            // slot's parents.
            ITSupportExtendedWorkstation ws = slot.GetComponentInParent<ITSupportExtendedWorkstation>();
            return ws.OffsiteArea;
        }

        public bool InOffsiteAreaForJob(ITSupportJob _job)
        {
            ITSupportOffsiteArea area = GetAreaForJob(_job);
            // Matches by name against the stored current area; while the player is in the office,
            // the stored name is empty.
            if (area.AreaName == SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOffsiteData().m_currOffsiteAreaName)
            {
                return true;
            }
            return false;
        }

        public void SetInOffsiteArea(ITSupportOffsiteArea _area)
        {
            // A null area, which is the return-to-office case, stores an empty string.
            string area = string.Empty;
            if (_area != null)
            {
                area = _area.AreaName;
            }
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOffsiteData().m_currOffsiteAreaName = area;
        }

        public bool CurrentlyOffsite()
        {
            return string.IsNullOrEmpty(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOffsiteData().m_currOffsiteAreaName) == false;
        }

        public bool AllowedToTravel()
        {
            return WorkshopController.Get().AreHandsFree();
        }

        public ExtendedWorkStationBase FindOffsiteWorkStationForJob(ITSupportJob _job)
        {
            int idx = _job.GetDesc().GetDLC2OffsiteIndex();
            // An index of 0 or below means the job has no offsite workstation.
            if (idx <= 0)
            {
                Debug.LogWarning("ITSupportOffsiteAreaManager:FindOffsiteWorkStationForJob:Job is not offsite.");
                return null;
            }

            SetUpWorkStations();
            // The index is 1-based, so index 1 returns the first workstation in bench ID order.
            idx -= 1;
            return m_offsiteWorkstations[idx];
        }

        public void DoPostLoad()
        {
            // Some workstations are placed in prefabs and their peripherals are spawned in the editor, need to initalise their
            // peripheral data
            SetUpWorkStations();
            // Null entries are skipped, so a missing workstation does not stop the others from
            // being set up.
            for (int i = 0; i < m_offsiteWorkstations.Length; ++i)
            {
                if (m_offsiteWorkstations[i] != null)
                {
                    m_offsiteWorkstations[i].SetUpPeripherals();
                }
            }
        }
    }
}
