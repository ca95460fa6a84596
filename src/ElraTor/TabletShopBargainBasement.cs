/*
 * Bargain Basement shop page: stock items are instantiated from a prefab into a grid and saved to
 * the Bargain Basement progression data, and the item list stays hidden behind a
 * terms-and-conditions panel until those are accepted or a debug setting bypasses them. Stock is
 * added by item id, merged into an existing entry with the same id, marked last chance, removed,
 * and filtered by availability through the filter buttons.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
	public class TabletShopBargainBasement : TabletShopBase
	{
		[Header("Bargain Basement")]
		[SerializeField]
		private GameObject m_termsAndConditions;

		[SerializeField, Tooltip("This button will automatically be clicked when the player accepts the T&Cs.")]
		private Button m_defaultActiveButton;

		[SerializeField]
		private Sprite[] m_bundleTypeSprites;

		[SerializeField]
		private int m_minimumDelayedDaysForLateDelivery = 1;

		[SerializeField]
		private int m_maximumDelayedDaysForLateDelivery = 2;

		/// <summary>
		/// Current availability filter; OnFilterItems treats InStore as show every availability
		/// except out of stock.
		/// </summary>
		private TabletShopStockAvailability m_filter = TabletShopStockAvailability.InStore;

		public int minimumDelayedDaysForLateDelivery
		{
			get
			{
				return this.m_minimumDelayedDaysForLateDelivery;
			}
		}

		public int maximumDelayedDaysForLateDelivery
		{
			get
			{
				return this.m_maximumDelayedDaysForLateDelivery;
			}
		}

		public bool TermsAndConditionsAccepted
		{
			get
			{
				// True if either the saved flag or the debug override is set; the private setter
				// writes only the saved flag, so the debug override cannot be cleared through it.
				return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetBargainBasementData().m_termsAndConditionsAccepted || SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.UncleTimTermsAccepted;
			}
			private set
			{
				SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetBargainBasementData().m_termsAndConditionsAccepted = value;
			}
		}

		public override void Initialise()
		{
			base.Initialise();
			// Starts with the item list hidden; only OnFilterItems shows it, and only once the
			// terms are accepted.
			this.m_scrollRect.gameObject.SetActive(false);
			this.m_termsAndConditions.SetActive(!this.TermsAndConditionsAccepted);
		}

		public override void AddToStock(string _shopItemID, TabletShopStockAvailability _stockAvailability, int _count, int _daysLeftOnSale)
		{
			// Looks the id up in the DLC's Bargain Basement item descriptions; an unknown id logs
			// an error and adds nothing.
			ITSupportBargainBasementItemDesc itemDesc = SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.GetItemDescriptions().Find((ITSupportBargainBasementItemDesc desc) => desc.id == _shopItemID);
			if (itemDesc != null)
			{
				this.AddToStock(itemDesc, _stockAvailability, _count, _daysLeftOnSale);
				return;
			}
			UnityEngine.Debug.LogErrorFormat("BargainBasement: No item with id {0} exist in the shop!", new object[]
			{
				_shopItemID
			});
		}

		public override void AddToStock(ITSupportShopItemDescBase _itemDesc, TabletShopStockAvailability _stockAvailability, int _count, int _remainingDaysOnSale)
		{
			this.AddToStock(_itemDesc as ITSupportBargainBasementItemDesc, _stockAvailability, _count, _remainingDaysOnSale);
		}

		public void AddToStock(ITSupportBargainBasementItemDesc _itemDesc, TabletShopStockAvailability _stockAvailability, int _count, int _daysLeftOnSale)
		{
			// An existing entry with the same id is topped up by _count and takes the new
			// availability and days left, rather than adding a second grid item.
			bool alreadyInStock = this.m_stock.Any((TabletShopItemBase item) => item.id == _itemDesc.id);
			if (alreadyInStock)
			{
				TabletShopItemBase tabletShopItemBase = this.m_stock.Find((TabletShopItemBase item) => item.id == _itemDesc.id);
				tabletShopItemBase.IncreaseStockCount(_count);
				tabletShopItemBase.SetStockAvailability(_stockAvailability);
				tabletShopItemBase.SetRemainingDaysOnSale(_daysLeftOnSale);
				return;
			}
			// A new item is initialised as New and then set to the requested availability, so the
			// passed value wins; ApplyIncorrectFlaw runs only when an item is first added.
			_itemDesc.ApplyIncorrectFlaw();
			this.m_stock.Add(UnityEngine.Object.Instantiate<GameObject>(this.m_shopItemPrefab, this.m_shopItemsGridLayoutGroup.transform).GetComponent<TabletShopItemBase>());
			TabletShopItemBargainBasement tabletShopItemBargainBasement = this.m_stock.Last<TabletShopItemBase>().GetComponent<TabletShopItemBargainBasement>();
			tabletShopItemBargainBasement.Initialise(this, _itemDesc, TabletShopStockAvailability.New, _count);
			tabletShopItemBargainBasement.SetStockAvailability(_stockAvailability);
			tabletShopItemBargainBasement.SetRemainingDaysOnSale(_daysLeftOnSale);
		}

		public override void RemoveFromStock(TabletShopItemBase _item)
		{
			// The item's object is destroyed only if it was in the stock list, so removing an item
			// that is not there does nothing.
			if (this.m_stock.Remove(_item))
			{
				UnityEngine.Object.Destroy(_item.gameObject);
			}
		}

		public void SetItemLastChance(string _itemID)
		{
			TabletShopItemBase tabletShopItemBase = this.m_stock.Find((TabletShopItemBase item) => item.id == _itemID);
			if (tabletShopItemBase)
			{
				TabletShopItemBargainBasement tabletShopItemBargainBasement = tabletShopItemBase as TabletShopItemBargainBasement;
				tabletShopItemBargainBasement.SetLastChance();
				tabletShopItemBargainBasement.UpdateUI();
				return;
			}
			UnityEngine.Debug.LogWarningFormat("BargainBasement: {0} could not be set to last chance, because it's not in the stock list", new object[]
			{
				_itemID
			});
		}

		public override void SaveStock()
		{
			ITSupportStoryDLC.ITSupportProgression.BargainBasementData bargainBasementData = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetBargainBasementData();
			// Stock entries go into the progression stock list and the save day is written through
			// the out parameter; LoadStock passes the same two fields back by ref.
			base.SaveStock(bargainBasementData.m_stockData, out bargainBasementData.m_saveDay);
		}

		public override void LoadStock()
		{
			ITSupportStoryDLC.ITSupportProgression.BargainBasementData bargainBasementData = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetBargainBasementData();
			this.LoadStock(bargainBasementData.m_stockData, ref bargainBasementData.m_saveDay);
			this.UpdateStockUI();
		}

		public void OnFilter(BargainBasementFilterButtonType _buttonType)
		{
			// All, New and LastChance set the filter and refilter; the terms button reopens the
			// terms panel and hides the list; any other value throws.
			switch (_buttonType)
			{
			case BargainBasementFilterButtonType.All:
				this.m_filter = TabletShopStockAvailability.InStore;
				this.OnFilterItems(true);
				return;
			case BargainBasementFilterButtonType.New:
				this.m_filter = TabletShopStockAvailability.New;
				this.OnFilterItems(true);
				return;
			case BargainBasementFilterButtonType.LastChance:
				this.m_filter = TabletShopStockAvailability.LastChance;
				this.OnFilterItems(true);
				return;
			case BargainBasementFilterButtonType.TermsAndConditions:
				this.m_termsAndConditions.SetActive(true);
				this.m_scrollRect.gameObject.SetActive(false);
				return;
			default:
				throw new NotImplementedException();
			}
		}

		public override void OnFilterItems(bool _updateScrollView)
		{
			if (!this.TermsAndConditionsAccepted)
			{
				return;
			}
			base.OnFilterItems(_updateScrollView);
			this.m_scrollRect.gameObject.SetActive(true);
			this.m_termsAndConditions.SetActive(false);
			// InStore and OutOfStock filters admit every availability, other filters only matching
			// items, and out-of-stock items are hidden in every case. Example: with filter New, a
			// LastChance item is hidden and a New item shown; with All (InStore) both show.
			bool showsAnyAvailability = this.m_filter == TabletShopStockAvailability.InStore || this.m_filter == TabletShopStockAvailability.OutOfStock;
			foreach (TabletShopItemBase tabletShopItemBase in this.m_stock)
			{
				TabletShopItemBargainBasement bargainItem = tabletShopItemBase.GetComponent<TabletShopItemBargainBasement>();
				if (!showsAnyAvailability && bargainItem.stockAvailability != this.m_filter)
				{
					bargainItem.gameObject.SetActive(false);
				}
				else if (bargainItem.stockAvailability == TabletShopStockAvailability.OutOfStock)
				{
					bargainItem.gameObject.SetActive(false);
				}
				else
				{
					bargainItem.gameObject.SetActive(true);
				}
			}
		}

		public override void UpdateAndFilterItems()
		{
			base.UpdateAndFilterItems();
		}

		public void AcceptTermsAndConditions()
		{
			// The flag is saved first so that the default button's click, such as a filter button
			// that checks the flag, goes through and reveals the list.
			this.TermsAndConditionsAccepted = true;
			if (this.m_defaultActiveButton)
			{
				this.m_defaultActiveButton.onClick.Invoke();
			}
		}

		public Sprite GetSpriteForBundleType(ITSupportBargainBasementItemDesc.BargainBasementBundleType _type)
		{
			// The enum value is the array index, so m_bundleTypeSprites must follow the enum's
			// order and cover every value used.
			return this.m_bundleTypeSprites[(int)_type];
		}
	}
}
