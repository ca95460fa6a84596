// Limits of the BIOS overclocking settings (clocks in MHz, voltages in volts).
public static class OverclockConstants
{
    public static int s_defaultBaseClock = 100;
    public static int s_minBaseClock = 90;
    public static int s_maxBaseClock = 120;
    public static float s_minCPUMultiplier = 8f;
    public static float s_maxCPUMultiplierPercentage = 150f;
    public static float s_cpuMinVoltage = 0.8f;
    public static float s_cpuvmax = 1.55f;
    public static float s_ramMinVoltage = 1.2f;
    public static float s_memoryvmax = 1.6f;
}
