/*
 * Shows one auction's bid, bid count and remaining days, and switches every label to its final
 * wording once days to go reaches zero. It also drives a separate action button that collects a
 * finished auction or removes a running one, then rebuilds the parent view. Instantiate clones the
 * component under a parent and assigns the button before Init runs, because Init writes that
 * button's label and listener.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class AuctionStatus : MonoBehaviour
{
    public Text m_currentBid;
    public Text m_currentBids;
    public Text m_remaining;
    public Button m_action;
    Auction m_auction;

    public AuctionStatus Instantiate(Auction auction, Button button, Transform parent)
    {
        var status = Instantiate(this, parent);
        status.m_action = button;
        return status.Init(auction);
    }

    public AuctionStatus Init(Auction auction)
    {
        m_auction = auction;

        var finished = auction.m_daysToGo == 0;

        m_currentBid.text = string.Format(!finished ? ScriptLocalization.PCBayApp.CurrentBid : ScriptLocalization.PCBayApp.FinalBid,
                                         auction.m_bid.ToCash().InBold());
        m_currentBids.text = string.Format(!finished
                                          ? ScriptLocalization.PCBayApp.CurrentNumberBids
                                          : ScriptLocalization.PCBayApp.FinalNumberBids, auction.m_numberBids.ToString().InBold());
        m_remaining.text = !finished
            ? string.Format(ScriptLocalization.PCBayApp.RemainingDays, auction.m_daysToGo.ToString().InBold())
            : ScriptLocalization.PCBayApp.AuctionFinished;

        // Uses the same zero-days test as above. Example: 3 days to go gives Remove, 0 gives
        // Collect.
        m_action.GetComponentInChildren<Text>().text = auction.m_daysToGo != 0
            ? ScriptLocalization.PCBayApp.Remove
            : ScriptLocalization.PCBayApp.Collect;

        // AddListener appends, so each Init call on the same button adds one more OnAction per
        // click.
        m_action.onClick.AddListener(OnAction);

        return this;
    }

    public void OnAction()
    {
        if (m_auction.m_daysToGo == 0)
            CareerStatus.Get().CollectAuction(m_auction);
        else
            CareerStatus.Get().RemoveAuction(m_auction);

        //Refresh UI
        //UI status is directly affected by any player financial action
        var inventory = GetComponentInParent<Inventory>();
        // An Inventory ancestor takes precedence and is rebuilt with its search filters refreshed.
        // Without one, the PCBayApp ancestor's sell view is updated.
        if (inventory)
            inventory.ConstructInventory(true);
        else
            GetComponentInParent<PCBayApp>().UpdateForSell();
    }
}
