// A scene file leaves some references empty on purpose (a workbench has no packed box, no note holder of its own): clears what the scene's field fill gave them, before their Awake.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public class BenchUnfilled : MonoBehaviour
    {
        public string m_type;
        public string[] m_fields;

        private void Awake()
        {
            Component target = GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == m_type);
            foreach (string field in m_fields)
            {
                Object filled = target.GetType().GetField(field).GetValue(target) as Object;
                if (filled && filled.name == field)
                {
                    DestroyImmediate(filled is Component c ? c.gameObject : filled);
                }
                SceneKit.Set(target, field, null);
            }
        }

        // Add before the component whose fields it clears, so its Awake runs first.
        public static void Keep(GameObject _on, Type _type, params string[] _fields)
        {
            BenchUnfilled u = _on.AddComponent<BenchUnfilled>();
            u.m_type = _type.Name;
            u.m_fields = _fields;
        }
    }
}
