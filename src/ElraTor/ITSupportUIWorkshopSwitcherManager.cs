/*
 * Drives the workshop switching panel, which Awake starts hidden. Show clears the new-workshop
 * flag, then for each button looks up the workshop named at the same index and marks it Current
 * when its scene is active, else Locked or Available from the unlock data; a button whose name
 * isn't found keeps its old state. A button press saves the game for the DLC, loads the chosen
 * workshop's scene and hides the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElraTor
{
	public class ITSupportUIWorkshopSwitcherManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_uiRoot;
		[SerializeField]
		private ITSupportUIWorkshopSwitcherButton[] m_buttons;
		[SerializeField]
		private GameObject m_offsiteRoot;

		/// <summary>
		/// Indexed in parallel with m_buttons and with the IDs IsWorkshopUnlocked checks, so it
		/// needs at least as many entries as there are buttons.
		/// </summary>
		public string[] m_workshopNames;

		public enum WorkshopStatus
		{
			Current = 0,
			Locked = 1,
			Available = 2,
		}

		public void Awake()
		{
			Hide();
		}

		/// <summary>
		/// ID 0 is always unlocked, 1 and 2 follow the workshop 2 and 3 unlock flags, and a debug
		/// setting unlocks all; other IDs log an error and count as locked.
		/// </summary>
		private bool IsWorkshopUnlocked(int _workshopID)
		{
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.AllWorkshopsUnlocked)
				return true;

			if (_workshopID == 0)
				return true;

			if (_workshopID == 1)
				return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().Workshop2Unlocked;

			if (_workshopID == 2)
				return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().Workshop3Unlocked;

			Debug.LogError("ITSupportUIWorkshopSwitcherManager:IsWorkshopUnlocked:Unknown workshop ID: " + _workshopID);
			return false;
		}

		public void Show()
		{
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().ShowNewWorkshopUI = false;

			for (int i = 0; i < m_buttons.Length; i++)
			{
				PCBS.WorkshopManager.WorkshopData workshop;
				if (PCBS.Singleton<PCBS.WorkshopManager>.Instance.GetWorkshopByName(m_workshopNames[i], out workshop))
				{
					string sceneName = workshop.sceneName;
					if (SceneManager.GetActiveScene().name == sceneName)
						m_buttons[i].SetStatus(WorkshopStatus.Current);
					else if (!IsWorkshopUnlocked(i))
						m_buttons[i].SetStatus(WorkshopStatus.Locked);
					else
						m_buttons[i].SetStatus(WorkshopStatus.Available);
				}
				else
				{
					Debug.LogWarning("ITSupportUIWorkshopSwitcherManager:Unable to match ID to workshop: " + m_workshopNames[i]);
				}
			}

			m_offsiteRoot.SetActive(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.CurrentlyOffsite());
			m_uiRoot.SetActive(true);
		}

		public void Hide()
		{
			m_uiRoot.SetActive(false);
		}

		public void OnWorkshopButtonPress(int _index)
		{
			PCBS.WorkshopManager.WorkshopData workshop;
			if (PCBS.Singleton<PCBS.WorkshopManager>.Instance.GetWorkshopByName(m_workshopNames[_index], out workshop))
			{
				// Pressing the current workshop returns here, so the panel is not hidden.
				if (SceneManager.GetActiveScene().name == workshop.sceneName)
					return;

				string sceneName = workshop.sceneName;
				ITSupportAchievements.CheckChangeWorkshopAchievement(_index);

				if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Offsite.CurrentlyOffsite())
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMiscData().m_shouldTeleportToFrontDoorAfterLoad = true;

				WorkshopController.Get().slsys.SaveCurrentGameForDLC(sceneName, false);
				PCBS.Singleton<LevelLoadPersistency>.Instance.LoadCurrentGame(sceneName);
			}
			else
			{
				Debug.LogWarning("ITSupportUIWorkshopSwitcherManager:Unable to match ID to workshop: " + m_workshopNames[_index]);
			}

			Hide();
		}
	}
}
