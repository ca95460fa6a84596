/*
 * Holds static, writable tuning values for the base career. The three hidden-objective getters
 * return comma-separated id strings. The budget table is built new on each call, so a caller that
 * edits it leaves later calls untouched.
 */
using System.Collections.Generic;

// Tuning of the base career. Chances are percentages (0-100); objective lists are ObjectiveDesc ids.
public static class CareerConstants
{
    public static int s_startDateYear = 2021;
    public static int s_startDateMonth = 3;
    public static int s_startDateDay = 1;

    public static int s_jobExpiry = 5;
    public static float s_chanceStoryJob = 25f;
    public static int s_chance3DMarkJob = 30;
    public static int s_chanceOfHiddenSuccessReview = 50;
    public static int s_hardModeRewardPenalty = 80;
    public static int s_hardModeBudgetPenalty = 80;
    public static int s_budgetGracePercentage = 10;
    public static int s_maxBudgetNearest = 250;
    public static int s_unlockHardModeLevel = 5;

    public static int s_customWaterChance = 10;
    public static int s_doubleGPUChance = 10;
    public static int s_SSDChance = 50;
    public static int s_waterCoolChance = 20;
    public static int s_waterCooledGPUChance = 10;

    public static string s_outrightFailObjectives = "Stable";

    /// <summary>
    /// Delivery choices with their cost and their range of working days; Same Day arrives in zero
    /// working days for 60.
    /// </summary>
    public static DeliveryOption s_delivery1 = new DeliveryOption { m_name = "Standard", m_cost = 0, m_minWorkingDays = 2, m_maxWorkingDays = 3 };
    public static DeliveryOption s_delivery2 = new DeliveryOption { m_name = "Next Day", m_cost = 25, m_minWorkingDays = 1, m_maxWorkingDays = 1 };
    public static DeliveryOption s_delivery3 = new DeliveryOption { m_name = "Same Day", m_cost = 60, m_minWorkingDays = 0, m_maxWorkingDays = 0 };

    public static string GetHiddenObjectives()
    {
        return "Clean,CaseTemp,NoThermalThrottle,MeetBudget";
    }

    /// <summary>
    /// The same hidden objectives as GetHiddenObjectives, without Clean.
    /// </summary>
    public static string GetHiddenObjectivesBuild()
    {
        return "CaseTemp,NoThermalThrottle,MeetBudget";
    }

    /// <summary>
    /// The same hidden objectives as GetHiddenObjectives, without MeetBudget.
    /// </summary>
    public static string GetHiddenObjectivesNoBudget()
    {
        return "Clean,CaseTemp,NoThermalThrottle";
    }

    // Budget rounding steps, smallest bracket first: budgets up to the key round up to the value.
    public static Dictionary<int, int> GetJobBudgetConstants()
    {
        // For example, a budget of 740 falls in the 1000 bracket and rounds up to 750, while 4,010
        // falls in the 5000 bracket and rounds to 4,100.
        return new Dictionary<int, int> { { 100, 5 }, { 500, 10 }, { 1000, 25 }, { 2500, 50 }, { 5000, 100 } };
    }
}
