/*
 * Parses the competitor table once in Initialise and then serves lookups; GetCompetitor before
 * Initialise fails because the dictionary is still null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    public class EsportsCompetitors : MonoBehaviour
    {
        [SerializeField] private TextAsset m_competitorData;

        private Dictionary<string, EsportsCompetitorDesc> m_competitors;

        public void Initialise()
        {
            m_competitors = HTMLTableReader.GetContents<EsportsCompetitorDesc>(m_competitorData);
        }

        public EsportsCompetitorDesc GetCompetitor(string _id, bool _showError = true)
        {
            EsportsCompetitorDesc competitor;
            // A missing ID returns null; _showError only controls the warning.
            if (!m_competitors.TryGetValue(_id, out competitor) && _showError)
            {
                Debug.LogWarning("EsportsCompetitors:GetCompetitor:Unable to find Competitor for: " + _id);
            }
            return competitor;
        }
    }
}
