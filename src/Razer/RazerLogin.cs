/*
 * Defines the JSON shapes for a token response and a user profile, plus a form-encoded POST that
 * exchanges an OAuth authorization code for tokens. A TokenRequest is built with the client
 * credentials, the code, the endpoint and the redirect URI. The endpoint fills the {$endpoint}
 * path segment, the remaining fields are posted as form data, and the JSON reply is deserialized
 * into a TokenData held in Response. OnRequestComplete then hands the response to the base class
 * before logging.
 */
using hg.ApiWebKit;
using hg.ApiWebKit.core.attributes;
using hg.ApiWebKit.core.http;
using hg.ApiWebKit.providers;

using UnityEngine;

using hg.LitJson;

namespace Razer
{
    // Render the Token Response - Content-Type is json
    public class TokenData
    {
        [JsonProperty("access_token")]
        public string AccessToken;
        /// <summary>
        /// Holds expires_in exactly as sent. A standard OAuth token response gives this value in
        /// seconds.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn;
        [JsonProperty("refresh_token")]
        public string RefreshToken;
        [JsonProperty("scope")]
        public string Scope;
        [JsonProperty("token_type")]
        public string TokenType;
    }

    public class Address
    {
        [JsonProperty("address1")]
        public string Address1;
        [JsonProperty("address2")]
        public string Address2;
        [JsonProperty("city")]
        public string City;

        [JsonProperty("country")]
        public string Country;
        [JsonProperty("state")]
        public string State;
        [JsonProperty("zipcode")]
        public string ZipCode;
        /// <summary>
        /// string.Format renders null fields as empty text, so a partly filled Address still
        /// formats without throwing.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Address1: {0}\nAddress2: {1}\nCity: {2}\nCountry: {3}\nState: {4}\nZipCode: {5}", Address1, Address2, City, Country, State, ZipCode);
        }
    }

    public class UserInfo
    {
        /// <summary>
        /// Filled from the nested "address" JSON object. When printed, it is formatted through
        /// Address.ToString.
        /// </summary>
        [JsonProperty("address")]
        public Address Address;

        [JsonProperty("avatar")]
        public string Avatar;
        [JsonProperty("birth_day")]
        public string BirthDay;
        [JsonProperty("birth_month")]
        public string BirthMonth;
        /// <summary>
        /// The birth fields are declared as strings, so any numeric use of them needs its own
        /// conversion.
        /// </summary>
        [JsonProperty("birth_year")]
        public string BirthYear;
        [JsonProperty("city")]
        public string City;
        [JsonProperty("country")]
        public string Country;
        [JsonProperty("email")]
        public string Email;
        [JsonProperty("email_verified")]
        public string EmailVerified;
        [JsonProperty("first_name")]
        public string FirstName;
        [JsonProperty("gender")]
        public string Gender;
        [JsonProperty("language")]
        public string Language;
        [JsonProperty("last_name")]
        public string LastName;
        [JsonProperty("locale")]
        public string Locale;
        [JsonProperty("open_id")]
        public string OpenId;
        [JsonProperty("phone_number")]
        public string PhoneNumber;
        [JsonProperty("razer_id")]
        public string RazerId;
        [JsonProperty("sub")]
        public string Sub;
        public override string ToString()
        {
            return string.Format("{0}\nAvatar: {1}\nBirthDay: {2}\nBirthMonth: {3}\nBirthYear: {4}\nCity: {5}\nCountry: {6}\n Email: {7}\nEmailVerified: {8}\nFirstName: {9}\nGender: {10}\nLanguage: {11}\nLastName: {12}\n Locale: {13}\nOpenId: {14}\nPhoneNumber: {15}\nRazerId: {16}\nSub: {17}", Address, Avatar, BirthDay, BirthMonth, BirthYear, City, Country, Email, EmailVerified, FirstName, Gender, Language, LastName, Locale, OpenId, PhoneNumber, RazerId, Sub);
        }
    }

    // This request uses form data and inherits the "form-urlencoded" content type from the class definition.
    [HttpPath(null, "{$endpoint}/token")]
    [HttpPOST]
    [HttpContentType("application/x-www-form-urlencoded")]
    [HttpTimeout(10.0f)]
    [HttpProvider(typeof(HttpUnityWebRequestClient))]
    public class TokenRequest : HttpOperation
    {
        [HttpFormField("client_id")]
        public string ClientId;
        [HttpFormField("client_secret")]
        public string ClientSecret;
        [HttpFormField("code")]
        public string Code;
        /// <summary>
        /// Endpoint is not posted. It replaces {$endpoint} in the path, so an Endpoint of X gives a
        /// request to X/token.
        /// </summary>
        [HttpUriSegment("endpoint")]
        public string Endpoint;
        /// <summary>
        /// The constructor never sets this field, so every request built by it sends
        /// "authorization_code" unless the field is changed afterwards.
        /// </summary>
        [HttpFormField("grant_type")]
        public string GrantType = "authorization_code";
        /// <summary>
        /// Under OAuth this value has to match the redirect URI used when the code was issued.
        /// </summary>
        [HttpFormField("redirect_uri")]
        public string RedirectUri;
        /// <summary>
        /// Receives the deserialized JSON body once the response arrives.
        /// </summary>
        [HttpResponseJsonBody(false)]
        public TokenData Response;

        // The constructor accepts all the args and stores them.
        public TokenRequest(string clientId, string clientSecret, string code, string endpoint, string redirectUri)
        {
            // The arguments are stored as given with no checks, so nulls are carried into the form
            // fields.
            this.ClientId = clientId;
            this.ClientSecret = clientSecret;
            this.Code = code;
            this.Endpoint = endpoint;
            this.RedirectUri = redirectUri;
        }

        // Override ToString to print operation results.
        public override string ToString()
        {
            return Utilities.InstanceToString(this);
        }

        protected override void OnRequestComplete(HttpResponse response)
        {
            // Calling the base method first lets the library finish its own completion handling
            // before the log line runs.
            base.OnRequestComplete(response);

            // This logs on every completion without checking the response status or printing any
            // token values.
            Log("Token response received.", LogSeverity.INFO);
        }
    }
}
