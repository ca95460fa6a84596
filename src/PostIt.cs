using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// A note for a job (on the whiteboard, a bench or in the player's hand) or for a PC bay auction.
public class PostIt : MonoBehaviour
{
    public Text m_text;
    private Job m_job;
    private Auction m_auction;
    private bool m_isAuction;

    // Copies this prefab as the note of a job.
    public PostIt Instantiate(Job job)
    {
        PostIt postIt = Object.Instantiate(this);
        postIt.m_job = job;
        postIt.SetText(job.GetSubject());
        return postIt;
    }

    // Copies this prefab as an auction note: a blank one (null) starts an auction where it is placed.
    public PostIt InstantiateAuction(Auction auction)
    {
        PostIt postIt = Object.Instantiate(this);
        postIt.m_auction = auction;
        postIt.m_isAuction = true;
        postIt.SetText(auction == null ? ScriptLocalization.PCBayApp.Offer : string.Format(ScriptLocalization.PCBayApp.CurrentBid, auction.m_bid.ToCash()));
        return postIt;
    }

    private void SetText(string text)
    {
        if (m_text)
        {
            m_text.text = text;
        }
    }

    public Job GetJob()
    {
        return m_job;
    }

    public bool IsAuction()
    {
        return m_isAuction;
    }
}
