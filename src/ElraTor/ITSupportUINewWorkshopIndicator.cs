/*
 * Each frame shows or hides m_uiRoot to match the progression's ShowNewWorkshopUI flag.
 */
using UnityEngine;

namespace ElraTor
{
	public class ITSupportUINewWorkshopIndicator : MonoBehaviour
	{
		public GameObject m_uiRoot;

		private void Update()
		{
			bool showNew = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetUnlockData().ShowNewWorkshopUI;
			m_uiRoot.SetActive(showNew);
		}
	}
}
