using UnityEngine;
using System.Collections.Generic;

public class LevelProgression
{
    /// <summary>
    /// Cumulative kudos needed to leave each zero-indexed level. Entry i is the total to reach
    /// level i + 1.
    /// </summary>
    public static int[] s_levelKudosThreshold;
    public const int s_neverUnlockKudos = int.MaxValue;

    public static void Load(TextAsset asset)
    {
        HTMLTableReader reader = new HTMLTableReader(asset);
        List<int> kudosThreshold = new List<int>();
        // If column 2's header is not "Kudos end", no rows are read and the array ends up empty.
        if (reader.GetColumn(2) == "Kudos end") // Make sure we're reading the correct sheet
        {
            while (reader.NextRow())
                kudosThreshold.Add(HTMLTableReader.GetIntFromString(reader.Describe, reader.GetColumn(2)));
        }
        s_levelKudosThreshold = kudosThreshold.ToArray();
    }

    public static int GetZeroIndexedLevel(int kudos)
    {
        int level;
        // Counts the thresholds reached, capped at Length - 1. With thresholds [100, 250, 500],
        // 120 kudos gives 1 and 600 kudos gives 2.
        for(level = 0; level < s_levelKudosThreshold.Length -1 && kudos >= s_levelKudosThreshold[level]; level++){}
        return level;
    }

    public static int GetLevel(int kudos) { return GetZeroIndexedLevel(kudos) + 1; }


    /// <summary>
    /// Kudos needed to reach zero-indexed level "level". With [100, 250, 500], level 0 gives 0,
    /// level 2 gives 250, and level 3 or more gives 10000000.
    /// </summary>
    public static int GetThreshold(int level) {
        if (level == 0)
        {
            return 0;
        }

        if (level >= s_levelKudosThreshold.Length) // beyond the number of levels you can achieve
        {
            return 10000000; // This really isn't used for fourl put in something stupid as an early warning system
        }
        return s_levelKudosThreshold[level-1];
    }

    public static int GetMaxKudos()
    {
        // Two below the last threshold.
        return s_levelKudosThreshold[s_levelKudosThreshold.Length-1] - 2;
    }

    // Odd argument order to match ImportProp layout - hopefully it'll be in its final resting place soon anyway
    public static int GetPercentThroughLevel(GetString errorStack, string id, int level, string value)
    {
        // "level" is one-based, and 0 means no level was given. The result then is int.MaxValue,
        // which is never reached.
        if(level == 0) { Debug.LogWarningFormat("No unlock settings for {0} - will never unlock: {1}", id, errorStack()); return s_neverUnlockKudos; }

        // Kudos need to be integral, but we want our progression to be perceived as linear

        int increment = HTMLTableReader.GetIntFromString(errorStack, value) - 1;
        // "value" is a percent from 1 to 100 across the level's kudos range. With thresholds [100,
        // 250], level 2 spans 100 to 249. Then "1" gives 100, "50" gives 100 + 149 * 49 / 99 =
        // 173, and "100" gives 249. Integer division rounds down.
        int fromThreshold = level <= 1 ? 0 : LevelProgression.s_levelKudosThreshold[level - 2 ];
        int toThreshold = LevelProgression.s_levelKudosThreshold[level - 1] - 1;
        int distance = toThreshold - fromThreshold;
        return fromThreshold + distance * increment / 99;
    }
}
