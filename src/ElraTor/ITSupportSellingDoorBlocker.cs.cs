/*
 * Keeps a blocking object active until PC selling is unlocked in the story progression, and checks
 * again whenever progression loads or unlock data changes.
 */
using UnityEngine;
namespace ElraTor
{
    public class ITSupportSellingDoorBlocker : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_blockerRoot;
        
        public void OnEnable()
        {
            ITSupportStoryDLC.TriggerProgressionLoadedEvent += UpdateUnlockedStatus;
            ITSupportStoryDLC.ITSupportProgression.UnlockData.UnlockDataUpdated += UpdateUnlockedStatus;
            // Checking once right after subscribing sets the blocker correctly even if neither
            // event fires while the object is enabled.
            UpdateUnlockedStatus();
        }

        public void OnDisable()
        {
            // Removes the same handlers added in OnEnable so a disabled blocker no longer reacts
            // to the static events.
            ITSupportStoryDLC.TriggerProgressionLoadedEvent -= UpdateUnlockedStatus;
            ITSupportStoryDLC.ITSupportProgression.UnlockData.UnlockDataUpdated -= UpdateUnlockedStatus;
        }

        private void UpdateUnlockedStatus()
        {
            bool pcSellingUnlocked = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().PCSellingUnlocked;
            m_blockerRoot.SetActive( !pcSellingUnlocked );
        }
    }
}
