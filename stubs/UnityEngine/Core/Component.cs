// Stand-in for Unity's Component, Behaviour and MonoBehaviour: component access, enabled state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal bool m_onEnableCalled;

        public GameObject gameObject { get { return m_gameObject; } }
        /// <summary>
        /// Null for a component with no game object, which a live Unity component never lacks; tag,
        /// CompareTag and the GetComponent calls then throw NullReferenceException.
        /// </summary>
        public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        internal override string GetName() { return m_gameObject == null ? base.GetName() : m_gameObject.name; }

        internal override void SetName(string _name)
        {
            if (m_gameObject == null)
            {
                base.SetName(_name);
            }
            else
            {
                m_gameObject.name = _name;
            }
        }

        public bool CompareTag(string _tag) { return m_gameObject.CompareTag(_tag); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type _type) { return m_gameObject.GetComponent(_type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool _includeInactive) { return m_gameObject.GetComponentInChildren<T>(_includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive) { return m_gameObject.GetComponentsInChildren<T>(_includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (value != m_enabled)
                {
                    m_enabled = value;
                    Engine.OnEnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy && !m_destroyed; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (_routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, _routine);
            m_coroutines.Add(c);
            Engine.StartCoroutine(c);
            return c;
        }

        public void StopCoroutine(Coroutine _routine)
        {
            if (_routine != null)
            {
                _routine.Stop();
                m_coroutines.Remove(_routine);
            }
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                if (c.m_root == _routine)
                {
                    StopCoroutine(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                c.Stop();
            }
            m_coroutines.Clear();
        }

    }
}
