/*
 * Loads the sponsor table from a text asset into a dictionary and answers lookups by sponsor ID.
 * Initialise must run before GetSponsor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class EsportsSponsors : MonoBehaviour
    {
        [SerializeField] private TextAsset m_sponsorData;

        private Dictionary<string, EsportsSponsorDesc> m_sponsors;

        public void Initialise()
        {
            m_sponsors = HTMLTableReader.GetContents<EsportsSponsorDesc>(m_sponsorData);
        }

        public EsportsSponsorDesc GetSponsor(string _id, bool _showError = true)
        {
            EsportsSponsorDesc sponsor;
            // A missing ID returns null. The warning is skipped when _showError is false, as the
            // messenger's contact lookup does when it tries sponsors last.
            if (!m_sponsors.TryGetValue(_id, out sponsor) && _showError)
            {
                Debug.LogWarning("EsportsSponsors:GetSponsor:Unable to find Sponsor for: " + _id);
            }
            return sponsor;
        }
    }
}
