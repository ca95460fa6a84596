// Stand-in for Unity's GameObject: active state, tag, layer, components and their life cycle, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal string m_scene;
        private bool m_activeSelf = true;

        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws a UnityException when the tag
        /// is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity logs an error for layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string _name) : this(_name, null) { }

        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            bool rect = _components != null && _components.Contains(typeof(RectTransform));
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
            if (_components != null)
            {
                foreach (Type t in _components)
                {
                    if (t != typeof(RectTransform) && t != typeof(Transform))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        internal GameObject(string _name, bool _rect)
        {
            name = _name;
            m_transform = _rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public Scene scene { get { return new Scene(m_scene); } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_destroyed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
            {
                return;
            }
            bool parentActive = m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy;
            if (!value && parentActive)
            {
                Engine.OnHierarchyActiveChanged(this, false);
            }
            m_activeSelf = value;
            if (value && parentActive)
            {
                Engine.OnHierarchyActiveChanged(this, true);
            }
        }

        internal void SetActiveRaw(bool _value) { m_activeSelf = _value; }

        public bool CompareTag(string _tag) { return tag == _tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type _type)
        {
            if (_type == typeof(RectTransform))
            {
                if (!(m_transform is RectTransform))
                {
                    m_transform.ReplaceWith(new RectTransform());
                }
                return m_transform;
            }
            Component c = (Component)Activator.CreateInstance(_type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && _type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool _includeInactive)
        {
            return m_transform.Walk(_includeInactive).SelectMany(t => t.m_gameObject.m_components).Where(c => !c.m_destroyed).OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            return m_transform.Walk(_includeInactive).SelectMany(t => t.m_gameObject.m_components).Where(c => !c.m_destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (t.m_gameObject.activeInHierarchy)
                {
                    T c = t.m_gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        public static GameObject Find(string _name)
        {
            if (_name.Contains('/'))
            {
                string path = _name.TrimStart('/');
                string first = path.Split('/')[0];
                foreach (GameObject root in Engine.Roots().Where(g => g.name == first && g.activeInHierarchy))
                {
                    Transform t = path.Length > first.Length ? root.transform.Find(path.Substring(first.Length + 1)) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            return Engine.AllGameObjects().FirstOrDefault(g => g.name == _name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag that no active object carries gives null here, even when the tag is not defined;
        /// Unity throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string _tag)
        {
            return Engine.AllGameObjects().FirstOrDefault(g => g.tag == _tag && g.activeInHierarchy);
        }
    }
}
