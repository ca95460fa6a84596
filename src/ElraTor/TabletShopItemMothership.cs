/*
 * A mothership shop item that copies its name, price, icon, description and brand from an item
 * description and maps the description's slot type to the type used by the shop's filters.
 * UpdateUI forces OutOfStock when the count runs out, turns New into InStore after the arrival
 * day, and shows a new or rare flash for the resulting state. Items are ordered by their id with
 * the first underscore-digit run removed, then by price, then by full id, so numbered variants of
 * one item sit together.
 */
using System;
using UnityEngine;

namespace ElraTor
{
    public class TabletShopItemMothership : TabletShopItemBase, IComparable<TabletShopItemMothership>
    {
        [SerializeField] private GameObject m_rareFlash;
        [SerializeField] private GameObject m_newFlash;

        [SerializeField] private MothershipBrandFilter m_brand;
        [SerializeField] private MothershipTypeFilter m_type;

        /// <summary>
        /// Cached on first access from the id.
        /// </summary>
        string m_sortID;

        string SortID
        {
            get
            {
                if (m_sortID == null)
                {
                    // Removes the first underscore followed by digits; the pattern has one group,
                    // so the last group spans that match. E.g. "lamp_02_red" becomes "lamp_red",
                    // and an id with no such run is used unchanged.
                    var idMatch = System.Text.RegularExpressions.Regex.Match(id, @"(_\d+)");
                    if (idMatch.Success)
                    {
                        var lastGroup = idMatch.Groups[idMatch.Groups.Count - 1];
                        m_sortID = id.Remove(lastGroup.Index, lastGroup.Length);
                    }
                    else
                    {
                        m_sortID = id;
                    }
                }
                return m_sortID;
            }
        }

        public MothershipBrandFilter brand { get { return m_brand; } }
        public MothershipTypeFilter type { get { return m_type; } }

        public void Initialise(TabletShopBase _shop, ITSupportMothershipItemDesc _itemDesc, int _stockCount = 1)
        {
            m_owner = _shop;
            m_stockCount = _stockCount;
            m_id = _itemDesc.id;
            gameObject.name = m_id;

            m_itemName = _itemDesc.GetNameLocalised();
            m_price = _itemDesc.cost;
            m_image = _itemDesc.Icon;
            m_description = _itemDesc.GetDescriptionLocalised();
            m_type = GetMothershipTypeFromSlotType(_itemDesc.SlotType);
            m_brand = _itemDesc.brand;

            // Arrival is stamped as today, so the New state lasts only until the calendar moves
            // on.
            int today = CareerStatus.Get().GetCalendar().GetToday();
            m_arrivalDate = today;

            m_nameText.text = m_itemName;
            m_descriptionText.text = m_description;
            m_priceText.text = m_price.ToString();
            m_iconDisplay.texture = m_image;

            // Both flashes start hidden; UpdateUI enables the one the state needs.
            m_rareFlash.SetActive(false);
            m_newFlash.SetActive(false);

            UpdateUI();
        }

        private MothershipTypeFilter GetMothershipTypeFromSlotType(ITSupportMothershipCustomisationSlot.CustomisationSlotType _type)
        {
            // Slot types without a case fall back to Any after logging a warning, so such items
            // appear only under the Any type filter.
            MothershipTypeFilter filter = MothershipTypeFilter.Any;
            switch(_type)
            {
                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Counter:
                filter = MothershipTypeFilter.Counter; break;

                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Floor:
                filter = MothershipTypeFilter.Floor; break;

                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Hanging:
                filter = MothershipTypeFilter.Hanging; break;

                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Large:
                filter = MothershipTypeFilter.Large; break;

                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Shelf:
                filter = MothershipTypeFilter.Shelf; break;

                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Standing:
                filter = MothershipTypeFilter.FreeStanding; break;

                case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Wall:
                filter = MothershipTypeFilter.Wall; break;

                default:
                Debug.LogWarning("TabletShopItemMothership:Unimplemented type: " + _type);
                break;
            }

            return filter;
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            // A count of zero or less turns any state except Unavailable into OutOfStock, before
            // the New check below.
            if(m_stockAvailability != TabletShopStockAvailability.Unavailable && m_stockCount <= 0)
            {
                m_stockAvailability = TabletShopStockAvailability.OutOfStock;
            }

            int today = CareerStatus.Get().GetCalendar().GetToday();
            // New lasts only for the arrival day; e.g. arrived on day 7 and viewed on day 8, it
            // becomes InStore.
            if(m_stockAvailability == TabletShopStockAvailability.New && m_arrivalDate != today)
            {
                m_stockAvailability = TabletShopStockAvailability.InStore;
            }

            switch (m_stockAvailability)
            {
                case TabletShopStockAvailability.Unavailable:
                {
                    m_newFlash.SetActive(false);
                    m_rareFlash.SetActive(false);
                }
                break;

                case TabletShopStockAvailability.New:
                {
                    m_newFlash.SetActive(true);
                    m_rareFlash.SetActive(false);
                }
                break;

                case TabletShopStockAvailability.InStore:
                {
                    m_newFlash.SetActive(false);
                    m_rareFlash.SetActive(false);
                }
                break;

                case TabletShopStockAvailability.OutOfStock:
                {
                    m_newFlash.SetActive(false);
                    m_rareFlash.SetActive(false);

                    m_statusOverlayText.text = "OUT OF STOCK!";
                }
                break;

                // LastChance items show the rare flash.
                case TabletShopStockAvailability.LastChance:
                {
                    m_newFlash.SetActive(false);
                    m_rareFlash.SetActive(true);
                }
                break;

                default:
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Orders by the sort id, then price, then full id. E.g. "lamp_01" costing 20 and "lamp_02"
        /// costing 10 share sort id "lamp", so "lamp_02" comes first; equal prices fall back to id
        /// order. String comparisons here are culture-sensitive.
        /// </summary>
        public int CompareTo(TabletShopItemMothership _other)
        {
            int result = SortID.CompareTo(_other.SortID);
            if(result != 0)
            {
                return result;
            }

            result = price.CompareTo(_other.price);
            if(result != 0)
            {
                return result;
            }

            return id.CompareTo(_other.m_id);
        }
    }
}
