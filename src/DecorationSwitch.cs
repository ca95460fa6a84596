/*
 * Switches a decoration's objects on or off and, when switching on, gives every
 * CheckWorkshopLights in the scene this decoration's lights-on and lights-off profiles. Switching
 * off leaves the lighting as it is; DisablePostProcessPF restores it separately.
 */
using System.Collections.Generic;
using PCBS;
using UnityEngine;
using UnityEngine.PostProcessing;

// A seasonal decoration of the workshop: its objects and its own lighting look, switched on from the world.
public class DecorationSwitch : MonoInteractable
{
    public DecorationID m_id;
    public GameObject[] m_decorations;
    public PostProcessingProfile m_lightsOnProfile;
    public PostProcessingProfile m_lightsOffProfile;

    /// <summary>
    /// Follows the last StartDecoration call and picks the interaction's label and whether clicking
    /// asks for None or m_id.
    /// </summary>
    private bool m_active;

    public bool IsDecorationActive()
    {
        return m_active;
    }

    public void StartDecoration(bool on)
    {
        m_active = on;
        foreach (GameObject decoration in m_decorations)
        {
            // Empty slots in the array are skipped.
            if (decoration)
            {
                decoration.SetActive(on);
            }
        }
        if (on)
        {
            foreach (CheckWorkshopLights lights in FindObjectsOfType<CheckWorkshopLights>())
            {
                lights.ApplyLightProfiles(m_lightsOnProfile, m_lightsOffProfile);
            }
        }
    }

    // Back to the workshop's own lighting looks.
    public void DisablePostProcessPF()
    {
        foreach (CheckWorkshopLights lights in FindObjectsOfType<CheckWorkshopLights>())
        {
            lights.ResetLightProfiles();
        }
    }

    public override List<WorldInteraction> GetInteractions()
    {
        return new List<WorldInteraction>
        {
            new WorldInteraction((m_active ? "InWorldActions/DECORATION_OFF" : "InWorldActions/DECORATION_ON").Localized(), WorldInteraction.Control.DEFAULT, () =>
            {
                // The click leaves m_active unchanged here.
                WorkshopController.Get().SetDecoration(m_active ? DecorationID.None : m_id);
            })
        };
    }
}
