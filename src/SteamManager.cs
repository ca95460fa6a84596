/*
 * Starts the Steam API once, when the class is first used. If that failed, every call becomes a
 * no-op or returns zero or false. A successful stat or achievement set is followed by an immediate
 * store.
 */
using Steamworks;

// The game's side of Steam: the signed-in user, and stats and achievements that are stored at once.
public static class SteamManager
{
    private static readonly bool s_initialized = SteamAPI.Init();

    /// <summary>
    /// Empty when Steam did not start. This relies on s_initialized being declared above, since
    /// static initializers run in textual order.
    /// </summary>
    public static string s_userID = s_initialized ? SteamUser.GetSteamID().m_SteamID.ToString() : string.Empty;

    public static bool GotUserStats()
    {
        return s_initialized;
    }

    public static int GetStat(string _name)
    {
        return s_initialized && SteamUserStats.GetStat(_name, out int value) ? value : 0;
    }

    public static void SetStat(string _name, int _value)
    {
        if (s_initialized && SteamUserStats.SetStat(_name, _value))
        {
            SteamUserStats.StoreStats();
        }
    }

    public static bool GetAchievement(string _name)
    {
        return s_initialized && SteamUserStats.GetAchievement(_name, out bool achieved) && achieved;
    }

    public static void SetAchievement(string _name)
    {
        if (s_initialized && SteamUserStats.SetAchievement(_name))
        {
            SteamUserStats.StoreStats();
        }
    }

    public static void ResetAllAchievements()
    {
        if (s_initialized)
        {
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.StoreStats();
        }
    }
}
