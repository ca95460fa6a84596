/*
 * Runs an authorization-code sign-in. StartLogIn opens the authorize page and sets m_waiting,
 * after which Update polls the sign-in page each frame for a returned code. That code is exchanged
 * for a token, while StopLogIn closes the page and stops the polling.
 */
using System;
using RazerSignIn;
using UnityEngine;

namespace Razer
{
    // The sign-in flow: opens the account's authorize page in the in-game browser, redeems the code it hands back for a
    // token, and reports a successful sign-in once the token comes.
    public class RazerOAuth : MonoBehaviour
    {
        public static event Action s_onLogInSuccess;

        public string m_endpoint = "https://oauth2.razer.com";
        public string m_clientId;
        public string m_clientSecret;
        public string m_redirectUri;
        public string m_scope = "openid profile";

        private bool m_waiting;

        public string GetRedirectURI()
        {
            return m_redirectUri;
        }

        public void StartLogIn()
        {
            m_waiting = true;
            // The component's instance id is sent as the state value; every value is URL-escaped,
            // and a null client id or redirect uri is sent as empty.
            RazerSignInPage.Open(string.Format("{0}/authorize?response_type=code&client_id={1}&redirect_uri={2}&scope={3}&state={4}", m_endpoint, Uri.EscapeDataString(m_clientId ?? ""), Uri.EscapeDataString(m_redirectUri ?? ""), Uri.EscapeDataString(m_scope), GetInstanceID()));
        }

        public void StopLogIn()
        {
            m_waiting = false;
            RazerSignInPage.Close();
        }

        private void Update()
        {
            if (!m_waiting)
            {
                return;
            }
            string code = RazerSignInPage.TakeCode();
            if (code != null)
            {
                // Cleared before the request goes out, so a code is redeemed once and polling
                // stops until StartLogIn runs again.
                m_waiting = false;
                new TokenRequest(m_clientId, m_clientSecret, code, m_endpoint, m_redirectUri).Send((op, response) =>
                {
                    // Success is raised only when the reply carries a non-empty access token; a
                    // refused request goes to the warning callback instead.
                    if (!string.IsNullOrEmpty(((TokenRequest)op).Response?.AccessToken))
                    {
                        s_onLogInSuccess?.Invoke();
                    }
                }, (op, response) => Debug.LogWarning("Razer sign-in refused: " + response.StatusCode + " " + response.Text));
            }
        }
    }
}
