using System;

// The settings of one light: colour, effect and what the LED software may change.
[Serializable]
public class LEDConfig
{
    public ColorSerializable m_colour = new ColorSerializable(UnityEngine.Color.white);
    public LEDEffect m_effect = LEDEffect.STATIC;
    public bool m_allowChangeColour;
    public bool m_allowChangeEffect;
}
