// Stand-in for Unity's UnityEvent and UnityAction: listeners added at run time, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) { (m_listeners ??= new List<UnityAction>()).Add(_call); }
        public void RemoveListener(UnityAction _call) { m_listeners?.Remove(_call); }

        public void Invoke()
        {
            if (m_listeners != null)
            {
                foreach (UnityAction a in m_listeners.ToArray())
                {
                    a();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> _call) { (m_listeners ??= new List<UnityAction<T0>>()).Add(_call); }
        public void RemoveListener(UnityAction<T0> _call) { m_listeners?.Remove(_call); }

        public void Invoke(T0 _arg0)
        {
            if (m_listeners != null)
            {
                foreach (UnityAction<T0> a in m_listeners.ToArray())
                {
                    a(_arg0);
                }
            }
        }
    }
}
