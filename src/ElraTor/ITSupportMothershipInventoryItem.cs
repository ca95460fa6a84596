/*
 * A row in the mothership inventory list. Instantiate clones this prefab under a parent, fills its
 * name, description and icon from an item description, and wires the button click to the given
 * action. Pointer enter and exit toggle an optional highlight object.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElraTor
{
	public class ITSupportMothershipInventoryItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
	{
		[SerializeField]
		private Text m_name;

		[SerializeField]
		private Text m_description;

		[SerializeField]
		private RawImage m_icon;

		[SerializeField]
		private GameObject m_selectionHighlight;

		public ITSupportMothershipInventoryItem Instantiate(ITSupportMothershipItemDesc _desc, Transform _parent, Action _action)
		{
			ITSupportMothershipInventoryItem itSupportMothershipInventoryItem = UnityEngine.Object.Instantiate(this, _parent);
			itSupportMothershipInventoryItem.Set(_desc);
			itSupportMothershipInventoryItem.GetComponent<Button>().onClick.AddListener(delegate
			{
				_action();
			});
			return itSupportMothershipInventoryItem;
		}

		public void Set(ITSupportMothershipItemDesc _desc)
		{
			m_name.text = _desc.GetNameLocalised();
			m_description.text = _desc.GetDescriptionLocalised();
			m_icon.texture = _desc.Icon;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// The highlight is optional, so the check skips rows whose prefab has none.
			if ((bool)m_selectionHighlight)
			{
				m_selectionHighlight.SetActive(true);
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if ((bool)m_selectionHighlight)
			{
				m_selectionHighlight.SetActive(false);
			}
		}
	}
}
