// A prefab button's persistent click event: calls a method (with an optional argument) of a component above it, so copies made by Instantiate call their own copy.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public class BenchButton : MonoBehaviour, IPointerClickHandler
    {
        public string m_type;
        public string m_method;
        public string m_arg;
        // Copies take the name of this text once it is set (a desktop icon its program's), so a click command can find them.
        [HideInInspector] public UnityEngine.UI.Text m_nameFrom;

        private void Start()
        {
            if (m_nameFrom)
            {
                name = m_nameFrom.text;
            }
        }

        public void OnPointerClick(PointerEventData _data)
        {
            Component target = null;
            for (Transform t = transform; t != null && target == null; t = t.parent)
            {
                target = t.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == m_type);
            }
            MethodInfo method = target == null ? null : target.GetType().GetMethods().FirstOrDefault(x => x.Name == m_method && x.GetParameters().Length == (string.IsNullOrEmpty(m_arg) ? 0 : 1));
            if (method == null)
            {
                Debug.LogErrorFormat("{0}: no {1}.{2} above it", name, m_type, m_method);
                return;
            }
            object[] args = string.IsNullOrEmpty(m_arg) ? new object[0] : new[] { Convert.ChangeType(m_arg, method.GetParameters()[0].ParameterType) };
            method.Invoke(target, args);
        }

        public static BenchButton Add(GameObject _on, string _type, string _method, string _arg = null)
        {
            BenchButton b = _on.AddComponent<BenchButton>();
            b.m_type = _type;
            b.m_method = _method;
            b.m_arg = _arg ?? "";
            return b;
        }
    }
}
