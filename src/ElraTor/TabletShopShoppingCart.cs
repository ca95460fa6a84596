/*
 * Keeps the contents of one shop's cart, builds the checkout total and carries out a purchase.
 * Each entry is an instantiated TabletShopShoppingCartItem, and adding an item already in the cart
 * raises its count. UpdateUI sums every entry plus the selected delivery cost, unless postage is
 * free. OnBuy spends that total, then either delivers or schedules Mothership ids, or handles
 * bargain basement entries one at a time with their flaws, before clearing and closing the cart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace ElraTor
{
    public class TabletShopShoppingCart : MonoBehaviour
    {
        [SerializeField] private List<TabletShopShoppingCartItem> m_contents;
        [SerializeField] private TabletShopBase m_owner;
        [SerializeField] private TabletShopShoppingCartItem m_shoppingCartItemPrefab;
        [SerializeField] private Transform m_shoppingCartItemContainer;
        [SerializeField] private Text m_availableBalanceText;
        [SerializeField] private LocalizedString m_balanceTextLocalization = new LocalizedString { mTerm = "UI/UNCLETIMS_AVAILABLE_BALANCE" };
        [SerializeField] private Text m_totalPriceText;
        [SerializeField] private Text m_orderConfirmationPopupMessageText;
        [SerializeField] private TabletShopDeliveryOptionButton m_selectedDeliveryOptionButton;

        /// <summary>
        /// UpdateUI caches this value and OnBuy reads it, so OnBuy charges whatever total was last
        /// computed.
        /// </summary>
        private int m_checkoutTotal;

        public int itemCount
        {
            get { return m_contents.Count; }
        }

        private void OnValidate()
        {
            //find the owner
            if (!m_owner)
            {
                m_owner = GetComponentInParent<TabletShopBase>();
            }

            if (!m_selectedDeliveryOptionButton)
            {
                m_selectedDeliveryOptionButton = GetComponentInChildren<TabletShopDeliveryOptionButton>();
            }
        }

        /// <summary>
        /// This must be called before any other use. It creates the content list and sets each
        /// delivery button's option, so the selected button has a cost before UpdateUI reads it.
        /// </summary>
        public void Initialise()
        {
            m_contents = new List<TabletShopShoppingCartItem>();

            var deliveryOptionButtons = GetComponentsInChildren<TabletShopDeliveryOptionButton>();

            for (int i = 0; i < deliveryOptionButtons.Length; ++i)
            {
                deliveryOptionButtons[i].Initialise();
                deliveryOptionButtons[i].SetHightlightActive(false);
            }

            m_selectedDeliveryOptionButton.SetHightlightActive(true);
            UpdateUI();
            m_orderConfirmationPopupMessageText.text = m_selectedDeliveryOptionButton.confirmationMessage;
        }

        /// <summary>
        /// Add the item to the shopping cart
        /// </summary>
        /// <param name="_item">The item to add</param>
        public virtual void Add(TabletShopItemBase _item)
        {
            // Entries are matched by item id, so adding the same item again raises the existing
            // entry's count, capped at that item's stock, instead of creating a second entry.
            TabletShopShoppingCartItem shoppingCartItem = m_contents.Find(cartItem => cartItem.id == _item.id);

            // item already exists
            if (shoppingCartItem != null)
            {
                shoppingCartItem.OnIncrease();
            }
            else
            {
                m_contents.Add(Instantiate(m_shoppingCartItemPrefab, m_shoppingCartItemContainer));
                m_contents.Last().Initialize(this, _item);
            }

            UpdateUI();
        }

        /// <summary>
        /// Remove the item from the shopping cart
        /// </summary>
        /// <param name="_shoppingCartItem">The item to remove</param>
        public virtual void Remove(TabletShopShoppingCartItem _shoppingCartItem)
        {
            // The entry leaves the list before UpdateUI runs, so the new total no longer includes
            // it.
            m_contents.Remove(_shoppingCartItem);
            UpdateUI();
            Destroy(_shoppingCartItem.gameObject);
        }

        /// <summary>
        /// Empty the shopping cart
        /// </summary>
        public virtual void Clear()
        {
            // The list is copied and emptied first, so the destroy loop works on a fixed array and
            // the final UpdateUI sees an empty cart with a total of zero.
            TabletShopShoppingCartItem[] shoppingCartItems = m_contents.ToArray();

            m_contents.Clear();

            for (int i = shoppingCartItems.Length - 1; i >= 0; i--)
            {
                Destroy(shoppingCartItems[i].gameObject);
            }

            UpdateUI();
        }

        /// <summary>
        /// Update the shopping cart UI
        /// </summary>
        public void UpdateUI()
        {
            // Example: one item at 15 with a count of 2, one item at 20 with a count of 1, and
            // delivery at 10 give 15*2 + 20 + 10 = 60, or 50 with free postage. An empty cart adds
            // no delivery cost and totals 0.
            m_checkoutTotal = 0;

            if (m_contents.Count > 0)
            {
                foreach (TabletShopShoppingCartItem item in m_contents)
                {
                    m_checkoutTotal += item.GetTotalPrice();
                }
                
                m_checkoutTotal += (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.EasyModeData.FreePostage) ? m_selectedDeliveryOptionButton.deliveryOption.m_cost : 0;
            }

            m_availableBalanceText.text = string.Format(m_balanceTextLocalization, CareerStatus.Get().GetCash().ToCash());
            m_totalPriceText.text = string.Format("{0}", m_checkoutTotal.ToCash());

            m_owner.ShowShoppingCartIcon(m_contents.Count > 0);
        }

        public virtual void OnBuy()
        {
            // An empty cart, with its total of 0, makes no purchase.
            if (m_checkoutTotal <= 0)
            {
                return;
            }

            if (CareerStatus.Get().SpendCash(m_checkoutTotal,false))
            {
                DeliveryOption deliveryOption = m_selectedDeliveryOptionButton.deliveryOption;
                // The upper bound is max + 1. For integer bounds Unity's Random.Range excludes the
                // upper end, so any day count from min through max can come up. A roll of 0 means
                // instant delivery below.
                var deliveyDelayDays = (int)Random.Range(deliveryOption.m_minWorkingDays, deliveryOption.m_maxWorkingDays + 1);

                // Mothership items

                if (m_owner is TabletShopMothership)
                {
                    List<string> mothershipItemList = new List<string>();

                    // a shopping cart can contain multiple items, multiple times
                    foreach (var shoppingCartItem in m_contents)
                    {
                        // GetIdList repeats the entry's id once per unit, so two of one item give
                        // its id twice in the flat list.
                        var itemIdList = shoppingCartItem.GetIdList();
                        mothershipItemList.AddRange(itemIdList);
                    }

                    foreach (var mothershipItemID in mothershipItemList)
                    {
                        ITSupportAchievements.CheckMothershipAchievements(mothershipItemID);
                    }


                    if (deliveyDelayDays == 0) // Express shipping - Instant delivery
                    {
                        SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.PlayDoorbellSound();
                        SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.AddToDeliveryBox(mothershipItemList.ToArray());
                    }
                    else
                    {
                        // Scheduled deliveries carry all ids as one comma-joined string together
                        // with the delivery cost.
                        string mothershipItemIdString = string.Join(",", mothershipItemList.ToArray());
                        CareerStatus.Get().GetCalendar().ScheduleMothershipDelivery(deliveyDelayDays, mothershipItemIdString, deliveryOption.m_cost); // schedule delivery
                    }
                }
                else // Uncle Tim's items

                {
                    TabletShopBargainBasement tabletShopBargainBasement = (m_owner as TabletShopBargainBasement);
                    bool arrivingLate = false;

                    foreach (var shoppingCartItem in m_contents)
                    {
                        var ubuyItem = (shoppingCartItem.item as TabletShopItemBargainBasement);
                        ITSupportAchievements.CheckUncleTimAchievements(ubuyItem.id);

                        // The part list is taken before RemoveItemFromStock, which reduces the
                        // item's stock by the entry count and then sets that count to 0.
                        List<string> partIdList = shoppingCartItem.GetIdList();
                        shoppingCartItem.RemoveItemFromStock();  // reduce stock on the front end - no visual side affects e.g. available balance.

                        // Each entry starts from the shared delivery roll. A Broken flaw sets the
                        // percentage used for instant delivery, and a Late flaw may add days to
                        // this entry only.
                        int brokenPercentage = 0;
                        int itemDelayDays = deliveyDelayDays;

                        // timing effects

                        switch (ubuyItem.flaw)
                        {
                            case BargainBasementFlawType.Broken:
                                brokenPercentage = ubuyItem.percentageFlaw;
                                break;

                            case BargainBasementFlawType.Late:
                                // Late flaws are rolled per item, and the added days apply only
                                // to this item's delay.
                                var hasFlaw = TabletShopBase.HasFlaw(ubuyItem.percentageFlaw);
                                if (hasFlaw)
                                {
                                    arrivingLate = true; // set this to send a separate delay email at the end of the sale

                                    // If a part is late, randomly choose between the min and max days late (range), then add that to the standard delivery period.
                                    int delayDaysBy = Random.Range(tabletShopBargainBasement.minimumDelayedDaysForLateDelivery, tabletShopBargainBasement.maximumDelayedDaysForLateDelivery);
                                    itemDelayDays += delayDaysBy;
                                }
                                break;
                        }

                        // Standard shipping? Schedule the order
                        if (itemDelayDays > 0)
                        {
                            // A late entry whose added days lift an instant delivery above 0 is
                            // scheduled instead. The scheduler gets the flaw type and percentage,
                            // not brokenPercentage.
                            string partsToAdd = string.Join(",", partIdList.ToArray());
                            CareerStatus.Get().GetCalendar().ScheduleBargainBasementDelivery(itemDelayDays, partsToAdd, deliveryOption.m_cost, ubuyItem.flaw, ubuyItem.percentageFlaw);
                        }
                        else
                        {
                            // Add parts to the delivery box
                            InstantDeliverUncleTimParts(partIdList, brokenPercentage);
                        }
                    }

                    // Send separate email for the delayed order
                    if (arrivingLate)
                    {
                        // One late notice covers the whole order, however many entries were late.
                        // It is dated today and has an empty id list.
                        Email ubuyConfirmationEmail = new ITSupportShopEmailMessage(ITSupportShopEmailMessage.ShopType.UNCLE_TIM, ITSupportShopEmailMessage.MessageType.LATE, CareerStatus.Get().GetCalendar().GetToday(), new List<string>());
                        CareerStatus.Get().AddEmailMessage(ubuyConfirmationEmail);
                    }
                }

                Clear();
                SoundPlayer.Get().Play2DSound(SoundPlayer.Get().m_purchaseItemSound);
                m_owner.OnCloseShoppingCart(true);
            }
            else
            {
                // When SpendCash refuses, no stock is reduced and the cart keeps its contents.
                m_owner.InsufficientFundsPopUp.ShowPopUp(true);

                Debug.LogWarningFormat("{0}.ShoppingCart: Could not buy item. Account frozen or reached hard limit!", m_owner.GetType().Name);
            }
        }
        
        /// <summary>
        /// Delivered immediately by opening the cardboard box.  A cleanup tool.
        /// </summary>
        public static void InstantDeliverUncleTimParts(List<string> _partsInThisBox, int _brokenPercentage)
        {
            // The doorbell plays once per call. Each part is then checked separately with HasFlaw
            // against the same percentage.
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.PlayDoorbellSound();

            foreach (var part in _partsInThisBox)
            {
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.AddToDeliveryBox(part, TabletShopBase.HasFlaw(_brokenPercentage));
            }
        }


        public static void InstantDeliverMothershipItems(List<string> _mothershipItemList)
        {
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.PlayDoorbellSound();

            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.AddToDeliveryBox(_mothershipItemList.ToArray());
        }
   
        /// <summary>
        /// The old choice is unhighlighted before switching, and the total is recalculated because
        /// the delivery cost may differ.
        /// </summary>
        public void OnChooseDeliveryOption(TabletShopDeliveryOptionButton _deliveryOptionButton)
        {
            m_selectedDeliveryOptionButton.SetHightlightActive(false);
            m_selectedDeliveryOptionButton = _deliveryOptionButton;
            m_selectedDeliveryOptionButton.SetHightlightActive(true);
            m_orderConfirmationPopupMessageText.text = m_selectedDeliveryOptionButton.confirmationMessage;

            UpdateUI();
        }

        // Clean up any items which are now in an unavailable stock state
        public void RemoveInvalidItems()
        {
            // iterating through shopping cart
            for (int i = m_contents.Count - 1; i >= 0; i--)
            {
                // ensure item being displayed actually exists
                if (m_contents[i].item != null)
                {
                    // Walking the list backwards keeps indices valid while Remove, or OnDecrease
                    // reaching 0, deletes entries.
                    TabletShopShoppingCartItem shoppingCartItem = m_contents[i];

                    // An entry stays only if its item has stock and is neither Unavailable nor
                    // OutOfStock.
                    bool stockIsAvailable = shoppingCartItem.item.stockCount > 0 && shoppingCartItem.item.stockAvailability != TabletShopStockAvailability.Unavailable && shoppingCartItem.item.stockAvailability != TabletShopStockAvailability.OutOfStock;

                    // remove item if stock has been removed
                    if (!stockIsAvailable)
                    {
                        Remove(m_contents[i]);
                    }
                    else if (shoppingCartItem.count > shoppingCartItem.item.stockCount) // account for stock reduction - the cart count may not exceed the remaining stock
                    {
                        // OnDecrease clamps to the item's stock, so one call fixes an oversized
                        // entry: a count of 5 with a stock of 2 becomes 2, not 4.
                        shoppingCartItem.OnDecrease();
                    }
                }
                else // null item
                {
                    Remove(m_contents[i]); // remove as this is invalid data
                }
            }
        }

        public int purchaseCount
        {
            get
            {
                // This counts units, not entries: entries with counts 3 and 1 give 4, while
                // itemCount gives 2.
                int total = 0;

                foreach (var shoppingCartItem in m_contents)
                {
                    total += shoppingCartItem.count;
                }

                return total;
            }
        }
    }
}
