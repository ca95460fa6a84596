/*
 * Lights up the starting connector and every connector it can join, and while the state runs the
 * connector under the cursor becomes the selection. Pressing the action key on a candidate lays a
 * cable of the controller's current cable type, refreshes the case's status and returns to the
 * previous state. Exit clears the highlights again.
 */
using System.Collections.Generic;
using UnityEngine;

// Choosing where a cable from one connector goes: the candidates light up and clicking one lays the cable.
public class ConnectCableState : WorkingOnComputerStateBase
{
    private readonly PowerConnector m_from;
    private readonly List<PowerConnector> m_candidates = new List<PowerConnector>();

    public ConnectCableState(Case caseC, Camera camera, PowerConnector from)
        : base(caseC, camera)
    {
        m_from = from;
        // The candidates are copied once here; HandleInput picks only from this list, so no other
        // connector can be chosen.
        foreach (PowerConnector pc in from.GetConnectionCandidates())
        {
            m_candidates.Add(pc);
        }
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        m_from.SetHighlighted(true);
        foreach (PowerConnector pc in m_candidates)
        {
            pc.SetHighlighted(true);
        }
        CommonUI.ShowWorldInteractionInfo(new List<WorldInteraction> { new WorldInteraction(I2.Loc.ScriptLocalization.WorkingOnPC.Connect, WorldInteraction.Control.DEFAULT) });
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
        m_from.SetHighlighted(false);
        foreach (PowerConnector pc in m_candidates)
        {
            // A candidate destroyed while the state was open tests false and is skipped.
            if (pc)
            {
                pc.SetHighlighted(false);
            }
        }
        CommonUI.ShowWorldInteractionInfo(null);
    }

    protected override void HandleInput()
    {
        // Over the UI nothing is picked, so the selection is cleared.
        PowerConnector target = ctrl.CursorOverUI() ? null : PickUnderCursor<PowerConnector>(pc => m_candidates.Contains(pc));
        SetSelected(target);
        if (target && PCBSInput.m_action.IsDown())
        {
            // The selection is cleared before the cable is made and the state left.
            SetSelected(null);
            m_case.CreateCable(ctrl.GetCableType(), m_from, target, true);
            m_case.UpdateGameStatus();
            ctrl.GoToPreviousState();
        }
    }
}
