using System;

// What is installed on a drive: programs, start-up programs, wallpaper, LED settings and whether
// it needs a virus scan.
[Serializable]
public class ComputerSoftware
{
    public string[] m_programs = new string[0];
    public string[] m_programsAtStartup;
    public string m_wallpaper;
    public bool m_preserveWallpaperAspect;
    public bool m_needsScan;
    public LEDDriverConfig m_LEDConfig = new LEDDriverConfig();
}
