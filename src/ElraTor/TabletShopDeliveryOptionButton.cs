/*
 * Represents one selectable delivery choice in a shop's shopping cart. The inspector enum picks
 * which shared delivery option it stands for, and its two labels show that option's name and cost.
 * Clicking reports the button to the cart, which moves the highlight and recalculates the total,
 * while Update switches the shown cost to zero whenever free postage is on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    [RequireComponent(typeof(Button))]
    public class TabletShopDeliveryOptionButton : MonoBehaviour
    {
        [SerializeField] private Text m_descriptionText;
        [SerializeField] private Text m_priceText;
        [SerializeField] private I2.Loc.LocalizedString m_deliveryConfirmationMessage;
        [SerializeField] private TabletShopShoppingCart m_shoppingCart;
        [SerializeField] private TabletShopDeliveryOption m_tabletShopDeliveryOption = TabletShopDeliveryOption.NextDay;
        [SerializeField] private Button m_button;
        [SerializeField] private GameObject m_highlight;

        private bool m_showingFree;

        public DeliveryOption deliveryOption { get; private set; }

        public string confirmationMessage
        {
            get { return m_deliveryConfirmationMessage; }
        }

        public TabletShopDeliveryOption tabletShopDeliveryOption
        {
            get { return m_tabletShopDeliveryOption; }
        }

        /// <summary>
        /// At edit time this fills the cart and button references from the hierarchy if they are
        /// left unset.
        /// </summary>
        private void OnValidate()
        {
            if (m_shoppingCart == null)
            {
                m_shoppingCart = this.gameObject.GetComponentInParent<TabletShopShoppingCart>();
            }

            if (!m_button)
            {
                m_button = GetComponent<Button>();
            }
        }

        /// <summary>
        /// The cart's Initialise calls this, and it must run before Update or the cart reads
        /// deliveryOption. The description reads as the name followed by the cost in brackets, and
        /// the price label shows the cost alone.
        /// </summary>
        public void Initialise()
        {
            switch (m_tabletShopDeliveryOption)
            {
                case TabletShopDeliveryOption.ThreeToFiveDays:
                    deliveryOption = CareerConstants.s_delivery1;
                    break;
                case TabletShopDeliveryOption.NextDay:
                    deliveryOption = CareerConstants.s_delivery2;
                    break;
                case TabletShopDeliveryOption.SameDay:
                    deliveryOption = CareerConstants.s_delivery3;
                    break;
                default:
                    deliveryOption = null;
                    Debug.LogErrorFormat("{0} ShoppingCart: Undefined delivery option", GetComponentInParent<TabletShopBase>().GetType().Name);
                    break;
            }

            m_descriptionText.text = string.Format("{0} (${1})", deliveryOption.m_name, deliveryOption.m_cost);
            m_priceText.text = string.Format("${0}", deliveryOption.m_cost);
        }

        private void Awake()
        {
            m_button.onClick.AddListener(OnDeliveryOptionSelected);
        }

        private void OnDeliveryOptionSelected()
        {
            m_shoppingCart.OnChooseDeliveryOption(this);
        }

        public void SetHightlightActive(bool _active)
        {
            m_highlight.SetActive(_active);
        }

        /// <summary>
        /// m_showingFree starts false, so the labels are rewritten only when the free postage flag
        /// changes. With free postage on and a cost of 10, both texts show $0, and they go back to
        /// $10 when it is switched off.
        /// </summary>
        private void Update()
        {
            if (m_showingFree !=SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.EasyModeData.FreePostage)
            {
                m_showingFree = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.EasyModeData.FreePostage;
                m_descriptionText.text = string.Format("{0} (${1})", deliveryOption.m_name, (!m_showingFree) ? deliveryOption.m_cost : 0);
                m_priceText.text = string.Format("${0}", (!m_showingFree) ? deliveryOption.m_cost : 0);
            }
        }
    }
}
