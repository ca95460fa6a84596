// The stand-in's input store: what the player's commands press, hold and release, read by Input, Rewired and IMGUI.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    public static class HostInput
    {
        private static readonly HashSet<string> s_held = new HashSet<string>();
        private static readonly HashSet<string> s_down = new HashSet<string>();
        private static readonly HashSet<string> s_up = new HashSet<string>();
        private static readonly HashSet<string> s_oneFrame = new HashSet<string>();

        // The immediate-mode button label pressed for the next OnGUI pass.
        public static string GuiLabel { get; set; }
        public static Vector3 MousePosition { get; set; }

        public static void Press(string _name)
        {
            Hold(_name);
            s_oneFrame.Add(_name);
        }

        public static void Hold(string _name)
        {
            if (s_held.Add(_name))
            {
                s_down.Add(_name);
            }
        }

        public static void Release(string _name)
        {
            if (s_held.Remove(_name))
            {
                s_up.Add(_name);
            }
        }

        public static bool IsHeld(string _name) { return s_held.Contains(_name); }
        public static bool IsDown(string _name) { return s_down.Contains(_name); }
        public static bool IsUp(string _name) { return s_up.Contains(_name); }

        // An axis is +1 while its name is held and -1 while "-name" is held.
        public static float Axis(string _name)
        {
            return (s_held.Contains(_name) ? 1f : 0f) - (s_held.Contains("-" + _name) ? 1f : 0f);
        }

        public static void Clear()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_oneFrame.Clear();
            GuiLabel = null;
            MousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (string name in s_oneFrame)
            {
                Release(name);
            }
            s_oneFrame.Clear();
            GuiLabel = null;
        }
    }
}
