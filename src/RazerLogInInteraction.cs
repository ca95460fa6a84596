/*
 * Offers an in-world interaction that opens a web browsing state for an OAuth login. Once
 * RazerOAuth reports success, it leaves that state and shows a popup whose button opens the
 * redirect URI. A static success event links the two, so it is subscribed in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using I2.Loc;

public class RazerLogInInteraction : MonoInteractable
{
    [SerializeField] private Camera m_camera = null;
    [SerializeField] private Razer.RazerOAuth m_razerOAuth = null;
    /// <summary>
    /// Set by the success event; after that the interaction shows the popup instead of browsing
    /// again.
    /// </summary>
    private bool m_logInSucceed = false;

    void Start()
    {
        m_camera.transform.localEulerAngles = Vector3.zero;
        Razer.RazerOAuth.s_onLogInSuccess += OnLogInSuccess;
    }

    void OnDestroy()
    {
        Razer.RazerOAuth.s_onLogInSuccess -= OnLogInSuccess;
    }

    public override System.Collections.Generic.List<WorldInteraction> GetInteractions()
    {
        System.Collections.Generic.List<WorldInteraction> interactions = new System.Collections.Generic.List<WorldInteraction>();
        interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.RAZER_LOGIN, WorldInteraction.Control.DEFAULT, delegate
        {
            if (m_logInSucceed)
            {
                ShowSuccessMessageBox();
            }
            else
            {
                GameController.Get().SetCurrentState(new WebBrowsingState(m_camera));
            }
        }));
        return interactions;
    }

    private void OnLogInSuccess()
    {
        m_logInSucceed = true;

        // Leaves the browsing state only if it is still current.
        if (GameController.Get().GetCurrentGameState() == PCBS.GameState.WebBrowsingState)
        {
            GameController.Get().GoToPreviousState();
        }

        ShowSuccessMessageBox();
    }

    private void ShowSuccessMessageBox()
    {
        // Without a RazerOAuth reference there is no redirect URI, so no popup is shown.
        if (m_razerOAuth != null)
        {
            MessageBox.Show(ScriptLocalization.Tutorial.RAZER_LOGIN_POPUP_TITLE, ScriptLocalization.Tutorial.RAZER_LOGIN_POPUP, delegate
            {
                RazerLoginRedirect(m_razerOAuth.GetRedirectURI());
            });
        }
    }

    private static void RazerLoginRedirect(string uri)
    {
        Application.OpenURL(uri);
    }
}
