/*
 * Debug scene helper that shows and unlocks the cursor on Awake so its buttons can be clicked. It
 * loads either of two inspector-named scenes through the loading screen manager, and a private
 * routine can start a new game in a workshop looked up by ID.
 */
using UnityEngine;
using PCBS;

namespace ElraTor
{
    public class ElraTorDebugLoadWorkshop : MonoBehaviour
    {
        public string m_nextSceneName;
        public string m_uniqueSceneName;

        void Awake()
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        private void LoadWorkshopByID(int _id)
        {
            WorkshopManager.WorkshopData workshopData;

            // An unknown ID leaves WorkshopToLoad and the current game untouched.
            if (!Singleton<WorkshopManager>.Instance.GetWorkshopByID(_id, out workshopData))
            {
                // No data for _id
                return;
            }

            // Set the name of the Workshop to load
            Singleton<WorkshopManager>.Instance.WorkshopToLoad = workshopData.sceneName;

            // Create a new game and load into the 'WorkshopToLoad'
            LevelLoadPersistency levelLoad = Singleton<LevelLoadPersistency>.Instance;
            levelLoad.StartNewGame(false);


        }

        private void LoadSceneByName(string _name)
        {
            Singleton<LoadingScreenManager>.Instance.LoadScene(_name, false);
        }

        public void OnNextWorkshop()
        {
            LoadSceneByName(m_nextSceneName);
        }

        public void OnUniqueWorkshop()
        {
            LoadSceneByName(m_uniqueSceneName);
        }
    }
}
