// Stand-in for Rewired's ReInput and action table: actions and default maps read from Data/RewiredInput.txt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Rewired
{
    public enum InputActionType { Axis, Button }
    public enum ControllerElementType { Axis, Button }
    public enum Pole { Positive, Negative }
    public enum AxisRange { Full, Positive, Negative }

    public class InputAction
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public InputActionType type { get; internal set; }
        public string positiveDescriptiveName { get; internal set; }
        public string negativeDescriptiveName { get; internal set; }
    }

    public class ControllerStatusChangedEventArgs { }

    public static class ReInput
    {
        private static PlayerHelper s_players;
        private static MappingHelper s_mapping;
        private static readonly List<string[]> s_defaults = new List<string[]>();

        /// <summary>
        /// Neither event is ever raised in this stub; Rewired raises them when controllers connect
        /// and disconnect.
        /// </summary>
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public static PlayerHelper players { get { Load(); return s_players; } }
        public static MappingHelper mapping { get { Load(); return s_mapping; } }

        public class PlayerHelper
        {
            internal readonly Player m_player = new Player();

            /// <summary>
            /// Only player 0 exists in this stub, and any other id gives null; Rewired returns each
            /// player its Input Manager defines.
            /// </summary>
            public Player GetPlayer(int _playerId) { return _playerId == 0 ? m_player : null; }
        }

        public class MappingHelper
        {
            internal readonly List<InputAction> m_actions = new List<InputAction>();

            public IEnumerable<InputAction> Actions { get { return m_actions; } }

            internal InputAction Find(int _id) { return m_actions.Find(a => a.id == _id); }
        }

        // One action a line: id;name;Button|Axis;descriptiveName;keyboardKey;mouseElement;category.
        // Axes give "positive|negative" for the descriptive name and the keys; mouse elements are ButtonN or AxisN.
        private static void Load()
        {
            if (s_players != null)
            {
                return;
            }
            s_players = new PlayerHelper();
            s_mapping = new MappingHelper();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "RewiredInput.txt");
            // Rewired takes its actions and maps from the Input Manager in the scene; in this stub
            // a missing file leaves no actions and no default maps.
            if (!File.Exists(path))
            {
                Debug.LogWarning("Can't find " + path);
                return;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] f = line.Split(';');
                string[] names = f[3].Split('|');
                s_mapping.m_actions.Add(new InputAction
                {
                    id = int.Parse(f[0]),
                    name = f[1],
                    type = f[2] == "Axis" ? InputActionType.Axis : InputActionType.Button,
                    positiveDescriptiveName = names[0],
                    negativeDescriptiveName = names.Length > 1 ? names[1] : names[0]
                });
                s_defaults.Add(f);
            }
            AddDefaultMaps(s_players.m_player.controllers.maps, ControllerType.Keyboard);
            AddDefaultMaps(s_players.m_player.controllers.maps, ControllerType.Mouse);
        }

        // The keyboard and mouse maps as the action table defines them.
        internal static void AddDefaultMaps(Player.ControllerHelper.MapHelper _maps, ControllerType _type)
        {
            foreach (string[] f in s_defaults)
            {
                int id = int.Parse(f[0]);
                int category = f.Length > 6 && f[6].Length > 0 ? int.Parse(f[6]) : 0;
                if (_type == ControllerType.Keyboard)
                {
                    string[] keys = f[4].Split('|', StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < keys.Length; i++)
                    {
                        _maps.GetOrAddMap(_maps.ControllerOf(_type, 0), category).Add(id, ControllerElementType.Button, 0, keys[i], i == 0 ? Pole.Positive : Pole.Negative);
                    }
                }
                string mouse = f.Length > 5 ? f[5] : "";
                if (_type == ControllerType.Mouse && mouse.Length > 0)
                {
                    bool axis = mouse.StartsWith("Axis");
                    int index = int.Parse(mouse.Substring(axis ? 4 : 6));
                    _maps.GetOrAddMap(_maps.ControllerOf(_type, 0), category).Add(id, axis ? ControllerElementType.Axis : ControllerElementType.Button, index, mouse, Pole.Positive);
                }
            }
        }
    }
}
