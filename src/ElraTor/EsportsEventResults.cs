/*
 * Records one event's match outcomes by team ID and derives everything else from that list. Only
 * IDs are kept, so the object serialises as plain strings and the event and player-team
 * descriptors are looked up again on each access. Matches arrive through RecordMatch, directly or
 * from SimulateRound, and the league table is rebuilt from scratch every time GetLeagueTable or
 * GetTeamInPosition is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElraTor
{
    [Serializable]
    public class EsportsEventResults
    {
        private const int c_pointsPerWin = 3;

        public class EsportsEventRoundLeagueTableEntry
        {
            public EsportsTeamDesc Team { get; set; }
            public int Played { get; set; }
            public int Wins { get; set; }
            public int Losses { get; set; }
            /// <summary>
            /// Points come only from wins at 3 each; losses cost nothing, e.g. 4 wins and 2 losses
            /// give 12.
            /// </summary>
            public int Points { get { return Wins * c_pointsPerWin; } }
        }

        [Serializable]
        private class MatchResult
        {
            public int m_round;
            public string m_winnerID;
            public string m_loserID;
        }

        private string m_eventID;
        private string m_playerTeamID;
        private List<MatchResult> m_matches = new List<MatchResult>();

        public EsportsEventResults(EsportsEventDesc _event, EsportsTeamDesc _playerTeam)
        {
            m_eventID = _event.ID;
            m_playerTeamID = _playerTeam != null ? _playerTeam.ID : null;
        }

        public EsportsEventDesc EventDesc { get { return SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetEvent(m_eventID); } }
        public EsportsTeamDesc PlayerTeam { get { return m_playerTeamID == null ? null : SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeam(m_playerTeamID); } }

        private static bool Involves(MatchResult _match, string _teamID)
        {
            return _match.m_winnerID == _teamID || _match.m_loserID == _teamID;
        }

        private bool HasPlayed(int _round, string _teamID)
        {
            return m_matches.Any(x => x.m_round == _round && Involves(x, _teamID));
        }

        // Replaces any earlier result of either team in the same round, so a replayed match is counted once.
        public void RecordMatch(int _round, EsportsTeamDesc _winner, EsportsTeamDesc _loser)
        {
            // E.g. if round 2 held A beat B and C beat D, recording A beat C removes both, leaving
            // B and D with no round-2 result until they are recorded again.
            m_matches.RemoveAll(x => x.m_round == _round && (Involves(x, _winner.ID) || Involves(x, _loser.ID)));
            m_matches.Add(new MatchResult { m_round = _round, m_winnerID = _winner.ID, m_loserID = _loser.ID });
        }

        private int TimesMet(EsportsTeamDesc _a, EsportsTeamDesc _b)
        {
            // Counts meetings across every round, whoever won.
            return m_matches.Count(x => Involves(x, _a.ID) && Involves(x, _b.ID));
        }

        // Pairs up the teams without a result this round, each with a team it has met least; the winner is drawn weighted by Ability.
        public void SimulateRound(int _round)
        {
            // Teams already holding a result this round sit out, so calling this after some
            // matches are recorded simulates only the rest; null slots are skipped.
            List<EsportsTeamDesc> waiting = EventDesc.Teams.Where(x => x != null && !HasPlayed(_round, x.ID)).ToList();
            while (waiting.Count >= 2)
            {
                EsportsTeamDesc a = waiting.RemoveRandom();
                // b is drawn only from the opponents a has met least, so repeat pairings wait
                // while fresher ones remain; with an odd count one team is left without a match.
                int fewest = waiting.Min(x => TimesMet(a, x));
                EsportsTeamDesc b = waiting.Where(x => TimesMet(a, x) == fewest).ChooseRandom();
                waiting.Remove(b);
                float total = a.Ability + b.Ability;
                // a wins with chance a.Ability / total, e.g. 3 against 1 gives 0.75; if both are
                // zero it is an even draw.
                bool aWins = UnityEngine.Random.Range(0f, 1f) < (total > 0f ? a.Ability / total : 0.5f);
                RecordMatch(_round, aWins ? a : b, aWins ? b : a);
            }
        }

        // Sorted by points, then wins, then fewest losses; ties keep the event's team order.
        public List<EsportsEventRoundLeagueTableEntry> GetLeagueTable()
        {
            var entries = EventDesc.Teams.Where(x => x != null).Select(x => new EsportsEventRoundLeagueTableEntry { Team = x }).ToList();
            foreach (MatchResult match in m_matches)
            {
                foreach (var entry in entries)
                {
                    // Matches between teams outside the event's list touch no entry.
                    if (Involves(match, entry.Team.ID))
                    {
                        entry.Played++;
                        if (entry.Team.ID == match.m_winnerID)
                        {
                            entry.Wins++;
                        }
                        else
                        {
                            entry.Losses++;
                        }
                    }
                }
            }
            return entries.OrderByDescending(x => x.Points).ThenByDescending(x => x.Wins).ThenBy(x => x.Losses).ToList();
        }

        // _position is 0-based; null past the end of the table.
        public EsportsTeamDesc GetTeamInPosition(int _position)
        {
            List<EsportsEventRoundLeagueTableEntry> table = GetLeagueTable();
            return _position >= 0 && _position < table.Count ? table[_position].Team : null;
        }
    }
}
