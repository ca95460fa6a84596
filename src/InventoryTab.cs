/*
 * Shows or hides a shop tab, but keeps the peripheral shop tab hidden while
 * WorkshopManager.IsSwapActive is false.
 */
using UnityEngine;
using PCBS;

public class InventoryTab : MonoBehaviour
{
	public PartDesc.ShopID m_shopID;

	public void TrySetActive(bool active)
	{
		if (m_shopID == PartDesc.ShopID.PeripheralShop && !WorkshopManager.IsSwapActive)
			active = false;

		gameObject.SetActive(active);
	}
}
