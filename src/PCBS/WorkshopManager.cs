using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PCBS
{
    // The workshops the game has (one scene each), and the one the next workshop load opens.
    public class WorkshopManager : Singleton<WorkshopManager>
    {
        [Serializable]
        public class WorkshopData
        {
            public int id;
            public string sceneName;
            // The career the workshop belongs to; CAREER ones are also the free-build workshops.
            public GameMode mode;

            public WorkshopData(int _id, string _sceneName, GameMode _mode)
            {
                id = _id;
                sceneName = _sceneName;
                mode = _mode;
            }
        }

        // The workshop swap (moving between workshops, and the peripheral shop that comes with it).
        public static bool IsSwapActive = true;
        public static bool IsMonitorSwapActive = true;

        [SerializeField]
        private List<WorkshopData> m_workshops = new List<WorkshopData>
        {
            new WorkshopData(0, "Workshop", GameMode.CAREER),
            new WorkshopData(1, "Workshop_V2", GameMode.CAREER),
            new WorkshopData(2, "Workshop_DLC1_Starter", GameMode.DLC_ESPORTS),
            new WorkshopData(3, "Workshop_DLC1_Office", GameMode.DLC_ESPORTS),
            new WorkshopData(4, "Workshop_DLC1_TopTier", GameMode.DLC_ESPORTS),
            new WorkshopData(5, "Workshop_DLC2_1", GameMode.DLC_ITSUPPORT),
            new WorkshopData(6, "Workshop_DLC2_2", GameMode.DLC_ITSUPPORT),
            new WorkshopData(7, "Workshop_DLC2_3", GameMode.DLC_ITSUPPORT)
        };

        private string m_workshopToLoad;

        public string WorkshopToLoad
        {
            get { return m_workshopToLoad ?? m_workshops[0].sceneName; }
            set { m_workshopToLoad = value; }
        }

        public IEnumerable<WorkshopData> GetWorkshops(GameMode _mode)
        {
            return m_workshops.Where(x => x.mode == _mode);
        }

        // The workshop open now, or, outside a workshop, the one to load next.
        public WorkshopData GetCurrentWorkshop()
        {
            string active = SceneManager.GetActiveScene().name;
            return m_workshops.FirstOrDefault(x => x.sceneName == active)
                ?? m_workshops.FirstOrDefault(x => x.sceneName == WorkshopToLoad)
                ?? m_workshops[0];
        }

        public bool GetWorkshopByID(int _id, out WorkshopData _data)
        {
            _data = m_workshops.FirstOrDefault(x => x.id == _id);
            return _data != null;
        }

        public bool GetWorkshopByName(string _name, out WorkshopData _data)
        {
            _data = m_workshops.FirstOrDefault(x => string.Equals(x.sceneName, _name, StringComparison.OrdinalIgnoreCase));
            return _data != null;
        }
    }
}
