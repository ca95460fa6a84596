/*
 * Passes a filter button's click to the Bargain Basement shop it belongs to, tagged with this
 * button's filter type; both filtering and highlighting are held back until the shop reports its
 * terms accepted.
 */
using ElraTor;
using UnityEngine;
using UnityEngine.UI;

public class BargainBasementFilterButton : TabletShopFilterButtonBase
{
    [SerializeField]
    private BargainBasementFilterButtonType m_buttonType;

    [SerializeField]
    private ElraTor.TabletShopBargainBasement m_bargainBasementShop;

    protected override void OnValidate()
    {
        base.OnValidate();
        // Unity's object truth test also treats a destroyed reference as missing, so a stale link
        // is refilled from the nearest parent shop.
        if (!this.m_bargainBasementShop)
        {
            this.m_bargainBasementShop = base.GetComponentInParent<ElraTor.TabletShopBargainBasement>();
        }
    }

    public override void OnFilter()
    {
        if (this.m_bargainBasementShop.TermsAndConditionsAccepted)
        {
            this.m_bargainBasementShop.OnFilter(this.m_buttonType);
        }
    }

    public override void Highlight()
    {
        if (this.m_bargainBasementShop.TermsAndConditionsAccepted)
        {
            base.Highlight();
        }
    }
}
