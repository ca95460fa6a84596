/*
 * Each frame while walking, the crosshair ray picks an interactable, SetInteractable keeps one
 * selected at a time and shows its interactions, and the first interaction whose control goes down
 * runs. Entering the state unlocks the player's camera and movement, and exiting locks them again
 * when a player exists. The walk timer resets on each entry and drives a one-time career tutorial
 * hint.
 */
using System.Collections.Generic;
using PCBS;
using UnityEngine;

/// <summary>
/// The player walks the workshop. The crosshair ray of the active camera picks the interactable
/// looked at; its interactions are shown and the first whose input is given runs.
/// </summary>
public class WalkingState : State
{
    // Every layer but Ignore Raycast.
    private const int c_layerMask = ~(1 << 2);
    /// <summary>
    /// Seconds of walking in one stay before the long-walk tutorial hint. Tick fires it only on the
    /// frame the timer crosses this value: 59.98 + 0.03 = 60.01 crosses, and on the next frame
    /// 60.01 - 0.03 is not below 60, so it stays quiet until re-entry resets the timer.
    /// </summary>
    private const float c_longWalkTime = 60f;

    private IInteractable m_interactable;
    private List<WorldInteraction> m_interactions;
    private float m_walkTime;

    public override GameState GetState()
    {
        return GameState.WalkingState;
    }

    public override bool ShowExitButton()
    {
        return false;
    }

    public override void OnStateEnter()
    {
        PlayerController player = WorkshopController.Get() ? WorkshopController.Get().PlayerController : null;
        if (player)
        {
            ctrl.SetCamera(player.MainCamera);
            player.LockCameraAndMovement(false);
        }
        InputModule.SetCursorVisible(false);
        CommonUI.EnableCrosshair();
        m_walkTime = 0f;
        if (ctrl.m_gameMode == GameMode.CAREER)
        {
            Tutorial.OnEnterWalking();
        }
    }

    public override void OnStateExit()
    {
        SetInteractable(null);
        CommonUI.DisableCrosshair();
        PlayerController player = WorkshopController.Get() ? WorkshopController.Get().PlayerController : null;
        if (player)
        {
            player.LockCameraAndMovement(true);
        }
    }

    public override void Tick()
    {
        ctrl.ShowWaitingTutorial();
        // Only the state the controller holds goes on; the waiting tutorial above is shown either
        // way.
        if (ctrl.GetCurrentStateForOneSpecificInstanceWhereINeedItDontUseThisGenerically() != this)
        {
            return;
        }
        m_walkTime += Time.deltaTime;
        if (m_walkTime >= c_longWalkTime && m_walkTime - Time.deltaTime < c_longWalkTime && ctrl.m_gameMode == GameMode.CAREER)
        {
            Tutorial.OnLongWalking();
        }
        if (!PCBSInput.m_isInputEnabled)
        {
            // With input off the selection is dropped, so no interactable stays highlighted.
            SetInteractable(null);
            return;
        }
        if (PCBSInput.m_inventory.IsDown())
        {
            ctrl.SetCurrentState(new InventoryState());
            return;
        }
        IInteractable lookedAt = LookedAt();
        // The selection ends when the interactable says so; it can be picked again next frame.
        if (lookedAt != null && lookedAt == m_interactable && !lookedAt.WhileSelected())
        {
            lookedAt = null;
        }
        SetInteractable(lookedAt);
        if (m_interactions == null)
        {
            return;
        }
        // At most one interaction runs per frame: the first in list order whose Test passes, and
        // then the loop breaks.
        foreach (WorldInteraction interaction in m_interactions)
        {
            if (interaction.Test())
            {
                interaction.m_action?.Invoke();
                // What the action changed (a case picked up, a door opened) changes what is offered.
                if (m_interactable != null)
                {
                    m_interactions = m_interactable.GetInteractions();
                    CommonUI.ShowWorldInteractionInfo(m_interactions);
                }
                break;
            }
        }
    }

    private IInteractable LookedAt()
    {
        Camera camera = ctrl.ActiveCamera;
        WorkshopController workshop = WorkshopController.Get();
        // The ray goes through the viewport centre, where the crosshair is, and reaches the
        // workshop's m_playerReach, or 2 units when there is no workshop.
        if (!camera || !Physics.Raycast(camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out RaycastHit hit, workshop ? workshop.m_playerReach : 2f, c_layerMask))
        {
            return null;
        }
        // The interactable may sit on the hit object or on any parent of it.
        IInteractable interactable = (hit.collider ? hit.collider.transform : hit.transform).GetComponentInParent<IInteractable>();
        return interactable != null && interactable.IsActive() && interactable.AvailableForSelection() ? interactable : null;
    }

    private void SetInteractable(IInteractable _interactable)
    {
        // Picking the current selection again does nothing, so SetSelected and the info panel are
        // not redone every frame.
        if (m_interactable == _interactable)
        {
            return;
        }
        // A destroyed interactable is dropped without being told.
        if (m_interactable != null && !(m_interactable is Object o && !o))
        {
            // Skipped for a destroyed Unity object: the reference is still non-null, but the
            // Object truth test reads false.
            m_interactable.SetSelected(false);
        }
        m_interactable = _interactable;
        m_interactions = null;
        if (m_interactable != null)
        {
            m_interactable.SetSelected(true);
            m_interactions = m_interactable.GetInteractions();
        }
        CommonUI.ShowWorldInteractionInfo(m_interactions);
    }
}
