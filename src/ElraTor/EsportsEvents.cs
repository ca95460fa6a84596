using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElraTor
{
    public class EsportsEvents : MonoBehaviour
    {
        [SerializeField] private TextAsset m_eventData;

        private EsportsEventDesc[] m_events;

        // Teams and games must be loaded first; events keep their table order.
        public void Initialise()
        {
            m_events = HTMLTableReader.GetContentsArray<EsportsEventDesc>(m_eventData);
            foreach (EsportsEventDesc desc in m_events)
            {
                desc.Initialise();
            }
        }

        public EsportsEventDesc GetEvent(string _id)
        {
            EsportsEventDesc desc = m_events.FirstOrDefault(x => string.Equals(x.ID, _id, System.StringComparison.OrdinalIgnoreCase));
            if (desc == null)
            {
                Debug.LogWarning("EsportsEvents:GetEvent:Unable to find Event for: " + _id);
            }
            return desc;
        }

        // The first event with the team after _after (from the start without one): a team joined at a league's end plays the next.
        public EsportsEventDesc GetEventFromTeam(EsportsTeamDesc _team, EsportsEventDesc _after = null)
        {
            return m_events.Skip(System.Array.IndexOf(m_events, _after) + 1).FirstOrDefault(x => x.Teams.Contains(_team));
        }

        public EsportsEventDesc GetSecondLastEvent()
        {
            return m_events.Length >= 2 ? m_events[m_events.Length - 2] : null;
        }

        public int GetEventCount()
        {
            return m_events.Length;
        }

        // The latest results of that event in the progression, started (with the current team as the player's) when there are none yet.
        public EsportsEventResults GetResults(EsportsEventDesc _event)
        {
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
            EsportsEventResults results = progression.EventResults.LastOrDefault(x => x.EventDesc == _event);
            if (results == null)
            {
                results = new EsportsEventResults(_event, progression.CurrentTeam);
                progression.EventResults.Add(results);
            }
            return results;
        }

        // Adds a fully simulated league for the current event to the progression, one page of results per call.
        public void FakeResultsForCurrentEvent()
        {
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
            EsportsEventResults results = new EsportsEventResults(progression.CurrentEvent, progression.CurrentTeam);
            for (int round = 1; round <= progression.CurrentEvent.Rounds; ++round)
            {
                results.SimulateRound(round);
            }
            progression.EventResults.Add(results);
        }
    }
}
