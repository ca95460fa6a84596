using System;
using System.Collections.Generic;
using System.Linq;

// The lights of a PC, keyed "<partId>_<n>", each with its LED settings.
[Serializable]
public class LEDDriverConfig
{
    private Dictionary<string, List<LEDConfig>> m_lights = new Dictionary<string, List<LEDConfig>>();

    // Every lit part gets a light; "RGB" parts may change colour and effect, others stay white. A light the PC
    // already had keeps its settings.
    public static LEDDriverConfig CreateForComputer(ComputerSave _save)
    {
        LEDDriverConfig config = new LEDDriverConfig();
        LEDDriverConfig old = _save.m_software == null ? null : _save.m_software.m_LEDConfig;
        foreach (PartInstance part in _save.GetAllParts())
        {
            string lighting = part.GetPart().m_componentLighting;
            if (!string.IsNullOrEmpty(lighting) && lighting != "None")
            {
                bool rgb = lighting == "RGB";
                string light = part.GetPartId() + "_" + config.m_lights.Count;
                List<LEDConfig> kept;
                config.m_lights[light] = old != null && old.m_lights.TryGetValue(light, out kept) ? kept : new List<LEDConfig> { new LEDConfig { m_allowChangeColour = rgb, m_allowChangeEffect = rgb } };
            }
        }
        return config;
    }

    public List<string> GetLights()
    {
        return m_lights.Keys.ToList();
    }

    public List<LEDConfig> GetConfig(string _light)
    {
        List<LEDConfig> configs;
        return m_lights.TryGetValue(_light, out configs) ? configs : new List<LEDConfig>();
    }
}
