/*
 * Loads the game table once in Initialise into a dictionary for lookups and a list for iteration;
 * both are null until then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElraTor
{
    public class EsportsGames : MonoBehaviour
    {
        [SerializeField] private TextAsset m_gameData;

        private Dictionary<string, EsportsGameDesc> m_games;
        private List<EsportsGameDesc> m_gameList;

        public void Initialise()
        {
            m_games = HTMLTableReader.GetContents<EsportsGameDesc>(m_gameData);
            // The list is a snapshot of the dictionary's values, in the dictionary's enumeration
            // order, and GetGamesIterator returns this same instance.
            m_gameList = m_games.Values.ToList();
        }

        public EsportsGameDesc GetGame(string _id)
        {
            EsportsGameDesc game;
            if (!m_games.TryGetValue(_id, out game))
            {
                Debug.LogWarning("EsportsGames:GetGame:Unable to find Game for: " + _id);
            }
            return game;
        }

        public List<EsportsGameDesc> GetGamesIterator()
        {
            return m_gameList;
        }
    }
}
