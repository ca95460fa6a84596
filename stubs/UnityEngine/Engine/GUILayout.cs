// Stand-in for Unity's immediate-mode GUI (GUILayout, GUIStyle): what is drawn becomes text lines for the host; buttons answer the host's pressed label.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace UnityStandIn
{
    public static class HostScreen
    {
        private static readonly List<string> s_guiLines = new List<string>();
        private static int s_guiFrame = -1;

        // What IMGUI drew in the current frame, one line per widget.
        public static List<string> GuiLines
        {
            get
            {
                if (s_guiFrame != Time.frameCount)
                {
                    s_guiLines.Clear();
                    s_guiFrame = Time.frameCount;
                }
                return s_guiLines;
            }
        }

        // The addresses Application.OpenURL was asked to open.
        public static readonly List<string> OpenedUrls = new List<string>();

        // True once for the label the host pressed.
        internal static bool Pressed(string _label)
        {
            if (_label != null && _label == HostInput.GuiLabel)
            {
                HostInput.GuiLabel = null;
                return true;
            }
            return false;
        }
    }
}

namespace UnityEngine
{
    public sealed class GUIStyle
    {
        private GUIStyle(string _name) { name = _name; }

        public string name { get; }
        public static GUIStyle none { get; } = new GUIStyle("");

        /// <summary>
        /// Unity looks the name up in the current GUI skin; this stub only makes a new style
        /// carrying the name.
        /// </summary>
        public static implicit operator GUIStyle(string _name) { return new GUIStyle(_name); }
    }

    // Layout has no effect here: options are accepted and dropped.
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public sealed class HorizontalScope : IDisposable
        {
            public void Dispose() { }
        }

        public sealed class VerticalScope : IDisposable
        {
            public void Dispose() { }
        }

        private static void Draw(string _line) { UnityStandIn.HostScreen.GuiLines.Add(_line); }

        public static GUILayoutOption Width(float _width) { return new GUILayoutOption(); }

        public static void Space(float _pixels) { }

        public static void Label(string _text, params GUILayoutOption[] _options) { Draw(_text); }

        public static void Box(Texture _image, params GUILayoutOption[] _options) { Draw("[Box] " + (_image != null ? _image.name : "")); }

        public static bool Button(string _text, params GUILayoutOption[] _options)
        {
            Draw("[Button] " + _text);
            return UnityStandIn.HostScreen.Pressed(_text);
        }

        public static bool Toggle(bool _value, string _text, params GUILayoutOption[] _options)
        {
            bool value = UnityStandIn.HostScreen.Pressed(_text) ? !_value : _value;
            Draw((value ? "[x] " : "[ ] ") + _text);
            return value;
        }

        public static string TextField(string _text, params GUILayoutOption[] _options) { return TextField(_text, GUIStyle.none, _options); }

        public static string TextField(string _text, GUIStyle _style, params GUILayoutOption[] _options)
        {
            // Nothing can be typed here, so the text comes back unchanged, where Unity returns the
            // text as the user edited it.
            Draw("[TextField] " + _text);
            return _text;
        }

        public static float HorizontalSlider(float _value, float _left, float _right, params GUILayoutOption[] _options)
        {
            Draw("[Slider] " + _value.ToString(CultureInfo.InvariantCulture));
            return Mathf.Clamp(_value, Mathf.Min(_left, _right), Mathf.Max(_left, _right));
        }
    }
}
