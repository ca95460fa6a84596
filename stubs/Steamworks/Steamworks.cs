// Stand-in for Steamworks.NET's API: the overlay is logged, the user is local, stats and achievements live in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong _id) { m_SteamID = _id; }
    }

    public static class SteamAPI
    {
        /// <summary>
        /// Always true here; Steamworks.NET's Init returns false when the Steam client is not
        /// running.
        /// </summary>
        public static bool Init() { return true; }
    }

    public static class SteamUser
    {
        public static ulong s_localUserId = 76561190000000001;

        public static CSteamID GetSteamID() { return new CSteamID(s_localUserId); }
    }

    public static class SteamFriends
    {
        public static string LastWebPage { get; private set; }

        public static void ActivateGameOverlayToWebPage(string _url, EActivateGameOverlayToWebPageMode _mode)
        {
            LastWebPage = _url;
            Debug.Log("Steam overlay: " + _url);
        }
    }

    // Every stat name is known (0 until set); stats are kept as numbers, so int and float reads convert.
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, float> s_stats = new Dictionary<string, float>();
        private static readonly HashSet<string> s_achievements = new HashSet<string>();

        public static bool GetStat(string _name, out int _data)
        {
            s_stats.TryGetValue(_name, out float value);
            _data = (int)value;
            return true;
        }

        public static bool GetStat(string _name, out float _data) { s_stats.TryGetValue(_name, out _data); return true; }
        public static bool SetStat(string _name, int _data) { s_stats[_name] = _data; return true; }
        public static bool SetStat(string _name, float _data) { s_stats[_name] = _data; return true; }

        /// <summary>
        /// True for any name here; the real call fails on an unknown achievement name.
        /// </summary>
        public static bool GetAchievement(string _name, out bool _achieved)
        {
            _achieved = s_achievements.Contains(_name);
            return true;
        }

        public static bool SetAchievement(string _name) { s_achievements.Add(_name); return true; }
        public static bool ClearAchievement(string _name) { s_achievements.Remove(_name); return true; }
        /// <summary>
        /// Uploads nothing; the real call sends changed stats and achievements to Steam's servers.
        /// </summary>
        public static bool StoreStats() { return true; }

        public static bool ResetAllStats(bool _achievementsToo)
        {
            s_stats.Clear();
            if (_achievementsToo)
            {
                s_achievements.Clear();
            }
            return true;
        }
    }
}
