/*
 * Applies one on/off state to every assigned light and saves it in the career state when a career
 * exists. It raises OnClickedLightSwitch on each call, including the one from Start. Start
 * restores the saved state and defaults to on when there is no career.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The workshop's light switch: turns the lights on or off and keeps the state in the career.
public class LightSwitch : MonoInteractable
{
    public static event Action OnClickedLightSwitch;

    public Light[] m_lights;

    private bool m_on = true;

    private void Start()
    {
        SetOn(!CareerStatus.Get() || CareerStatus.Get().IsLightOn());
    }

    public void SetOn(bool on)
    {
        m_on = on;
        foreach (Light light in m_lights)
        {
            // Empty entries in the array are skipped.
            if (light)
            {
                light.enabled = on;
            }
        }
        if (CareerStatus.Get())
        {
            CareerStatus.GetState().m_lightOn = on;
        }
        OnClickedLightSwitch?.Invoke();
    }

    public override List<WorldInteraction> GetInteractions()
    {
        return new List<WorldInteraction>
        {
            new WorldInteraction((m_on ? "InWorldActions/LIGHTS_OFF" : "InWorldActions/LIGHTS_ON").Localized(), WorldInteraction.Control.DEFAULT, () =>
            {
                // Flips the state that m_on held when the action ran.
                SetOn(!m_on);
                SoundPlayer.Get().PlaySoundAtSource(SoundPlayer.Get().m_lightSwitchSounds, transform);
            })
        };
    }
}
