// Stand-in for Razer's OAuth sign-in web page: signs in the user that the run (RAZER_USER) or a test names.
using System;

namespace RazerSignIn
{
    public static class RazerSignInPage
    {
        public static string User { get; set; } = Environment.GetEnvironmentVariable("RAZER_USER");
        public static string OpenUrl { get; private set; }

        public static void Open(string _authorizeUrl)
        {
            OpenUrl = _authorizeUrl;
        }

        public static void Close()
        {
            OpenUrl = null;
        }

        // Once a user is named the open page signs them in and hands back an authorization code for this request.
        public static string TakeCode()
        {
            if (OpenUrl == null || string.IsNullOrEmpty(User))
            {
                return null;
            }
            string code = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(User + "|" + OpenUrl)).TrimEnd('=');
            OpenUrl = null;
            return code;
        }
    }
}
