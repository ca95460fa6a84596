/*
 * Marks one tab button as current by making it the only non-interactable one, and shows or hides
 * InventoryTab objects. InitTabs must run first: it gathers the child buttons, inactive ones
 * included, and wires each click. SetCurrent does the same by index into that array. Visibility
 * goes through TrySetActive, so the peripheral tab may stay hidden. VisibleTabs returns the shop
 * IDs of the tabs now active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabContainer : MonoBehaviour
{
	public InventoryTab[] m_tabs;

	private Button[] m_buttons;

	public void InitTabs()
	{
		m_buttons = GetComponentsInChildren<Button>(true);

		foreach (var button in m_buttons)
		{
			button.onClick.AddListener(() => OnClick(button));
		}
	}

	private void OnClick(Button button)
	{
		foreach(var buttonToggle in m_buttons)
		{
			buttonToggle.interactable = (buttonToggle != button);
		}
	}

	public void SetCurrent(int index)
	{
		for (int i = 0; i < m_buttons.Length; i++)
		{
			m_buttons[i].interactable = (i != index);
		}
	}

	public void SetTabVisible(PartDesc.ShopID shopID, bool visibility)
	{
		foreach (var tab in m_tabs)
		{
			// Null tabs and ShopID.None are skipped, so a None request changes nothing.
			if (tab && shopID != PartDesc.ShopID.None && shopID == tab.m_shopID)
				tab.TrySetActive(visibility);
		}
	}

	public void SetAllTabsVisible(bool visibility)
	{
		foreach (var tab in m_tabs)
		{
			tab.TrySetActive(visibility);
		}
	}

	public PartDesc.ShopID[] VisibleTabs()
	{
		var outList = new List<PartDesc.ShopID>();
		for (int i = 0; i < m_tabs.Length; i++)
		{
			if (m_tabs[i].gameObject.activeSelf)
				outList.Add(m_tabs[i].m_shopID);
		}
		return outList.ToArray();
	}
}
