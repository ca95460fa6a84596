/*
 * Moves the view from the active camera to a lookout camera and then hands control to mouse look.
 * Two substates run in Tick: Entering plays a smoothstep transition, then Looking may open the
 * inventory as a separate state. m_usingInventory separates a trip to the inventory, which only
 * toggles mouse look, from a real exit, which restores the lookout camera's original pose and runs
 * the exit callback.
 */
using UnityEngine;
using System;
using PCBS;

public class LookoutState : State {
    private enum Substate {
        Entering,
        Looking
    }

    private LookoutSettings m_settings;
    private Action m_onExit;

    public LookoutState(LookoutSettings settings, Action onExit) {
        m_settings = settings;
        m_onExit = onExit;

        // Starts false so the first OnStateEnter runs the full camera setup and transition.
        m_usingInventory = false;
    }

    public override PCBS.GameState GetState() {
        return PCBS.GameState.LookoutState;
    }

    private Substate m_substate;

    private MouseLook m_cameraMouseLook;
    private Vector3 m_originalCameraPosition;
    private Quaternion m_originalCameraOrientation;
    private Vector3 m_transitionFromPosition;
    private Quaternion m_transitionFromOrientation;
    private Vector3 m_transitionToPosition;
    private Quaternion m_transitionToOrientation;
    private float m_transitionTimer;

    private bool m_usingInventory;

    public override void OnStateEnter() {
        // Coming back from the inventory only re-enables mouse look, keeping the camera where the
        // player left it and skipping the transition.
        if (m_usingInventory) {
            m_cameraMouseLook.enabled = true;
            m_usingInventory = false;
        } else {
            m_cameraMouseLook = m_settings.camera.GetComponent<MouseLook>();
            m_substate = Substate.Entering;
            // The lookout camera's own pose is both the transition target and what OnStateExit
            // restores on a real exit.
            m_originalCameraPosition = m_settings.camera.transform.position;
            m_originalCameraOrientation = m_settings.camera.transform.rotation;
            var fromCamera = GameController.Get().ActiveCamera;
            m_transitionFromPosition = fromCamera.transform.position;
            m_transitionFromOrientation = fromCamera.transform.rotation;
            m_transitionToPosition = m_settings.camera.transform.position;
            m_transitionToOrientation = m_settings.camera.transform.rotation;
            m_transitionTimer = 0.0f;
            m_cameraMouseLook.enabled = false;
            // The lookout camera is placed at the old camera's pose before it becomes active, so
            // the switch shows no jump.
            m_settings.camera.transform.position = m_transitionFromPosition;
            m_settings.camera.transform.rotation = m_transitionFromOrientation;
            GameController.Get().SetCamera(m_settings.camera);
        }
    }

    public override void OnStateExit() {
        // Leaving for the inventory keeps the camera pose and does not call the exit callback.
        if (m_usingInventory) {
            m_cameraMouseLook.enabled = false;
        } else {
            m_settings.camera.transform.position = m_originalCameraPosition;
            m_settings.camera.transform.rotation = m_originalCameraOrientation;
            if (m_onExit != null)
                m_onExit();
        }
    }

    public override void Tick() {
        switch(m_substate) {
            case Substate.Entering:
                TickTransitionAnimation(() => {
                    m_substate = Substate.Looking;
                    m_cameraMouseLook.enabled = true;
                });
                break;
            case Substate.Looking:
                if (m_settings.allowInventory && PCBSInput.m_inventory.IsDown()) {
                    // Set before the switch, so OnStateExit and the next OnStateEnter both take
                    // the inventory branch.
                    m_usingInventory = true;
                    ctrl.SetCurrentState(new InventoryState());
                }
                break;
            default:
                Debug.LogError("Unhandled substate in LookoutState.");
                break;
        }
    }

    private void TickTransitionAnimation(Action onFinished) {
        m_transitionTimer += Time.deltaTime;
        var camera = GameController.Get().ActiveCamera;
        // The elapsed fraction is clamped and smoothed; with a 1 second duration, 0.25 s gives
        // 0.25, smoothed to 0.15625, and 0.5 s stays 0.5.
        var t = Mathf.SmoothStep(0.0f, 1.0f, Mathf.Clamp01(m_transitionTimer / m_settings.transitionDuration));
        camera.transform.position = Vector3.Lerp(m_transitionFromPosition, m_transitionToPosition, t);
        camera.transform.rotation = Quaternion.Slerp(m_transitionFromOrientation, m_transitionToOrientation, t);
        // The callback switches the substate to Looking, so it fires once, on the first tick the
        // timer reaches the duration.
        if (m_transitionTimer >= m_settings.transitionDuration)
            onFinished();
    }
}
