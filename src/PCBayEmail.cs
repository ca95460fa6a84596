/*
 * Builds a daily marketplace email. Its body, sender and subject come from a RandomText keyed by
 * the day, whose TodaysOffers and TodaysTrends tags are filled from the stored offers and from the
 * career trends for that day. The RandomText is not serialized, so OnDeserialization rebuilds it
 * after loading, and the constructor calls it too.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Runtime.Serialization;

[Serializable]
public class PCBayEmail : Email, IDeserializationCallback {
    private int m_day;
    private Offer[] m_offers;
    [NonSerialized]
    private RandomText m_text;

    public PCBayEmail(int day, System.Collections.Generic.List<Offer> offers) : base(day) {
        m_day = day;
        m_offers = offers.ToArray();
        OnDeserialization(null);
    }

    public void OnDeserialization(object sender) {
        m_text = new RandomText(m_day, "PCBayEmail", GetTag, string.Empty);
    }

    public string GetTag(string tag) {
        // Any tag other than these two resolves to an empty string.
        if (tag == "TodaysOffers") {
            return TodaysOffers();
        } else if (tag == "TodaysTrends") {
            return TodaysTrends();
        }
        return string.Empty;
    }

    private string TodaysOffers() {
        // Each offer becomes one line: its computer's UI name, or the part description's name
        // looked up by id when no computer is set, then the cost in bold and the difference from
        // RRP in red; e.g. cost 80 and RRP 100 give 80*100/100-100 = -20.
        return string.Join("\n", m_offers.Select(x =>
            string.Format("{0} {1} {2}", x.m_computer == null ? PartsDatabase.GetDesc(x.m_id).m_uiName : x.m_computer.GetUIName(),
            x.m_cost.ToCash().InBold(), (x.m_cost * 100 / x.m_rrp - 100).ToPercentage().InColour(Color.red))).ToArray());
    }

    private string TodaysTrends() {
        return string.Join("\n", CareerStatus.Get().GetTrends(m_day).Select(x =>
            string.Format(m_text.GetTerm(x.m_trend.ToString(), 0), x.m_cat.m_uiName.InBold())).ToArray());
    }

    public override string GetBody() {
        return m_text.GetTerm("Body", 0);
    }

    public override string GetFrom() {
        return m_text.GetTerm("From", 0);
    }

    public override string GetSubject() {
        return m_text.GetTerm("Subject", 0);
    }
}
