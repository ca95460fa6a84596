// Stand-in for ApiWebKit's HTTP operation, its attributes and LitJson's JsonProperty: declarations only, no network.
using System;
using System.Reflection;
using System.Text;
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
    public class HttpResponse { }

    public class HttpOperation
    {
        protected void Log(string _message, LogSeverity _severity) { Debug.Log(GetType().Name + " [" + _severity + "] " + _message); }

        protected virtual void OnRequestComplete(HttpResponse _response) { }
    }
}

namespace hg.ApiWebKit.core.attributes
{
    // The request description; read by nothing here, since nothing sends an operation.
    public class HttpPOSTAttribute : Attribute { }
    public class HttpPathAttribute : Attribute { public HttpPathAttribute(string _uri, string _path) { } }
    public class HttpContentTypeAttribute : Attribute { public HttpContentTypeAttribute(string _contentType) { } }
    public class HttpTimeoutAttribute : Attribute { public HttpTimeoutAttribute(float _seconds) { } }
    public class HttpProviderAttribute : Attribute { public HttpProviderAttribute(Type _provider) { } }
    public class HttpFormFieldAttribute : Attribute { public HttpFormFieldAttribute(string _name) { } }
    public class HttpUriSegmentAttribute : Attribute { public HttpUriSegmentAttribute(string _name) { } }
    public class HttpResponseJsonBodyAttribute : Attribute { public HttpResponseJsonBodyAttribute(bool _value) { } }
}

namespace hg.ApiWebKit.providers
{
    public class HttpUnityWebRequestClient { }
}

namespace hg.LitJson
{
    public class JsonPropertyAttribute : Attribute { public JsonPropertyAttribute(string _name) { } }
}
