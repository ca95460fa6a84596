using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raises events so callers can style the generated list and each item as it is built.
/// </summary>
public class CustomisableDropdown : Dropdown
{
    public delegate void DropdownListCreatedHandler(CustomisableDropdown dropdown, GameObject list);
    //called on creation of new dropdown menu
    public event DropdownListCreatedHandler OnDropdownListCreated;

	public delegate void ItemCreatedHandler(CustomisableDropdown dropdown, Toggle itemToggle, Text itemText, Image itemImage);
    //called on creation of each menu option inside of dropdown scroll view
	public event ItemCreatedHandler OnItemCreated;

	protected override GameObject CreateDropdownList(GameObject template)
    {
		GameObject list = base.CreateDropdownList(template);
		if(OnDropdownListCreated != null)
			OnDropdownListCreated(this, list);
		return list;
	}

	/// <summary>
	/// Fires once per item each time the list opens, because Dropdown rebuilds items on every open.
	/// </summary>
	protected override DropdownItem CreateItem(DropdownItem itemTemplate)
	{
		DropdownItem item = base.CreateItem(itemTemplate);
		if (OnItemCreated != null)
			OnItemCreated(this, item.toggle, item.text, item.image);
		return item;
	}

}
