/// <summary>
/// Email offering to sell shares in the player's business; the offer number selects the localized
/// subject and body keys, and paying calls BuyShare, removing the message only when that call
/// returns true, so a failed purchase leaves the offer in place.
/// </summary>
[System.Serializable]
public class ShareOfferMessage : Email
{
    int m_offerNumber;
    int m_shares;
    int m_cost;

    public ShareOfferMessage(int day, int offerNumber, int shares, int cost)
        : base(day)
    {
        m_offerNumber = offerNumber;
        m_shares = shares;
        m_cost = cost;
    }

    public override string
    GetBody()
    {
        // The body format gets the share percentage as {0}, the cash cost as {1} and the business
        // name as {2}.
        return string.Format(("Email/SHARE_OFFER_BODY_" + m_offerNumber).Localized(), m_shares.ToPercentage(), m_cost.ToCash(), CareerStatus.Get().GetBusinessName());
    }

    public override string
    GetFrom()
    {
        return I2.Loc.ScriptLocalization.Email.FROM_WELLWISHER;
    }

    public override string
    GetSubject()
    {
        return ("Email/SHARE_OFFER_SUBJECT_" + m_offerNumber).Localized();
    }

    public override string
    GetPositiveAction()
    {
        return string.Format(I2.Loc.ScriptLocalization.Email.PAY, m_cost.ToCash());
    }

    public override string
    GetNegativeAction()
    {
        return string.Empty;
    }

    public override void
    OnPositiveAction()
    {
        if (CareerStatus.Get().BuyShare(m_offerNumber, m_shares, m_cost))
        {
            Remove();
        }
    }
}
