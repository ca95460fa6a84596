using System;

// Written first in every save file, so the load menu can list saves without reading the rest.
[Serializable]
public class SaveGameHeader
{
    public int m_version;
    public GameMode m_gameMode;
    public string m_scene;
    public string m_saveName;
    public int m_cash;
    public int m_kudos;
    public bool m_hardMode;
    public string[] m_workbenchPCs;
    public int m_appVersionMajor;
    public int m_appVersionMinor;
}
