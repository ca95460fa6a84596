/*
 * Builds the screen's interaction list each time it is asked. The use action is always offered. A
 * power action is added only when a parent WorkStation has a motherboard.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

// A workstation's screen: offers using the PC through the monitor camera and switching it on or off.
public class InteractableComputer : MonoInteractable
{
    public GameObject m_camera;

    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();
        interactions.Add(new WorldInteraction("InWorldActions/USE_PC".Localized(), WorldInteraction.Control.DEFAULT, () =>
        {
            // Removes the outline before switching state.
            SetSelected(false);
            GameController.Get().SetCurrentState(new LookingAtMonitorState(m_camera));
        }));
        WorkStation station = GetComponentInParent<WorkStation>();
        Motherboard mb = station ? station.GetMotherboard() : null;
        if (mb)
        {
            // The power state is read once, when the list is built, so the action's label and its
            // effect always match.
            bool running = mb.GetComputerRunning();
            interactions.Add(new WorldInteraction(running ? ScriptLocalization.InWorldActions.SWITCH_OFF_PC : ScriptLocalization.InWorldActions.SWITCH_ON_PC, WorldInteraction.Control.POWER, () =>
            {
                if (running)
                {
                    mb.TurnOff();
                }
                else
                {
                    mb.TurnOn();
                }
            }));
        }
        return interactions;
    }
}
