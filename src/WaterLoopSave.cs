using System;
using System.Collections.Generic;

// A water-cooling loop as saved: its parts (reservoir, radiators, blocks, GPUs), coolant id
// (empty when drained) and whether its pipes close the circuit.
[Serializable]
public class WaterLoopSave
{
    public List<PartInstance> m_parts = new List<PartInstance>();
    public string m_coolant;
    public bool m_complete;

    public WaterLoopSave Clone()
    {
        WaterLoopSave copy = (WaterLoopSave)MemberwiseClone();
        copy.m_parts = new List<PartInstance>(m_parts);
        return copy;
    }
}
