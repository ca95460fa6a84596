// Stand-in for Razer's OAuth sign-in web service: its page signs in the user that the run (RAZER_USER) or a test names and
// hands back a one-time code; its token address (reached through the ApiWebKit stand-in) gives a token only for a code it handed out.
using System;
using System.Collections.Generic;
using hg.ApiWebKit.core.http;

namespace RazerSignIn
{
    public static class RazerSignInPage
    {
        private static readonly HashSet<string> s_codes = new HashSet<string>();

        public static string User { get; set; } = Environment.GetEnvironmentVariable("RAZER_USER");
        public static string OpenUrl { get; private set; }
        // A code that the page's redirect carries instead of one of its own (a stale or forged one), as a test sets it.
        public static string OtherCode { get; set; }

        // The page opens at the service's authorize address; the service answers token requests beside it.
        public static void Open(string _authorizeUrl)
        {
            OpenUrl = _authorizeUrl;
            HttpHosts.Serve(_authorizeUrl.Substring(0, _authorizeUrl.IndexOf("/authorize", StringComparison.Ordinal)) + "/token", Token);
        }

        public static void Close()
        {
            OpenUrl = null;
        }

        // Once a user is named the open page signs them in and hands back an authorization code for this request.
        public static string TakeCode()
        {
            if (OpenUrl == null || (string.IsNullOrEmpty(User) && OtherCode == null))
            {
                return null;
            }
            string code = OtherCode ?? Guid.NewGuid().ToString("N");
            if (OtherCode == null)
            {
                s_codes.Add(code);
            }
            OpenUrl = null;
            return code;
        }

        // Redeems a code once: a code it never handed out, or one already used, is refused.
        private static HttpResponse Token(Dictionary<string, string> _form)
        {
            if (!_form.TryGetValue("grant_type", out string grant) || grant != "authorization_code" || !_form.TryGetValue("code", out string code) || !s_codes.Remove(code))
            {
                return new HttpResponse { StatusCode = 400, Text = "{\"error\":\"invalid_grant\"}" };
            }
            return new HttpResponse { StatusCode = 200, Text = "{\"access_token\":\"" + Guid.NewGuid().ToString("N") + "\",\"token_type\":\"Bearer\",\"expires_in\":3600,\"scope\":\"openid profile\"}" };
        }
    }
}
