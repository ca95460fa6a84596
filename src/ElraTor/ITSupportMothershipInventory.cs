/*
 * Adds a mothership-items tab to the Inventory component on the same object. When active, it fills
 * the inventory's item list with one row per unplaced owned customisation item, filtered by the
 * search text and a slot-type category. Populate is the only rebuild path; setting the mothership,
 * category buttons, search edits while the tab is active, and re-enabling after the tab was active
 * all call it. Choosing a row leaves the inventory and enters a place-item state for that item.
 * Switching to another inventory category deactivates the tab.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class ITSupportMothershipInventory : MonoBehaviour
	{
		/// <summary>
		/// Row height applied to the item grid's cell size while this tab is shown.
		/// </summary>
		[SerializeField]
		private float m_itemHeight;

		[SerializeField]
		private GameObject m_tab;

		[SerializeField]
		private ITSupportMothershipInventoryItem m_itemPrefab;

		private Inventory m_inventory;

		private bool m_tabActive;

		/// <summary>
		/// Remembers across a disable whether the tab was showing, so OnEnable can restore it.
		/// </summary>
		private bool m_tabWasActiveOnDisable;

		/// <summary>
		/// NOT_SET here means no category filter.
		/// </summary>
		private ITSupportMothershipCustomisationSlot.CustomisationSlotType m_currentCategory = ITSupportMothershipCustomisationSlot.CustomisationSlotType.NOT_SET;

		private void Awake()
		{
			m_inventory = GetComponent<Inventory>();
			m_inventory.searchBar.onValueChanged.AddListener(delegate
			{
				OnUpdateSearch();
			});
			m_inventory.m_onChangeCategory += delegate
			{
				m_tabActive = false;
			};
		}

		private void OnEnable()
		{
			// The tab button appears only in the IT support DLC, when the customisation inventory
			// is allowed, and outside the inventory's context mode.
			m_tab.SetActive(GameController.IsITSupportDLC() && SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.AllowedToSeeCustomisationInventory() && !m_inventory.IsInContext);
			if (m_tabWasActiveOnDisable)
			{
				// In context mode the tab can't be shown, so the inventory falls back to its
				// default category instead of repopulating.
				if (m_inventory.IsInContext)
				{
					m_tabActive = false;
					m_inventory.SetDefaultCategory();
				}
				else
				{
					Populate();
				}
			}
		}

		private void OnDisable()
		{
			m_tabWasActiveOnDisable = m_tabActive;
		}

		public void OnSetMothership()
		{
			Populate();
		}

		public void OnUpdateSearch()
		{
			if (m_tabActive)
			{
				Populate();
			}
		}

		/// <summary>
		/// Switches the inventory to this tab, rebuilds the category buttons and the item list from
		/// the owned-items dictionary, then sets a message explaining an empty list.
		/// </summary>
		private void Populate()
		{
			m_inventory.SetCategory(PartDesc.ShopCategory.None);
			m_tabActive = true;
			m_inventory.m_tabs.SetCurrent(3);
			InitCategories();
			GridLayoutGroup gridLayoutGroup = m_inventory.m_itemList.content.GetComponent<GridLayoutGroup>();
			gridLayoutGroup.cellSize = gridLayoutGroup.cellSize.WithY(m_itemHeight);
			m_inventory.ClearItems();
			ITSupportStoryDLC.ITSupportProgression.MothershipData.OwnedDictionary dictionary = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_ownedItems;
			string searchTerm = m_inventory.searchBar.text;
			bool anyShown = false;
			bool anyUnplaced = false;
			foreach (KeyValuePair<string, ITSupportStoryDLC.ITSupportProgression.MothershipData.OwnedItemData> current in dictionary.Dictionary)
			{
				// Items with every owned copy placed are skipped; for example, 3 owned and 3
				// placed shows nothing.
				if (current.Value.m_totalOwned <= current.Value.m_numPlacedInThisWorkshop)
				{
					continue;
				}
				// anyUnplaced records that some item was available before filtering. That lets the
				// message below tell "all filtered out" apart from "nothing available".
				anyUnplaced = true;
				ITSupportMothershipItemDesc desc = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetItemFromID(current.Key, true);
				if (desc == null)
				{
					continue;
				}
				// The search matches either the localised name or the localised description,
				// ignoring case. An empty search lets everything through.
				if (!string.IsNullOrEmpty(searchTerm) && desc.GetNameLocalised().IndexOf(searchTerm, 0, StringComparison.CurrentCultureIgnoreCase) == -1 && desc.GetDescriptionLocalised().IndexOf(searchTerm, 0, StringComparison.CurrentCultureIgnoreCase) == -1)
				{
					continue;
				}
				if (m_currentCategory != ITSupportMothershipCustomisationSlot.CustomisationSlotType.NOT_SET && m_currentCategory != desc.SlotType)
				{
					continue;
				}
				// One row per unplaced copy: 5 owned with 2 placed gives 3 identical rows.
				int unplacedCount = current.Value.m_totalOwned - current.Value.m_numPlacedInThisWorkshop;
				for (int i = 0; i < unplacedCount; i++)
				{
					m_itemPrefab.Instantiate(desc, m_inventory.m_itemList.content, delegate
					{
						OnSelect(desc);
					});
					anyShown = true;
				}
			}
			// Message order: any row shown clears the message; unplaced items that were all
			// filtered out get the filtered message; an empty dictionary means nothing was ever
			// owned; otherwise every owned item is placed.
			if (anyShown)
			{
				m_inventory.message.text = string.Empty;
			}
			else if (anyUnplaced)
			{
				m_inventory.message.text = StringExt.Localized("Mothership/Mothership_Inventory_All_Filtered");
			}
			else if (dictionary.Dictionary.Count == 0)
			{
				m_inventory.message.text = StringExt.Localized("Mothership/Mothership_Inventory_No_Items_Ever");
			}
			else
			{
				m_inventory.message.text = StringExt.Localized("Mothership/Mothership_Inventory_No_Items_Now");
			}
		}

		/// <summary>
		/// Rebuilds one button per slot type, with the current category's button made
		/// non-interactive. Icons take their tint from the highlight manager's slot material at
		/// full alpha, and NOT_SET gets a fully transparent icon. Labels come from "Mothership/"
		/// plus the enum name, such as "Mothership/Wall".
		/// </summary>
		private void InitCategories()
		{
			UnityExt.DestroyAllChildren(m_inventory.categories);
			CustomisationHighlightManager instance = SceneOnlySingleton<CustomisationHighlightManager>.Instance;
			Type typeFromHandle = typeof(ITSupportMothershipCustomisationSlot.CustomisationSlotType);
			foreach (object value2 in Enum.GetValues(typeFromHandle))
			{
				ITSupportMothershipCustomisationSlot.CustomisationSlotType type = (ITSupportMothershipCustomisationSlot.CustomisationSlotType)value2;
				Button button = UnityEngine.Object.Instantiate(m_inventory.categoryButtonPrefab, m_inventory.categories);
				button.onClick.AddListener(delegate
				{
					CategoryButtonClicked(type);
				});
				button.interactable = type != m_currentCategory;
				ShopCategoryIcon componentInChildren = button.GetComponentInChildren<ShopCategoryIcon>();
				if ((bool)componentInChildren)
				{
					if (type == ITSupportMothershipCustomisationSlot.CustomisationSlotType.NOT_SET)
					{
						componentInChildren.SetColor(new Color(0f, 0f, 0f, 0f));
					}
					else
					{
						Material materialForSlot = instance.GetMaterialForSlot(type);
						componentInChildren.SetColor(materialForSlot.GetColor("_ColorTint").WithAlpha(1f));
					}
				}
				Text componentInChildren2 = button.GetComponentInChildren<Text>();
				componentInChildren2.text = StringExt.Localized("Mothership/" + Enum.GetName(typeFromHandle, value2));
			}
		}

		private void CategoryButtonClicked(ITSupportMothershipCustomisationSlot.CustomisationSlotType slot)
		{
			m_currentCategory = slot;
			Populate();
		}

		private void OnSelect(ITSupportMothershipItemDesc _desc)
		{
			// Leaves the inventory state before pushing the place-item state with a one-item
			// array.
			GameController.instance.GoToPreviousState();
			GameController.instance.SetCurrentState(new ITSupportMothershipPlaceItemState(new ITSupportMothershipItemDesc[1]
			{
				_desc
			}));
		}
	}
}
