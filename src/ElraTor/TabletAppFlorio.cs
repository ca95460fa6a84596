/*
 * Tablet app that shows one floor view at a time, switched by floor buttons; floor N and its
 * button share index N in their lists. Initialise, run from Start, must happen before any floor
 * change, since it points the current floor and button at index 0 and paints that button in the
 * selected colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class TabletAppFlorio : MobilePhoneAppBase
	{
		public List<Text> m_floorButtonLabels;

		public List<Button> m_floorButtons;

		public List<GameObject> m_floors;

		public List<DesksOnFloor> m_floorDesks;

		int m_currentWeek;

		private GameObject m_floorPointer;
		private Button m_floorButtonPointer;

		private Color m_normalButtonColour;
		private Color m_selectedButtonColour;

		public TabletAppFlorio()
		{
		}

		void Start()
		{
			Initialise();
		}

		public void Initialise()
		{
			m_floorPointer = m_floors[0];
			m_floorButtonPointer = m_floorButtons[0];
			m_normalButtonColour = new Color32(42, 121, 162, 255);
			m_selectedButtonColour = new Color32(34, 59, 84, 255);
			SetNewSelectedButtonColour(m_selectedButtonColour);
		}

		public override void OnStartShowing()
		{
			base.OnStartShowing();
			UpdateDisplay();
		}

		public void UpdateDisplay()
		{
			
		}

		/// <summary>
		/// ColorBlock is a struct, so the copy is edited and then assigned back for the button to
		/// pick up the new colour.
		/// </summary>
		private void SetNewSelectedButtonColour(Color32 newColour)
		{
			var colorblock = m_floorButtonPointer.colors;
			colorblock.normalColor = newColour;
			m_floorButtonPointer.colors = colorblock;
		}

		/// <summary>
		/// Switching restores the old button's normal colour, recentres and hides the old floor,
		/// then selects and shows the new one; floorIndex must be valid for both m_floors and
		/// m_floorButtons or the list indexer throws.
		/// </summary>
		public void OnChangeFloor(int floorIndex)
		{
			if (m_floorPointer == null || m_floorButtonPointer == null)
			{
				Debug.LogError("TabletAppFlorio: Floor pointer or floor button pointer never initialised, has Initialise() been invoked?");
				return;
			}

            SetNewSelectedButtonColour(m_normalButtonColour);
            m_floorPointer.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0.5f); // Reset scrollview back to centre
            m_floorPointer.SetActive(false);

            m_floorPointer = m_floors[floorIndex];
            m_floorButtonPointer = m_floorButtons[floorIndex];
            SetNewSelectedButtonColour(m_selectedButtonColour);

            if (m_floorPointer == null || m_floorButtonPointer == null)
			{
				Debug.LogError("TabletAppFlorio: Tried to enable an invalid floor UI layer or invalid floor button later");
				return;
			}

			m_floorPointer.SetActive(true);
		}

		void Update()
		{
			
		}
	}
}
