using PCBS;
using UnityEngine;

// Using the in-game browser through its camera: the sign-in page is open until the sign-in succeeds or the player goes back.
public class WebBrowsingState : State
{
    private readonly Camera m_camera;
    private Razer.RazerOAuth m_oauth;

    public WebBrowsingState(Camera _camera)
    {
        m_camera = _camera;
    }

    public override GameState GetState()
    {
        return GameState.WebBrowsingState;
    }

    public override void Tick()
    {
    }

    public override void OnStateEnter()
    {
        ctrl.SetCamera(m_camera);
        InputModule.SetCursorVisible(true);
        m_oauth = Object.FindObjectOfType<Razer.RazerOAuth>();
        if (m_oauth)
        {
            m_oauth.StartLogIn();
        }
    }

    public override void OnStateExit()
    {
        if (m_oauth)
        {
            m_oauth.StopLogIn();
        }
    }
}
