/*
 * Shared behaviour for the tablet shops: a list of spawned item components, a shopping cart,
 * popups and a scrolling grid that shows the items. Subclasses decide how stock is created, saved
 * and loaded. This class supplies the save and load loops, day-by-day expiry of items, the count
 * of New items for the app's notification badge, and switching between the grid and the cart view.
 * Initialise must run before a subclass adds stock or filters, since it caches the grid's
 * RectTransform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ElraTor
{
    public abstract class TabletShopBase : MonoBehaviour
    {
        [Header("Shop Base")]
        [SerializeField] protected int m_id;
        [SerializeField] protected string m_shopName;
        [SerializeField] protected List<TabletShopItemBase> m_stock = new List<TabletShopItemBase>();
        [SerializeField] protected TabletShopShoppingCart m_shoppingCart;
        [SerializeField] protected GameObject m_orderConfirmationPopup;
        [SerializeField] protected TabletShopBlockingPopUp m_insufficientFundsPopup;

        [SerializeField] protected GameObject m_viewShoppingCartButton;
        [SerializeField] protected Text m_viewShoppingCartButtonBadgeText;

        [SerializeField] protected ScrollRect m_scrollRect;
        [SerializeField] protected RectTransform m_contentRectTransform;
        [SerializeField] protected GridLayoutGroup m_shopItemsGridLayoutGroup;

        [SerializeField] protected GameObject m_shopAppUI;

        [SerializeField] protected GameObject m_shopItemPrefab;
        protected RectTransform m_shopItemLayoutRectTransform;

        /// <summary>
        /// Count of items in the New state, recomputed by UpdateStockUI and reported through
        /// GetNumNotificationsToShow.
        /// </summary>
        int m_numIconNotificationsToShow;

        public int GetNumNotificationsToShow()
        {
            return m_numIconNotificationsToShow;
        }

        public TabletShopBlockingPopUp InsufficientFundsPopUp { get { return m_insufficientFundsPopup; } }

        public abstract void AddToStock(string _shopItemID, TabletShopStockAvailability _stockAvailability, int _count, int _daysUntilExpired);
        public abstract void AddToStock(ITSupportShopItemDescBase _itemDesc, TabletShopStockAvailability _stockAvailability, int _count, int _remainingDaysOnSale);
        public abstract void RemoveFromStock(TabletShopItemBase _item);
        public abstract void LoadStock();
        public abstract void SaveStock();

        /// <summary>
        /// Records today as the save day and replaces the contents of _stockData with one save
        /// entry per current item, in stock-list order.
        /// </summary>
        protected virtual void SaveStock(List<TabletShopStockItemData> _stockData, out int _saveDay)
        {
            _saveDay = CareerStatus.Get().GetCalendar().GetToday();

            _stockData.Clear();

            foreach (TabletShopItemBase item in m_stock)
            {
                _stockData.Add(item.GetItemSaveData());
            }
        }

        /// <summary>
        /// Rebuilds stock from saved entries. When the save day differs from today, entries still
        /// marked New become InStore and LastChance entries become Unavailable before being
        /// re-added; other states are kept. Entries are changed in place, so the passed save data
        /// changes too.
        /// </summary>
        protected virtual void LoadStock(List<TabletShopStockItemData> _stockData, ref int _saveDay)
        {
            DestroyAllStock();

            bool isSameDay = (CareerStatus.Get().GetCalendar().GetToday() == _saveDay);
            
            foreach (TabletShopStockItemData stockData in _stockData)
            {
                if ( ! isSameDay)
                {
                    switch (stockData.m_stockAvailability)
                    {
                        case TabletShopStockAvailability.New:
                        stockData.m_stockAvailability = TabletShopStockAvailability.InStore;
                        break;

                        case TabletShopStockAvailability.LastChance:
                        stockData.m_stockAvailability = TabletShopStockAvailability.Unavailable;
                        break;
                    }
                }
                
                // Dispatches to the subclass, which creates the item from its id.
                AddToStock(stockData.m_id, stockData.m_stockAvailability, stockData.m_stockCount, stockData.m_daysLeftOnSale);
            }

            UpdateStockUI();
        }

        public virtual void OnAppOpened()
        {
            m_orderConfirmationPopup.SetActive(false);
            m_insufficientFundsPopup.ShowPopUp(false);
            m_shopAppUI.SetActive(true);
            // Opening always starts on the item grid with the cart and popups hidden, then
            // refilters and scrolls back to the top.
            OnCloseShoppingCart();
            OnFilterItems(true);
        }

        public virtual void OnAppClosed()
        {
            m_shopAppUI.SetActive(false);
        }

        public virtual void Initialise()
        {
            // The cached grid transform is the parent subclasses spawn items under.
            m_shopItemLayoutRectTransform = m_shopItemsGridLayoutGroup.GetComponent<RectTransform>();
            m_orderConfirmationPopup.SetActive(false);
            m_insufficientFundsPopup.ShowPopUp(false);
            m_shoppingCart.Initialise();
        }

        public virtual void OnFilterItems(bool _updateScrollView)
        {
            if (_updateScrollView)
            {
                // A vertical scrollbar value of 1 is the top of the list.
                m_scrollRect.verticalScrollbar.value = 1.0f;
                // Resizes the scroll content after the grid has had a frame to lay out the
                // filtered items.
                StartCoroutine(FitContentPageToGridLayout());
            }

            m_shoppingCart.gameObject.SetActive(false);
            m_shopItemsGridLayoutGroup.gameObject.SetActive(true);
        }

        /// <summary>
        /// Filter items, remove invalid items from the cart, etc... Used when cart is updated.
        /// </summary>
        public virtual void UpdateAndFilterItems()
        {
            // Refreshes item states before the cart prunes entries and the grid is refiltered.
            UpdateStockUI();
            m_shoppingCart.RemoveInvalidItems();
            OnFilterItems(true);
        }

        public virtual void OnOpenShoppingCart()
        {
            m_shopItemsGridLayoutGroup.gameObject.SetActive(false);
            m_shoppingCart.gameObject.SetActive(true);
        }

        public virtual void OnCloseShoppingCart(bool _didPurchaseItems = false)
        {
            m_shoppingCart.gameObject.SetActive(false);
            m_shopItemsGridLayoutGroup.gameObject.SetActive(true);

            // The confirmation popup appears only when closing after a purchase; plain closes
            // leave it as it was.
            if (_didPurchaseItems)
            {
                m_orderConfirmationPopup.SetActive(true);
            }
        }

        public virtual void AddToCart(TabletShopItemBase _item)
        {
            m_shoppingCart.Add(_item);
        }

        public virtual void ShowShoppingCartIcon(bool _show)
        {
            m_viewShoppingCartButton.SetActive(_show);
            m_viewShoppingCartButtonBadgeText.text = m_shoppingCart.purchaseCount.ToString();
        }

        public virtual void UpdateStockUI()
        {
            m_numIconNotificationsToShow = 0;

            foreach (var item in m_stock)
            {
                // Items may change their own state while updating, so the New check reads the
                // state afterwards.
                item.UpdateUI();

                if(item.stockAvailability == TabletShopStockAvailability.New)
                {
                    m_numIconNotificationsToShow += 1;
                }
            }
        }

        /// <summary>
        /// Waits one frame so the GridLayoutGroup has resized to the active items, then copies the
        /// grid's height to the scroll content, keeping the content's width.
        /// </summary>
        IEnumerator FitContentPageToGridLayout()
        {
            for (int i = 0; i < 1; ++i)
            {
                yield return null;
            }

            m_contentRectTransform.sizeDelta = new Vector2(
                m_contentRectTransform.sizeDelta.x,
                m_shopItemsGridLayoutGroup.GetComponent<RectTransform>().sizeDelta.y);

            yield return null;
        }

        /// <summary>
        /// Give initial items given we unlock the shop.
        /// Accessed via Message Editor, must be public and take one string parameter.
        /// </summary>
        /// <param name="_itemListAsSingleString"></param>
        public void GiveInitialItems(string _itemListAsSingleString)
        {
            // Null or empty parameter strings add nothing and skip the save.
            if (string.IsNullOrEmpty(_itemListAsSingleString))
            {
                return;
            }

            var itemIDs = new List<string>();
            // Splits the single message parameter into item ids using the new-stock event's
            // parser.
            ITSupportTabletShopNewStockEvent.ParseParameters(_itemListAsSingleString, out itemIDs);
            GiveInitialItems(itemIDs);
        }

        public void GiveInitialItems(List<string> _itemList)
        {
            foreach (string itemID in _itemList)
            {
                // Each id is added as one InStore item with -1 days on sale, which
                // UpdateAndExpireItems skips.
                AddToStock(itemID, TabletShopStockAvailability.InStore, 1, -1);
            }

            // Saved immediately so the initial items persist without the app being closed.
            SaveStock();
        }

        /// <summary>
        /// Update visual representation of stock and expire items from the shop.
        /// </summary>
        public List<string> UpdateAndExpireItems()
        {
            // For each item that is not Unavailable and has a set expiry, decrements its remaining
            // days. Example: 3 becomes 2 and is stored; 1 becomes 0 and is stored, and unless the
            // item is OutOfStock it turns LastChance and its id is returned; a stored 0 becomes -1
            // and the item turns Unavailable.
            var expiredIds = new List<string>();
            foreach (var item in m_stock)
            {
                if (item.stockAvailability != TabletShopStockAvailability.Unavailable)
                {
                    int daysLeft = item.GetRemainingDaysOnSale();
                    if (daysLeft == -1) //No expire date has been set
                    {
                        continue;
                    }

                    --daysLeft;

                    if (daysLeft > 0)
                    {
                        item.SetRemainingDaysOnSale(daysLeft);
                    }
                    else if (daysLeft == 0)//Giving 0 last days
                    {
                        item.SetRemainingDaysOnSale(daysLeft);
                        if (item.stockAvailability != TabletShopStockAvailability.OutOfStock)
                        {
                            expiredIds.Add(item.id);
                            item.SetStockAvailability(TabletShopStockAvailability.LastChance);
                        }
                    }
                    else
                    {
                        item.SetStockAvailability(TabletShopStockAvailability.Unavailable);
                    }
                }
            }

            return expiredIds;
        }

        /// <summary>
        /// Clear all stock in the shop
        /// </summary>
        public void DestroyAllStock()
        {
            // Destroys each item's GameObject while iterating a copy of the list, then empties the
            // list; Unity destroys the objects at the end of the frame.
            if (m_stock.Count > 0)
            {
                var stockShuffle = m_stock.ToArray();
                for (int i = 0; i < stockShuffle.Count(); i++)
                {
                    var stock = stockShuffle[i];
                    Destroy(stock.gameObject);
                }
                m_stock.Clear();
            }
        }

        /// <summary>
        /// Search stock for given item
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public bool IsItemAlreadyAddedToStock(string _id)
        {
            // Matches on the exact id; true if any stocked item, in any state, has it.
            bool isAlreadyAdded = m_stock.Any(item => item.id == _id);
            return isAlreadyAdded;
        }

        /// <summary>
        /// Rolls a flaw against a percentage. Random.Range with ints excludes the upper bound, so
        /// the roll is 0 to 100 inclusive, 101 values. A value of 0 or less never flaws; 50 flaws
        /// on rolls 0 to 49, 50 chances in 101; 101 or more always flaws.
        /// </summary>
        public static bool HasFlaw(int _flawPercentage)
        {
            if(_flawPercentage <= 0)
            {
                return false;
            }
            else
            {
                return (UnityEngine.Random.Range(0, 101) < _flawPercentage);
            }
        }
    }
}
