/*
 * Fills one parts-list row with a part's name, its category icon and a price picked by the price
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobStatusPart : MonoBehaviour
{
	public enum PriceMode
	{
		Invoice,
		Resale,
		Retail
	}

	public Text m_text;
	public Text m_price;
	public ShopCategoryIcon m_icon;

	public void Init(PartInstance pi, PriceMode priceMode, bool _showPartPrice = true)
	{
		m_text.text = pi.GetPart().m_uiName;

		switch (priceMode)
		{
			case PriceMode.Invoice:
				// Invoice mode uses the part's budget value.
				m_price.text = pi.GetBudgetValue().ToCash();
				break;

			case PriceMode.Resale:
				m_price.text = pi.GetResaleValue().ToCash();
				break;

			case PriceMode.Retail:
				m_price.text = pi.GetNewValue().ToCash();
				break;

			default:
				break;
		}

		m_icon.SetCategory(pi.GetPart().m_shopCategory);

		// Turning the price off only hides the text; the price is still computed above.
		m_price.gameObject.SetActive(_showPartPrice);
	}
}
