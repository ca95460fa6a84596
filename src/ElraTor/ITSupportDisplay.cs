/*
 * Switches the printer display's UI Image between on, off, hazard and happy sprites. The Image is
 * found on the same object in Start, so none of these methods work before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class ITSupportDisplay : MonoBehaviour
	{
		public Transform m_displayObject;

		public Sprite m_printerOn;
		public Sprite m_printerOff;
		public Sprite m_printerHazard;
		public Sprite m_printerHappy;

		Image m_displayImage;

		public void DisplayOn()
		{
			// Leaves the happy sprite in place; ForceDisplayOn replaces it.
			if (m_displayImage.sprite != m_printerHappy)
			{
				m_displayImage.sprite = m_printerOn;
			}
		}

		public void ForceDisplayOn()
		{
			m_displayImage.sprite = m_printerOn;
		}

		public void DisplayOff()
		{
			m_displayImage.sprite = m_printerOff;
		}

		public void DisplayHappy()
		{
			m_displayImage.sprite = m_printerHappy;
		}

		public void DisplayHazard()
		{
			m_displayImage.sprite = m_printerHazard;
		}

		private void Start()
		{
			m_displayImage = GetComponent<Image>();
			if (m_displayImage == null)
			{
				Debug.LogError("ITSupportDisplay: No UI.Image object on display object");
			}
		}
	}
}
