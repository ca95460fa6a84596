/*
 * Displays one delivery option as a selectable row: Init fills the labels, Update redraws them
 * when the free-delivery cheat flips, and a click reports the option to the parent Shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeliveryOptionRow : MonoBehaviour
{
	public Text m_name;
	public Text m_cost;
	public GameObject m_selection;
	DeliveryOption m_option;
	bool m_showingFreePostage;

	public void Init(DeliveryOption option)
	{
		m_option = option;
		m_showingFreePostage = Shop.FreeDeliveryCheatEnabled();
		m_cost.text = GetCostText(m_showingFreePostage);
		m_name.text = GetNameText(m_showingFreePostage);
	}

	string GetCostText(bool _isFree)
	{
		if (_isFree)
		{
			return 0.ToCash();
		}

		// A zero or negative cost reads FREE rather than a cash amount.
		return (m_option.m_cost <= 0) ? "FREE" : m_option.m_cost.ToCash();
	}

	string GetNameText(bool _isFree)
	{
		string result = m_option.m_name;
		if (m_option.m_cost > 0 && !_isFree)
		{
			// For example, a cost of 5 appends " ($5)" to the name.
			result = result + string.Format(" (${0})", m_option.m_cost);
		}
		return result;
	}

	public void SetSelected(bool sel)
	{
		m_selection.SetActive(sel);
		// The cost label is visible only while the row is selected.
		m_cost.gameObject.SetActive(sel);
	}

	public DeliveryOption GetOption()
	{
		return m_option;
	}

	public void OnClick()
	{
		GetComponentInParent<Shop>().OnSelectDelivery(m_option);
	}

	public void Update()
	{
		if (GameController.IsElraTorDLC())
		{
			var isFree = Shop.FreeDeliveryCheatEnabled();
			if (m_showingFreePostage != isFree)
			{
				m_showingFreePostage = isFree;
				m_cost.text = GetCostText(m_showingFreePostage);
				m_name.text = GetNameText(m_showingFreePostage);
			}
		}
	}
}
