/*
 * Holds one shop item's display data and stock state, and drives the item's card: name,
 * description, price, stock count, add-to-cart button and an overlay shown when nothing is in
 * stock. Stock count and availability are linked. Running out, or being set Unavailable or
 * OutOfStock, zeroes the count, and restocking an Unavailable item marks it New. GetItemSaveData
 * packs the id, count, days left on sale and availability into a TabletShopStockItemData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class TabletShopItemBase : MonoBehaviour
    {
        [SerializeField]
        protected Text m_nameText;

        [SerializeField]
        protected Text m_descriptionText;

        [SerializeField]
        protected Text m_priceText;

        [SerializeField]
        protected Text m_stockCountText;

        [SerializeField]
        protected GameObject m_addToCartButton;

        [SerializeField]
        protected GameObject m_statusOverlay;

        [SerializeField]
        protected Text m_statusOverlayText;

        [SerializeField]
        protected int m_arrivalDate;

        [SerializeField]
        protected RawImage m_iconDisplay;

        [SerializeField]
        protected TabletShopStockAvailability m_stockAvailability;

        protected string m_id;

        protected string m_itemName;

        protected int m_price; //dollars

        protected Texture2D m_image;

        protected string m_description;

        protected TabletShopBase m_owner;

        protected int m_stockCount;

        /// <summary>
        /// -1 is the default days-left value, kept until SetRemainingDaysOnSale assigns one.
        /// </summary>
        protected int m_daysLeftOnSale = -1;

        public string id
        {
            get { return m_id; }
        }

        public string itemName
        {
            get { return m_itemName; }
        }

        public int price
        {
            get { return m_price; }
        }

        public Texture2D image
        {
            get { return m_image; }
        }

        public string description
        {
            get { return m_description; }
        }

        public int stockCount
        {
            get { return m_stockCount; }
        }

        public TabletShopStockAvailability stockAvailability
        {
            get { return m_stockAvailability; }
        }

        /// <summary>
        /// Increase the stock count.
        /// </summary>
        /// <param name="_addedStockCount">The amount to add</param>
        public void IncreaseStockCount(int _addedStockCount)
        {
            // A restock revives an Unavailable item as New and keeps every other state. This
            // method does not refresh the UI.
            if (m_stockAvailability == TabletShopStockAvailability.Unavailable)
            {
                m_stockAvailability = TabletShopStockAvailability.New;
            }

            m_stockCount += _addedStockCount;
        }

        /// <summary>
        /// Reduce the stock count by the count amount
        /// </summary>
        /// <param name="_count">The amount to reduce by</param>
        public virtual void ReduceStock(int _count)
        {
            // The count never goes below zero: a stock of 3 reduced by 5 gives 0, and the item
            // becomes OutOfStock.
            m_stockCount = Mathf.Max(m_stockCount - _count, 0);

            if (m_stockCount == 0)
            {
                m_stockAvailability = TabletShopStockAvailability.OutOfStock;
            }

            UpdateUI();
        }

        /// <summary>
        /// Set the stock availability.
        /// </summary>
        /// <param name="_stockAvailability">The stock availability to assign</param>
        public virtual void SetStockAvailability(TabletShopStockAvailability _stockAvailability)
        {
            m_stockAvailability = _stockAvailability;

            // Only Unavailable and OutOfStock zero the count. New, InStore and LastChance keep it,
            // and any other enum value throws ArgumentOutOfRangeException.
            switch (m_stockAvailability)
            {
                case TabletShopStockAvailability.Unavailable:
                    m_stockCount = 0;
                    break;
                case TabletShopStockAvailability.New:
                    break;
                case TabletShopStockAvailability.InStore:
                    break;
                case TabletShopStockAvailability.LastChance:
                    break;
                case TabletShopStockAvailability.OutOfStock:
                    m_stockCount = 0;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("_stockAvailability", _stockAvailability, null);
            }

            UpdateUI();
        }

        public void SetRemainingDaysOnSale(int _days)
        {
            m_daysLeftOnSale = _days;
        }

        public int GetRemainingDaysOnSale()
        {
            return m_daysLeftOnSale;
        }

        /// <summary>
        /// Update the UI
        /// </summary>
        public virtual void UpdateUI()
        {
            // Visibility follows the count alone, not the availability state. With no stock the
            // add-to-cart button is hidden, the status overlay is shown, and the texts keep their
            // previous values.
            bool stockAvailable = m_stockCount > 0;

            m_stockCountText.gameObject.SetActive(stockAvailable);
            m_addToCartButton.gameObject.SetActive(stockAvailable);
            m_statusOverlay.SetActive(!stockAvailable);

            if (stockAvailable)
            {
                m_stockCountText.gameObject.SetActive(false);
                m_stockCountText.text = string.Format("Stock count: {0}", m_stockCount);
                m_nameText.text = m_itemName;
                m_descriptionText.text = m_description;
                m_priceText.text = m_price.ToCash();
            }
        }

        /// <summary>
        /// Add to shopping cart
        /// </summary>
        public virtual void OnAddToCart()
        {
            // m_owner must be set before this is called, and nothing in this class assigns it.
            m_owner.AddToCart(this);
            m_owner.ShowShoppingCartIcon(true);
        }

        /// <summary>
        /// The snapshot holds copies of the current values, so later stock changes do not alter the
        /// returned data.
        /// </summary>
        public virtual TabletShopStockItemData GetItemSaveData()
        {
            return new TabletShopStockItemData(m_id, m_stockCount, m_daysLeftOnSale, m_stockAvailability);
        }
    }
}
