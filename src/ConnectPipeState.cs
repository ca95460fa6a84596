/*
 * Lights every water connector in the case that is not the start and not yet connected, and a
 * click on one hands both ends to RoutePipeState. m_routed records that handover, so when this
 * state is entered again after routing it steps straight back to the previous state without
 * lighting anything.
 */
using System.Collections.Generic;
using UnityEngine;

// Choosing the other end of a new water pipe: a free connector in the same case is clicked, then the
// pipe is routed; when the routing closes this state closes too.
public class ConnectPipeState : WorkingOnComputerStateBase
{
    private readonly WaterConnector m_from;
    private readonly List<WaterConnector> m_candidates = new List<WaterConnector>();
    /// <summary>
    /// Set once a target is chosen and never cleared, so an instance hands over only once.
    /// </summary>
    private bool m_routed;

    public ConnectPipeState(Case caseC, Camera camera, WaterConnector from)
        : base(caseC, camera)
    {
        m_from = from;
        foreach (WaterConnector wc in caseC.GetComponentsInChildren<WaterConnector>())
        {
            if (wc != from && !wc.IsConnected())
            {
                m_candidates.Add(wc);
            }
        }
    }

    public override void OnStateEnter()
    {
        // Back from routing: base.OnStateEnter and the highlights are skipped.
        if (m_routed)
        {
            ctrl.GoToPreviousState();
            return;
        }
        base.OnStateEnter();
        m_from.SetHighlighted(true);
        foreach (WaterConnector wc in m_candidates)
        {
            wc.SetHighlighted(true);
        }
        CommonUI.ShowWorldInteractionInfo(new List<WorldInteraction> { new WorldInteraction(I2.Loc.ScriptLocalization.WorkingOnPC.Connect, WorldInteraction.Control.DEFAULT) });
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
        if (m_from)
        {
            m_from.SetHighlighted(false);
        }
        foreach (WaterConnector wc in m_candidates)
        {
            // Candidates now connected, such as the chosen target, are left untouched, so whatever
            // highlight they have stays.
            if (wc && !wc.IsConnected())
            {
                wc.SetHighlighted(false);
            }
        }
        CommonUI.ShowWorldInteractionInfo(null);
    }

    protected override void HandleInput()
    {
        WaterConnector target = ctrl.CursorOverUI() ? null : PickUnderCursor<WaterConnector>(wc => m_candidates.Contains(wc));
        SetSelected(target as ISelectable);
        if (target && PCBSInput.m_action.IsDown())
        {
            SetSelected(null);
            // Set before the switch so the next OnStateEnter here closes this state.
            m_routed = true;
            ctrl.SetCurrentState(new RoutePipeState(m_case, m_camera, m_from, target));
        }
    }
}
