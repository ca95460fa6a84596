/*
 * Holds what every bench state shares: the case, its close-up camera and workstation, the
 * selection and the camera orbit. Subclasses supply HandleInput, which Tick runs each frame after
 * setting the orbit's rotation lock from AllowCameraRotation and before calling OnCameraRotate
 * while the orbit turns. Entering the state switches to the camera, enables the orbit and shows
 * the cursor. Leaving clears the selection, then unlocks and disables the orbit. Selection goes
 * through SetSelected, with PickUnderCursor finding candidates and the virtual hooks letting each
 * mode change highlights, tooltips and rotation.
 */
using PCBS;
using UnityEngine;

// Shared part of the bench states: the case and its close-up camera, the selection under the cursor and the camera orbit.
public abstract class WorkingOnComputerStateBase : State
{
    protected Case m_case;
    protected Camera m_camera;
    protected WorkStation m_workStation;
    protected ISelectable m_selected;
    protected bool m_showBlockingOnSelection = true;

    private CameraOrbit m_orbit;

    protected WorkingOnComputerStateBase(Case caseC, Camera camera)
    {
        m_case = caseC;
        m_camera = camera;
        // The workstation is looked up above the case first, and above the camera when there is no
        // case or none was found there.
        m_workStation = caseC ? caseC.GetComponentInParent<WorkStation>() : null;
        if (!m_workStation && camera)
        {
            m_workStation = camera.GetComponentInParent<WorkStation>();
        }
        m_orbit = camera ? camera.GetComponent<CameraOrbit>() : null;
    }

    public override GameState GetState()
    {
        return GameState.WorkingOnComputerStateBase;
    }

    public override void Tick()
    {
        if (m_orbit)
        {
            // The lock is set again every frame before input is handled, so a mode's
            // AllowCameraRotation can change from one frame to the next.
            m_orbit.LockRotate(!AllowCameraRotation());
        }
        HandleInput();
        if (m_orbit && m_orbit.IsRotating())
        {
            OnCameraRotate();
        }
    }

    protected abstract void HandleInput();

    public override void OnStateEnter()
    {
        ctrl.SetCamera(m_camera);
        if (m_orbit)
        {
            m_orbit.enabled = true;
        }
        InputModule.SetCursorVisible(true);
    }

    public override void OnStateExit()
    {
        // Releasing the selection here clears its tooltips before another state takes over.
        SetSelected(null);
        if (m_orbit)
        {
            m_orbit.LockRotate(false);
            m_orbit.enabled = false;
        }
    }

    // The previous selection is let go first; the new one is outlined (unless the mode hides highlights) and given its tooltip.
    protected virtual void SetSelected(ISelectable selectable)
    {
        if (m_selected == selectable)
        {
            // Selecting what is already selected does nothing, so its outline and tooltip are not
            // cleared and set again.
            return;
        }
        if (m_selected != null)
        {
            MonoBehaviour old = m_selected as MonoBehaviour;
            // A destroyed selection converts to false here, so only a live one is deselected and
            // has its tooltips cleared; the case's tooltip is cleared either way.
            if (old)
            {
                m_selected.SetSelected(false, false);
                ToolTips.Clear(old);
                ToolTips.Clear(old.GetComponentInParent<PartInstanceContainer>());
            }
            ToolTips.Clear(m_case);
        }
        m_selected = selectable;
        if (selectable != null)
        {
            // With highlights hidden, the selection is still recorded and its tooltip still set.
            if (ShouldShowHighlights())
            {
                selectable.SetSelected(true, m_showBlockingOnSelection);
            }
            SetToolTip(selectable);
        }
    }

    // The nearest hit under the cursor (within reach) that carries a T accepted by the filter.
    protected T PickUnderCursor<T>(System.Predicate<T> _accept) where T : Component
    {
        // Hits beyond 2 units are ignored; a hit on a child collider counts for the T found on its
        // parents.
        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(InputModule.GetLocalCursorPos()), 2f);
        System.Array.Sort(hits, GameController.CompareRayHits);
        foreach (RaycastHit hit in hits)
        {
            T found = hit.collider ? hit.collider.GetComponentInParent<T>() : null;
            if (found && _accept(found))
            {
                return found;
            }
        }
        return null;
    }

    protected virtual void SetToolTip(ISelectable selectable)
    {
    }

    protected virtual bool AllowCameraRotation()
    {
        return true;
    }

    protected virtual void OnCameraRotate()
    {
    }

    protected virtual bool ShouldShowHighlights()
    {
        return true;
    }

    // The power button: the case's computer is switched on or off.
    protected virtual void PowerClicked()
    {
        Motherboard mb = m_case ? m_case.GetMotherboard() : null;
        if (!mb)
        {
            return;
        }
        // The selection is dropped before the power toggles.
        SetSelected(null);
        if (m_case.IsRunning())
        {
            mb.TurnOff();
        }
        else
        {
            mb.TurnOn();
        }
    }
}
