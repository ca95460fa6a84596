using UnityEngine;
using UnityEngine.UI;

// The OS app of the PC bay: the player's items at auction, each with its bids and a remove or collect button.
public class PCBayApp : MonoBehaviour
{
    public AuctionStatus m_statusPrefab;
    public Button m_actionPrefab;
    public Transform m_sellList;
    public GameObject m_nothingForSale;

    void OnEnable()
    {
        UpdateForSell();
    }

    public void UpdateForSell()
    {
        foreach (Transform child in m_sellList)
        {
            Destroy(child.gameObject);
        }
        var auctions = CareerStatus.GetState().m_auctions;
        foreach (Auction auction in auctions)
        {
            Button button = Instantiate(m_actionPrefab, m_sellList);
            button.name = auction.m_part != null ? auction.m_part.GetPart().m_uiName : auction.m_computer.GetUIName();
            m_statusPrefab.Instantiate(auction, button, m_sellList);
        }
        if (m_nothingForSale)
        {
            m_nothingForSale.SetActive(auctions.Count == 0);
        }
    }
}
