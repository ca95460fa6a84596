/*
 * A bargain-basement shop item that copies its name, price, flaw and part list from an item
 * description and takes its icon from the owning bargain-basement shop. It keeps its availability
 * and badges in step with the calendar. UpdateUI first moves stale states on: New after its
 * arrival day becomes InStore, and LastChance or OutOfStock past the last day becomes Unavailable.
 * It then shows the New or last-chance badge for the resulting state, and SetLastChance records
 * the day that closes the item's sale.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElraTor
{
    public class TabletShopItemBargainBasement : TabletShopItemBase
    {
        /// <summary>
        /// Marks that no last day has been set, so the item never expires.
        /// </summary>
        const int m_lastDayUnsetValue = -1;

        [SerializeField] private GameObject m_newBadge;
        [SerializeField] private GameObject m_lastChanceBadge;

        [SerializeField] private BargainBasementFlawType m_flaw;
        [SerializeField] private int m_percentageFlaw;
        
        /// <summary>
        /// Own copy of the description's part ids, filled in Initialise.
        /// </summary>
        private List<string> m_parts;

        int m_lastDay = m_lastDayUnsetValue;

        public int arrivalDate { get { return m_arrivalDate; } }
        public BargainBasementFlawType flaw { get { return m_flaw; } }
        public int percentageFlaw { get { return m_percentageFlaw; } }
        public List<string> parts { get { return m_parts; } }

        public bool IsExpired(int _today)
        {          
            // Expired only once a last day exists and today is strictly after it; e.g. last day 5
            // is still live on day 5 and expired on day 6.
            bool isExpired = (m_lastDay != m_lastDayUnsetValue && _today > m_lastDay);

            return isExpired;
        }

        public void Initialise(TabletShopBase _shop, ITSupportBargainBasementItemDesc _itemDesc, TabletShopStockAvailability _availability, int _stockCount = 1)
        {
            m_owner = _shop;
            m_stockCount = _stockCount;
            m_id = _itemDesc.id;
            gameObject.name = m_id;
            m_flaw = _itemDesc.flaw;
            m_percentageFlaw = _itemDesc.percentageFlaw;
            m_parts = new List<string>();
            m_parts.AddRange(_itemDesc.parts);

            m_itemName = _itemDesc.GetNameLocalised();
            m_description = _itemDesc.GetDescriptionLocalised();
            m_price = _itemDesc.cost;
            // _shop is expected to be a TabletShopBargainBasement, since the icon sprite is looked
            // up through this cast.
            var bbShop = m_owner as TabletShopBargainBasement;
            m_iconDisplay.texture = bbShop.GetSpriteForBundleType(_itemDesc.bundleType).texture;
            int today = CareerStatus.Get().GetCalendar().GetToday();
            // Arrival is stamped as today, so a New item shows its badge only on the day it was
            // initialised.
            m_arrivalDate = today;

            m_stockAvailability = _availability;

            m_nameText.text = m_itemName;
            m_descriptionText.text = m_description;
            m_priceText.text = m_price.ToString();

            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            int today = CareerStatus.Get().GetCalendar().GetToday();

            // The first pass moves the state forward with the calendar; the second pass sets
            // badges for whatever state results.
            switch (m_stockAvailability)
            {
                case TabletShopStockAvailability.New:
                {
                    bool isNew = (today == m_arrivalDate);            
                    if ( ! isNew)
                    {
                        m_stockAvailability = TabletShopStockAvailability.InStore;
                    }
                }
                break;

                case TabletShopStockAvailability.LastChance:
                case TabletShopStockAvailability.OutOfStock:
                {
                    if (IsExpired(today))
                    {
                        m_stockAvailability = TabletShopStockAvailability.Unavailable;
                    }
                }
                break;
            }

            switch (m_stockAvailability)
            {
                case TabletShopStockAvailability.Unavailable:
                {
                    m_newBadge.SetActive(false);
                    m_lastChanceBadge.SetActive(false);
                }
                break;

                case TabletShopStockAvailability.New:
                    {
                        m_newBadge.SetActive(true);
                        m_lastChanceBadge.SetActive(false);
                    }
                    break;

                case TabletShopStockAvailability.InStore:
                {
                    m_newBadge.SetActive(false); ;
                    m_lastChanceBadge.SetActive(false);
                }
                break;

                case TabletShopStockAvailability.LastChance:
                {
                    m_newBadge.SetActive(false); ;
                    m_lastChanceBadge.SetActive(true);
                }
                break;

                case TabletShopStockAvailability.OutOfStock:
                {
                    m_newBadge.SetActive(false); ;
                    m_lastChanceBadge.SetActive(false);
                    m_statusOverlayText.text = "OUT OF STOCK!";
                }
                break;

                default:
                {
                    // Any availability value not listed above throws.
                    throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        public void SetLastChance()
        {
            // Unavailable items are left alone. OutOfStock items get today as their last day but
            // keep their state, so they become Unavailable after today. Any other state becomes
            // LastChance with today as its last day.
            switch (m_stockAvailability)
            {
                case TabletShopStockAvailability.Unavailable:
                {
                    break;
                }

                case TabletShopStockAvailability.OutOfStock:
                {
                    int today = CareerStatus.Get().GetCalendar().GetToday();
                    m_lastDay = today;
                    break;
                }
                    
                default:
                {
                    int today = CareerStatus.Get().GetCalendar().GetToday();
                    m_lastDay = today;
                    m_stockAvailability = TabletShopStockAvailability.LastChance;
                    break;
                }
            }
        }
    }
}
