/*
 * A shop filter button that, when triggered, hands its configured slot type to the enclosing
 * mothership shop, which records it and refilters the item grid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MothershipFilterButtonType : TabletShopFilterButtonBase
    {
        [SerializeField] private MothershipTypeFilter m_typeFilter;
        [SerializeField] private TabletShopMothership m_motherhsipShop;

        protected override void OnValidate()
        {
            base.OnValidate();

            // Fills an empty shop reference from the nearest parent while editing.
            if ( ! m_motherhsipShop)
            {
                m_motherhsipShop = GetComponentInParent<TabletShopMothership>();
            }
        }

        public override void OnFilter()
        {
            m_motherhsipShop.OnFilterType(m_typeFilter);
        }
    }
}
