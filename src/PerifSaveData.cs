using System;

// A value type: SaveLoadSystem fills one and adds a copy per peripheral.
[Serializable]
public struct PerifSaveData
{
    public PerifBenchID m_benchID;
    public PartDesc.Type m_slotType;
    public string m_perifPath;
    public LEDConfig m_LEDConfig;
}
