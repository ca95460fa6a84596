/*
 * Serializable record of one shop item's saved stock state, filled by
 * TabletShopItemBase.GetItemSaveData.
 */
using System;
using UnityEngine;

namespace ElraTor
{
    [Serializable]
    public class TabletShopStockItemData
    {
        [SerializeField] public string m_id;
        [SerializeField] public int m_stockCount;
        [SerializeField] public TabletShopStockAvailability m_stockAvailability;
        [SerializeField] public int m_daysLeftOnSale;

        /// <summary>
        /// The arguments put days left on sale before availability, which differs from the field
        /// order.
        /// </summary>
        public TabletShopStockItemData(string _id, int _stockCount, int _daysLeftOnSale, TabletShopStockAvailability _stockAvailability)
        {
            m_id = _id;
            m_stockCount = _stockCount;
            m_stockAvailability = _stockAvailability;
            m_daysLeftOnSale = _daysLeftOnSale;
        }
    }
}
