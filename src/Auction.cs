using System;

// A part or a whole PC offered on the PC bay; bids come in each morning until m_daysToGo reaches 0.
[Serializable]
public class Auction
{
    public PartInstance m_part;
    public ComputerSave m_computer;
    public int m_bid;
    public int m_numberBids;
    public int m_daysToGo;
}
