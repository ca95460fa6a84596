using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The LED program of the in-game PC: picks one of the PC's lights and sets its colour ("r,g,b", 0-255) and effect,
// as far as that light allows (LEDConfig); the lighting objectives read what it sets.
public class LEDDriverApp : MonoBehaviour
{
    public Dropdown m_lights;
    public InputField m_red;
    public InputField m_green;
    public InputField m_blue;
    public Dropdown m_effect;

    private List<string> m_lightIds = new List<string>();

    // The window is parented under the OS after it is enabled, so the lights are read a frame later.
    private void OnEnable()
    {
        StartCoroutine(Build());
    }

    private IEnumerator Build()
    {
        yield return null;
        LEDDriverConfig config = Config();
        m_lightIds = config == null ? new List<string>() : config.GetLights();
        m_lights.ClearOptions();
        m_lights.AddOptions(m_lightIds.Select((x, i) => PartName(x) + " " + (i + 1)).ToList());
        m_effect.ClearOptions();
        m_effect.AddOptions(Enum.GetNames(typeof(LEDEffect)).Take((int)LEDEffect.COUNT).ToList());
        m_lights.value = 0;
    }

    // Sets the chosen light: its colour only if it may change colour, its effect only if it may change effect.
    public void OnApply()
    {
        LEDDriverConfig config = Config();
        if (config == null || m_lights.value >= m_lightIds.Count)
        {
            return;
        }
        foreach (LEDConfig light in config.GetConfig(m_lightIds[m_lights.value]))
        {
            if (light.m_allowChangeColour)
            {
                light.m_colour = new ColorSerializable(new Color(Channel(m_red), Channel(m_green), Channel(m_blue)));
            }
            if (light.m_allowChangeEffect)
            {
                light.m_effect = (LEDEffect)m_effect.value;
            }
        }
        WorkStation.RecheckSlotOf(this);
    }

    private LEDDriverConfig Config()
    {
        ComputerSave pc = GetComponentInParent<VirtualComputer>().GetComputer();
        return pc == null || pc.m_software == null ? null : pc.m_software.m_LEDConfig;
    }

    // A light is keyed "<partId>_<n>".
    private static string PartName(string _light)
    {
        PartDesc part = PartsDatabase.GetPartFromID(_light.Substring(0, _light.LastIndexOf('_')));
        return part == null ? _light : part.m_uiName;
    }

    private static float Channel(InputField _field)
    {
        int value;
        return int.TryParse(_field.text, out value) ? Mathf.Clamp(value, 0, 255) / 255f : 0f;
    }
}
