/*
 * A shop filter button that, when triggered, hands its configured brand to the enclosing
 * mothership shop, which records it and refilters the item grid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MothershipFilterButtonBrand : TabletShopFilterButtonBase
    {
        [SerializeField] private MothershipBrandFilter m_brandFilter;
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

        override public void OnFilter()
        {
            m_motherhsipShop.OnFilterBrand(m_brandFilter);
        }
    }
}
