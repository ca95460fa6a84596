/*
 * Records the running game's version and build commit once, at construction; the version stays
 * null when no GameController exists.
 */
using System;

[Serializable]
public class JobGenerationInfo
{
    public string m_gameVersion { get; private set; }
    public string m_commit { get; private set; }

    public JobGenerationInfo()
    {
        GenerateInfo();
    }

    private void GenerateInfo()
    {
        if (GameController.Get())
        {
            m_gameVersion = GameController.Get().m_applicationVersion;
        }
        m_commit = PCBS.VersionInfo.GitCommit;
    }
}
