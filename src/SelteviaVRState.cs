using PCBS;
using UnityEngine;

// Wearing the VR headset: its camera and canvas take over and the headset itself is not drawn until the player goes back.
public class SelteviaVRState : State
{
    private readonly Camera m_camera;
    private readonly Canvas m_canvas;
    private readonly Transform m_headset;

    public SelteviaVRState(Camera _camera, Canvas _canvas, Transform _headset)
    {
        m_camera = _camera;
        m_canvas = _canvas;
        m_headset = _headset;
    }

    public override GameState GetState()
    {
        return GameState.LookingAtMonitorState;
    }

    public override void Tick()
    {
    }

    public override void OnStateEnter()
    {
        ctrl.SetCamera(m_camera);
        m_canvas.gameObject.SetActive(true);
        ShowHeadset(false);
        InputModule.SetCursorVisible(true);
        CommonUI.ShowWorldInteractionInfo(null);
    }

    public override void OnStateExit()
    {
        m_canvas.gameObject.SetActive(false);
        ShowHeadset(true);
    }

    private void ShowHeadset(bool _show)
    {
        foreach (Renderer r in m_headset.GetComponentsInChildren<Renderer>())
        {
            r.enabled = _show;
        }
    }
}
