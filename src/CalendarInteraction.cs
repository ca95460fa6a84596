/*
 * Offers a single action on the calendar that switches the game into a state viewing through the
 * assigned camera; Start zeroes that camera's local rotation.
 */
using System.Collections.Generic;
using I2.Loc;
using PCBS;
using UnityEngine;

public class CalendarInteraction : MonoInteractable
{
    public CalendarInteraction()
    {

    }

    public GameObject m_camera;

    void Start()
    {
        m_camera.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();

        // Offered regardless of what the player carries.
        interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.CALENDAR, WorldInteraction.Control.DEFAULT, (() =>
       {
           GameController.Get().SetCurrentState(new LookingAtMonitorState(m_camera));
       })));


        return interactions;
    }
}
