/*
 * Describes one league event in two phases: ImportProp stores the raw team and game ID lists, and
 * Initialise later turns them into descriptor arrays through the story's team and game registries.
 * Until then Teams has no array to wrap and fails. Rounds is independent of the game list, so an
 * event may schedule more rounds than games, which is warned about and handled by GetGameForRound.
 */
using System.Collections.ObjectModel;
using UnityEngine;

namespace ElraTor
{
    public class EsportsEventDesc : HTMLTableReadable
    {
        private string m_id;
        private int m_rounds;
        private string[] m_teamIDs = new string[0];
        private string[] m_gameIDs = new string[0];
        private string[] m_endLeagueTeamIDs = new string[0];

        private EsportsTeamDesc[] m_teams;
        private EsportsGameDesc[] m_games;
        private EsportsTeamDesc[] m_endLeagueTeamChoice;

        public string ID { get { return m_id; } }
        public int Rounds { get { return m_rounds; } }
        /// <summary>
        /// A read-only view over the array, so callers cannot replace entries; EndLeagueTeamChoice
        /// hands out the array itself.
        /// </summary>
        public ReadOnlyCollection<EsportsTeamDesc> Teams { get { return System.Array.AsReadOnly(m_teams); } }
        public EsportsTeamDesc[] EndLeagueTeamChoice { get { return m_endLeagueTeamChoice; } }

        public bool ImportProp(string name, string value, GetString errorStack)
        {
            switch (name)
            {
                case "Id":
                    m_id = value;
                    return true;
                case "Rounds":
                    m_rounds = HTMLTableReader.GetIntFromString(errorStack, value);
                    return true;
                case "Teams":
                    m_teamIDs = SplitIDs(value);
                    return true;
                case "Games":
                    m_gameIDs = SplitIDs(value);
                    return true;
                case "End League Team Choice":
                    m_endLeagueTeamIDs = SplitIDs(value);
                    return true;
                case "Comment":
                    return true;
            }
            return false;
        }

        private static string[] SplitIDs(string _value)
        {
            // Comma-separated cells become trimmed IDs, e.g. "TEAM_A, TEAM_B," gives two entries;
            // empty pieces between commas are dropped.
            string[] ids = _value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; ++i)
            {
                ids[i] = ids[i].Trim();
            }
            return ids;
        }

        // Teams and games must be loaded first.
        public void Initialise()
        {
            EsportsStoryDLC story = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            // Order follows the cell order, which the league table keeps for breaking ties.
            m_teams = System.Array.ConvertAll(m_teamIDs, x => story.Teams.GetTeam(x));
            m_endLeagueTeamChoice = System.Array.ConvertAll(m_endLeagueTeamIDs, x => story.Teams.GetTeam(x));
            m_games = System.Array.ConvertAll(m_gameIDs, x => story.Games.GetGame(x));
            if (m_games.Length < m_rounds)
            {
                Debug.LogWarningFormat("EsportsEventDesc:Event [{0}] has {1} games for {2} rounds", m_id, m_games.Length, m_rounds);
            }
        }

        // _round is 1-based; past the end of the list the last game is played again.
        public EsportsGameDesc GetGameForRound(int _round)
        {
            if (_round < 1 || _round > m_rounds || m_games.Length == 0)
            {
                return null;
            }
            // With 3 games and 5 rounds, round 2 gives the second game and rounds 3 to 5 all give
            // the third; round 0 or 6 gives null.
            return m_games[Mathf.Min(_round, m_games.Length) - 1];
        }

        public string GetLocalisedName()
        {
            return ("Events/" + m_id + "_NAME").Localized();
        }

        public string GetCalendarRoundNameLookUp(int _round)
        {
            // Returns the key itself, unlocalised, e.g. round 2 gives "Events/<id>_ROUND_2".
            return "Events/" + m_id + "_ROUND_" + _round;
        }
    }
}
