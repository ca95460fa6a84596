namespace ElraTor
{
    // Tuning of the IT-support mode, overwritten from the design table by ITSupportDesignConstants.Load
    // (which resolves these names in this namespace). Day 0 of the start date is a Monday.
    public static class ITSupportCareerConstants
    {
        public static int s_startingCash = 1000;
        public static int s_easyModeCashInjection = 2000;
        public static int s_easyModeJobRewardBoostPercent = 25;
        public static int s_easyModeNoCheatAchievementLevel = 10;
        public static int s_startDateYear = 2022;
        public static int s_startDateMonth = 1;
        public static int s_startDateDay = 3;
    }

    // Comma-separated ObjectiveDesc ids.
    public static class ITSupportJobConstants
    {
        public static string s_randomDeadlines = "2WorkingDays,3WorkingDays,4WorkingDays";
        public static string s_randomHiddenObjectives = "ITSupportDiscScan,ITSupportDiscDefrag,ITSupportNetworkAnalyse";
        public static string s_randomHiddenObjectives_Build = "CaseTemp,NoThermalThrottle";
        public static string s_randomHiddenObjectives_NoBudget = "Clean,CaseTemp";
    }

    public static class ITSupportShopConstants
    {
        public static int s_maxUncleTimUnlockPerDay = 2;
        public static int s_maxMothershipUnlockPerDay = 3;
    }

    // Percentages (0-100).
    public static class ITSupportPCSellingConstants
    {
        public static float PercentageOfBenchmark = 10f;
        public static int NoOSPenaltyPercentage = 50;
        public static int NotStablePenaltyPercentage = 25;
    }
}
