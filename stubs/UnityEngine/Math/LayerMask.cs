// Stand-in for Unity's LayerMask: the project's layer names and their numbers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Fixed here; Unity takes these names from the project's Tags and Layers settings.
        /// </summary>
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "SceneCollision", 9 }, { "OS", 10 }, { "Interactive", 22 },
        };

        public static int NameToLayer(string _name) { return s_layers.TryGetValue(_name, out int layer) ? layer : -1; }

        public static int GetMask(params string[] _names)
        {
            int mask = 0;
            foreach (string name in _names)
            {
                int layer = NameToLayer(name);
                mask |= layer < 0 ? 0 : 1 << layer;
            }
            return mask;
        }
    }
}
