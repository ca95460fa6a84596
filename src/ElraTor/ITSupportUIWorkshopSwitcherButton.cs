/*
 * Applies a workshop status to one switcher button: Available and Current leave it clickable with
 * the locked overlay hidden, while Locked disables it and shows the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class ITSupportUIWorkshopSwitcherButton : MonoBehaviour
	{
		[SerializeField]
		private Button m_button;
		[SerializeField]
		private GameObject m_lockedRoot;

		public void SetStatus(ITSupportUIWorkshopSwitcherManager.WorkshopStatus _status)
		{
			switch (_status)
			{
				case ITSupportUIWorkshopSwitcherManager.WorkshopStatus.Available:
					m_button.interactable = true;
					m_lockedRoot.SetActive(false);
					break;
				case ITSupportUIWorkshopSwitcherManager.WorkshopStatus.Current:
					m_button.interactable = true;
					m_lockedRoot.SetActive(false);
					break;
				case ITSupportUIWorkshopSwitcherManager.WorkshopStatus.Locked:
					m_button.interactable = false;
					m_lockedRoot.SetActive(true);
					break;
				// Any other value logs a warning and leaves the button as it was.
				default:
					Debug.LogWarning("ITSupportUIWorkshopSwitcherButton:Unknown status: " + _status);
					break;
			}
		}
	}
}
