// Stand-in for Unity's Debug: log lines go to the console; errors are also kept for the host to read.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object _message) { UnityStandIn.Engine.WriteLog("", _message); }
        public static void LogFormat(string _format, params object[] _args) { Log(string.Format(_format, _args)); }
        public static void LogWarning(object _message) { UnityStandIn.Engine.WriteLog("Warning: ", _message); }
        public static void LogWarningFormat(string _format, params object[] _args) { LogWarning(string.Format(_format, _args)); }
        public static void LogError(object _message) { UnityStandIn.Engine.WriteLog("Error: ", _message); }
        /// <summary>
        /// The context is dropped; Unity links the log entry to that object.
        /// </summary>
        public static void LogError(object _message, Object _context) { LogError(_message); }
        public static void LogErrorFormat(string _format, params object[] _args) { LogError(string.Format(_format, _args)); }
        public static void LogErrorFormat(Object _context, string _format, params object[] _args) { LogError(string.Format(_format, _args)); }
        public static void LogException(Exception _e) { UnityStandIn.Engine.WriteLog("Exception: ", _e); }
        /// <summary>
        /// Draws nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 _start, Vector3 _dir) { }
    }
}
