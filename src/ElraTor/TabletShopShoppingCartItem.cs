using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    /// <summary>
    /// One cart row for an item, holding a unit count between 1 and the item's current stock.
    /// </summary>
    public class TabletShopShoppingCartItem : MonoBehaviour
    {
        [SerializeField]
        protected string m_id;

        [SerializeField]
        protected int m_count;

        [SerializeField]
        protected Text m_itemNameText;

        [SerializeField]
        protected Text m_countText;

        [SerializeField]
        protected Text m_priceText;

        [SerializeField]
        protected GameObject m_increaseButton;

        protected TabletShopShoppingCart m_owner;

        protected TabletShopItemBase m_item;

        public string id
        {
            get { return m_id; }
        }

        public int count
        {
            get { return m_count; }
        }

        public TabletShopItemBase item
        {
            get { return m_item; }
        }

        public bool IsNew()
        {
            return m_item.stockAvailability == TabletShopStockAvailability.New;
        }

        /// <summary>
        /// Bargain items return their part list once regardless of count; other items return the id
        /// once per unit.
        /// </summary>
        public List<string> GetIdList()
        {
            var returnList = new List<string>();

            if (m_item is TabletShopItemBargainBasement)
            {
                var bbItem = (m_item as TabletShopItemBargainBasement);
                returnList.AddRange(bbItem.parts);
            }
            else
            {
                for (int i = 0; i < m_count; i++)
                {
                    returnList.Add(id);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Initialize shopping cart item
        /// </summary>
        /// <param name="_owner">The shopping cart that owns this item</param>
        /// <param name="_item">The item associated with this object</param>
        public void Initialize(TabletShopShoppingCart _owner, TabletShopItemBase _item)
        {
            m_owner = _owner;
            m_item = _item;
            m_id = _item.id;
            m_count = 1;
            UpdateUI();
        }

        /// <summary>
        /// Increase the item count
        /// </summary>
        public void OnIncrease(int _count = 1)
        {
            // Clamped to the item's stock, so increasing never exceeds what is available.
            m_count = Mathf.Clamp(m_count + _count, 0, m_item.stockCount);
            UpdateUI();
        }

        /// <summary>
        /// Decrease the item count.
        /// </summary>
        /// <param name="_count">Amount to reduce by. Default is 1.</param>
        public void OnDecrease(int _count = 1)
        {
            // At zero the entry asks the cart to remove and destroy it.
            m_count = Mathf.Clamp(m_count - _count, 0, m_item.stockCount);
            UpdateUI();

            if (m_count <= 0)
            {
                m_owner.Remove(this);
            }
        }

        /// <summary>
        /// Remove this item from the shopping cart
        /// </summary>
        public void OnRemove()
        {
            m_owner.Remove(this);
        }

        /// <summary>
        /// Update this item's UI
        /// </summary>
        public void UpdateUI()
        {
            // The item is dereferenced here before the null check below, so the else branch is
            // reached only after these lines succeed.
            m_itemNameText.text = m_item.itemName;
            m_countText.text = m_count.ToString();
            m_priceText.text = string.Format("${0}", m_item.price * m_count);

            if (m_item)
            {
                // The increase button appears only while more stock remains than is already in the
                // cart.
                bool hasStock = m_count < m_item.stockCount;
                m_increaseButton.SetActive(hasStock); //hide button if not enough stock

            }
            else
            {
                m_increaseButton.SetActive(false);
            }


            // Every row refresh also recomputes the whole cart total.
            m_owner.UpdateUI();
        }

        public int GetTotalPrice()
        {
            return m_item.price*m_count;
        }

        /// <summary>
        /// Calls the item to call to reduce its stock count
        /// </summary>
        public void RemoveItemFromStock()
        {
            if (m_item)
            {
                m_item.ReduceStock(m_count);
                // Zeroed so the entry no longer contributes to totals or id lists after purchase.
                m_count = 0; // all items in this stock item entry need to be zeroed
            }
            else
            {
                Debug.LogErrorFormat("{0}: item reference was null. Items were not removed from the stock!", this.GetType().Name);
            }

        }
    }
}
