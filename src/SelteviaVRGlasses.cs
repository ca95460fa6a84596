/*
 * Offers entering a VR view at these glasses: with free hands the player switches into a state
 * built from this object's camera, canvas and transform; otherwise the only action is a hint to
 * drop what they hold.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class SelteviaVRGlasses : MonoInteractable
{
    public SelteviaVRGlasses()
    {

    }

    [SerializeField]
    private Camera m_vrCamera;
    [SerializeField]
    private Canvas m_vrCanvas;

    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();

        if (WorkshopController.Get().AreHandsFree())
        {
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.GBA_ENTER_VR_SET, WorldInteraction.Control.DEFAULT, 
                (() =>
                {
                    GameController.Get().SetCurrentState(new SelteviaVRState(m_vrCamera, m_vrCanvas, transform));
                })));
        }
        else
        {
            // A null callback makes this a label only.
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.DROP_TO_INTERACT, WorldInteraction.Control.NONE, null));
        }

        return interactions;
    }
}
