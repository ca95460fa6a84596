// Stand-in for ApiWebKit's HTTP operation, its attributes and LitJson's JsonProperty. No network: an operation's request
// (its path with the URI segments, its form fields) goes to the stand-in that serves that address, and the JSON answer
// fills the operation's response field.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace hg.ApiWebKit
{
    public enum LogSeverity { INFO }

    public static class Utilities
    {
        // Each public field of the instance as "name: value", one a line.
        public static string InstanceToString(object _instance)
        {
            StringBuilder sb = new StringBuilder();
            foreach (FieldInfo f in _instance.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                sb.Append(f.Name).Append(": ").Append(f.GetValue(_instance)).Append('\n');
            }
            return sb.ToString();
        }
    }
}

namespace hg.ApiWebKit.core.http
{
    public class HttpResponse
    {
        public int StatusCode;
        public string Text;

        public bool HasError { get { return StatusCode < 200 || StatusCode >= 300; } }
    }

    // The addresses that stand-ins of web services serve here, each a handler of a request's form fields.
    public static class HttpHosts
    {
        private static readonly Dictionary<string, Func<Dictionary<string, string>, HttpResponse>> s_hosts = new Dictionary<string, Func<Dictionary<string, string>, HttpResponse>>();

        public static void Serve(string _url, Func<Dictionary<string, string>, HttpResponse> _handler) { s_hosts[_url] = _handler; }

        internal static HttpResponse Send(string _url, Dictionary<string, string> _form)
        {
            return s_hosts.TryGetValue(_url, out var handler) ? handler(_form) : new HttpResponse { StatusCode = 0, Text = "no host at " + _url };
        }
    }

    public class HttpOperation
    {
        protected void Log(string _message, LogSeverity _severity) { Debug.Log(GetType().Name + " [" + _severity + "] " + _message); }

        protected virtual void OnRequestComplete(HttpResponse _response) { }

        // Sends the request described by the operation's attributes and fields; the answer comes back to one of the callbacks.
        public void Send(Action<HttpOperation, HttpResponse> _onSuccess, Action<HttpOperation, HttpResponse> _onFailure)
        {
            string url = GetType().GetCustomAttribute<attributes.HttpPathAttribute>().Path;
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetCustomAttribute<attributes.HttpUriSegmentAttribute>() is attributes.HttpUriSegmentAttribute segment)
                {
                    url = url.Replace("{$" + segment.Name + "}", Convert.ToString(f.GetValue(this)));
                }
                if (f.GetCustomAttribute<attributes.HttpFormFieldAttribute>() is attributes.HttpFormFieldAttribute field)
                {
                    form[field.Name] = Convert.ToString(f.GetValue(this));
                }
            }
            HttpResponse response = HttpHosts.Send(url, form);
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!response.HasError && f.GetCustomAttribute<attributes.HttpResponseJsonBodyAttribute>() != null)
                {
                    f.SetValue(this, FromJson(JObject.Parse(response.Text), f.FieldType));
                }
            }
            OnRequestComplete(response);
            (response.HasError ? _onFailure : _onSuccess)?.Invoke(this, response);
        }

        // The fields of the type, by the JSON names their JsonProperty gives.
        private static object FromJson(JObject _json, Type _type)
        {
            object value = Activator.CreateInstance(_type);
            foreach (FieldInfo f in _type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                JToken token = _json[f.GetCustomAttribute<LitJson.JsonPropertyAttribute>()?.Name ?? f.Name];
                if (token != null && token.Type != JTokenType.Null)
                {
                    f.SetValue(value, token.ToObject(f.FieldType));
                }
            }
            return value;
        }
    }
}

namespace hg.ApiWebKit.core.attributes
{
    // The request description that an operation's Send reads (the method, content type, time-out and provider are not needed without a network).
    public class HttpPOSTAttribute : Attribute { }
    public class HttpPathAttribute : Attribute { public readonly string Path; public HttpPathAttribute(string _uri, string _path) { Path = _uri + _path; } }
    public class HttpContentTypeAttribute : Attribute { public HttpContentTypeAttribute(string _contentType) { } }
    public class HttpTimeoutAttribute : Attribute { public HttpTimeoutAttribute(float _seconds) { } }
    public class HttpProviderAttribute : Attribute { public HttpProviderAttribute(Type _provider) { } }
    public class HttpFormFieldAttribute : Attribute { public readonly string Name; public HttpFormFieldAttribute(string _name) { Name = _name; } }
    public class HttpUriSegmentAttribute : Attribute { public readonly string Name; public HttpUriSegmentAttribute(string _name) { Name = _name; } }
    public class HttpResponseJsonBodyAttribute : Attribute { public HttpResponseJsonBodyAttribute(bool _value) { } }
}

namespace hg.ApiWebKit.providers
{
    public class HttpUnityWebRequestClient { }
}

namespace hg.LitJson
{
    public class JsonPropertyAttribute : Attribute { public readonly string Name; public JsonPropertyAttribute(string _name) { Name = _name; } }
}
