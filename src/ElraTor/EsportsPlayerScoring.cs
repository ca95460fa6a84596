namespace ElraTor
{
    public static class EsportsPlayerScoring
    {
        public enum HappinessLevel
        {
            NOT_SET,
            UNHAPPY,
            NEUTRAL,
            HAPPY
        }

        // Every objective met is HAPPY, at least half NEUTRAL, fewer UNHAPPY; a job with no objectives counts as met.
        public static HappinessLevel GetHappinessLevel(int _numCompleted, int _numAvailable)
        {
            if (_numCompleted >= _numAvailable)
            {
                return HappinessLevel.HAPPY;
            }
            return _numCompleted * 2 >= _numAvailable ? HappinessLevel.NEUTRAL : HappinessLevel.UNHAPPY;
        }

        // Goes between the team ID and the round in the manager's message keys: "Team/TEAM_A_1_HAPPY_2".
        public static string GetHappinessPostFix(HappinessLevel _level)
        {
            return _level == HappinessLevel.NOT_SET ? string.Empty : "_" + _level;
        }
    }
}
