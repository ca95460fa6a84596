/*
 * A toggle for one tool upgrade. Init sets the name and icon and reads isOn from CareerStatus
 * before subscribing, so that first value doesn't fire OnToggle. Turning it on adds one inventory
 * instance; turning it off removes every instance with that ID.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ToggleToolUpgrade : MonoBehaviour
{
	public Image				m_toolImage;
	public Text					m_name;

	PartDesc					m_upgrade;
	Toggle						m_toggle;

    public void         Init(PartDesc part)
	{
		m_upgrade = part;
		m_toggle = GetComponent<Toggle>();
		m_name.text = part.m_uiName;
		m_toolImage.sprite = PartsDatabase.GetProductIcon(part);

		m_toggle.isOn = CareerStatus.Get().IsUpgradeActive(m_upgrade.m_id);
		m_toggle.onValueChanged.AddListener(OnToggle);
	}
	void				OnToggle(bool active)
	{
		if (active)
			CareerStatus.Get().AddItemToInventory(new PartInstance(m_upgrade.m_id));
		else
		{
			while (true)
			{
				// we could have more than one instance
				var item = CareerStatus.Get().GetInventory().FirstOrDefault(x => x.GetPartId() == m_upgrade.m_id);
				if (item == null)
					break;
				CareerStatus.Get().RemoveItemFromInventory(item);
			}
		}
	}
}
