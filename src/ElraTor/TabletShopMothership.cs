/*
 * The mothership shop creates mothership items from the DLC's item descriptions, keeps stock in
 * the DLC progression's mothership data, and filters the grid by type, brand and a new-only
 * toggle. Filter buttons and the toggle each update one criterion and refilter, resetting the
 * scroll only when that criterion changed. Filtering hides non-matching items and moves the
 * visible ones, sorted, to the front of the grid, showing a label when none match. On the first
 * open it clicks the default top-bar and side-bar buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class TabletShopMothership : TabletShopBase
    {
        [SerializeField] private Button m_defaultTopBarButton;
        [SerializeField] private Button m_defaultSideBarButton;
        [SerializeField] private Text m_noMatchingItemsLabel;

        MothershipTypeFilter m_typeFilter;
        MothershipBrandFilter m_brandFilter;
        bool m_newFilter = false;

        bool m_isFirstTimeOpening = true;

        public override void AddToStock(string _shopItemID, TabletShopStockAvailability _stockAvailability, int _count, int _remainingDaysOnSale)
        {
            // Because LoadStock re-adds saved entries through this overload, saved counts are
            // replaced by 32 as well.
            _count = 32; //Make sale items available on the mothership until further notice

            // Looks the id up among the mothership's item descriptions; unknown ids are logged and
            // skipped.
            var itemDescription = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetItemDescriptions().Find(desc => desc.id == _shopItemID);
            if (itemDescription != null)
            {
                AddToStock(itemDescription, _stockAvailability, _count, _remainingDaysOnSale);
            }
            else
            {
                Debug.LogErrorFormat("Mothership: Item with id: {0} could not be added to the shop. Invalid item ID or missing description!", _shopItemID);
            }
        }

        public override void AddToStock(ITSupportShopItemDescBase _itemDesc, TabletShopStockAvailability _stockAvailability, int _count, int _remainingDaysOnSale)
        {
            AddToStock(_itemDesc as ITSupportMothershipItemDesc, _stockAvailability, _count, _remainingDaysOnSale);
        }

        public void AddToStock(ITSupportMothershipItemDesc _itemDesc, TabletShopStockAvailability _stockAvailability, int _count, int _remainingDaysOnSale)
        {
            // An id already in stock is ignored, so granting the same id twice adds it once.
            bool isAlreadyStocked = m_stock.Any(item => item.id == _itemDesc.id);
            if(isAlreadyStocked)
            {
              return;
            }

            // Spawns the prefab under the grid, which filtering later walks as the item list;
            // Initialise must have cached the grid transform.
            m_stock.Add(Instantiate(m_shopItemPrefab, m_shopItemLayoutRectTransform.transform).GetComponent<TabletShopItemBase>());
            var item = m_stock.Last().GetComponent<TabletShopItemMothership>();
            item.Initialise(this, _itemDesc, _count);
            // Availability and days on sale are applied after Initialise, whose own UpdateUI ran
            // with the prefab's availability.
            item.SetStockAvailability(_stockAvailability);
            item.SetRemainingDaysOnSale(_remainingDaysOnSale);
        }

        public override void RemoveFromStock(TabletShopItemBase _item)
        {
            // Mothership stock cannot be removed item by item.
            throw new NotSupportedException();
        }

        public override void SaveStock()
        {
            var saveData = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData();
            SaveStock(saveData.m_stockData, out saveData.m_saveDay);
        }

        public override void LoadStock()
        {
            // The save day is written on save and only compared on load.
            var saveData = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData();
            LoadStock(saveData.m_stockData, ref saveData.m_saveDay);
            UpdateStockUI();
        }

        public void OnFilterBrand(MothershipBrandFilter _brand)
        {
            var oldBrand = m_brandFilter;
            m_brandFilter = _brand;
            // The scroll resets only when the brand actually changes.
            OnFilterItems(m_brandFilter != oldBrand);
        }

        public void OnFilterType(MothershipTypeFilter _type)
        {
            var oldType = m_typeFilter;
            m_typeFilter = _type;
            OnFilterItems(m_typeFilter != oldType);
        }

        public override void OnFilterItems(bool _updateScrollView)
        {
            base.OnFilterItems(_updateScrollView);

            var itemsInFilter = new List<TabletShopItemMothership>();
            // Every child of the grid is expected to carry a TabletShopItemMothership. An item
            // shows when its type and brand match or the filter is Any, and, with the new-only
            // toggle on, when it is also New.
            foreach (Transform item in m_shopItemLayoutRectTransform.transform)
            {
                var itemMothership = item.GetComponent<TabletShopItemMothership>();
                bool validType = (itemMothership.type == m_typeFilter || m_typeFilter == MothershipTypeFilter.Any);
                bool validBrand = (itemMothership.brand == m_brandFilter || m_brandFilter == MothershipBrandFilter.Any);
                bool showItem = true;
                if (m_newFilter)
                {
                    if (itemMothership.stockAvailability != TabletShopStockAvailability.New)
                    {
                        showItem = false;
                    }
                }

                itemMothership.gameObject.SetActive(validType && validBrand && showItem);

                if (itemMothership.gameObject.activeSelf)
                {
                    itemsInFilter.Add(itemMothership);
                }
            }

            if(itemsInFilter != null)
            {
                // Sorting with the items' CompareTo and assigning sibling indexes 0, 1, 2 in turn
                // puts the visible items first in sorted order, with hidden ones after them.
                itemsInFilter.Sort();
                for (int i = 0; i < itemsInFilter.Count; i++)
                {
                    itemsInFilter[i].gameObject.transform.SetSiblingIndex(i);
                }
            }
    
            // The label tells the player nothing matches the current filters.
            if(itemsInFilter == null || itemsInFilter.Count == 0)
            {
                m_noMatchingItemsLabel.gameObject.SetActive(true);
            }
            else
            {
                m_noMatchingItemsLabel.gameObject.SetActive(false);
            }
        }

        public override void UpdateAndFilterItems()
        {
            base.UpdateAndFilterItems();

            ITSupportMothership motherShip = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership;

            m_shoppingCart.RemoveInvalidItems();
        }

        public override void OnAppOpened()
        {
            base.OnAppOpened();

            // Only the first open clicks the defaults; later opens keep the previous filters.
            if(m_isFirstTimeOpening)
            {
                m_isFirstTimeOpening = false;
                StartCoroutine(DelayedDefaultButtonClickCoroutine());
            }
        }

        IEnumerator DelayedDefaultButtonClickCoroutine()
        {
            // Invokes both default buttons' click handlers, waits a frame, then invokes them
            // again.
            for(int i = 0; i < 2; ++i)
            {
                m_defaultTopBarButton.onClick.Invoke();
                m_defaultSideBarButton.onClick.Invoke();
                yield return null;
            }
        }

        public void OnNewItemToggle(bool _showNew)
        {
            var oldFilter = m_newFilter;
            m_newFilter = _showNew;
            // The scroll resets only when the toggle's value actually changes.
            OnFilterItems(m_newFilter != oldFilter);
        }
    }
}
