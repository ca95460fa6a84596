/*
 * Shows a shop category as a background colour and an icon, both from PartsDatabase. SetColor
 * instead gives a plain colour and hides the icon, which SetCategory doesn't reactivate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCategoryIcon : MonoBehaviour
{
	public Image			m_background;
	public Image			m_icon;

	PartDesc.ShopCategory	m_categoryID = PartDesc.ShopCategory.None;

	public PartDesc.ShopCategory	CategoryID { get { return m_categoryID; } }

	public void SetCategory(PartDesc.ShopCategory category)
	{
		m_categoryID = category;
		m_background.color = PartsDatabase.GetColour(category);
		m_icon.sprite = PartsDatabase.GetSprite(category);
	}

	public void SetColor(Color color)
	{
		m_background.color = color;
		m_icon.gameObject.SetActive(false);
	}
}
