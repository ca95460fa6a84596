// Stand-in for Unity's Object: names, Unity's null semantics for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        private static int s_nextId = 1;
        [NonSerialized] internal int m_instanceId = s_nextId++;
        [NonSerialized] internal bool m_destroyed;
        private string m_name = "";

        public string name { get { return GetName(); } set { SetName(value ?? ""); } }

        internal virtual string GetName() { return m_name; }

        internal virtual void SetName(string _name) { m_name = _name; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        internal void NewIdentity() { m_instanceId = s_nextId++; m_destroyed = false; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_instanceId; }

        internal bool IsAlive { get { return !m_destroyed; } }

        public static implicit operator bool(Object _o) { return !ReferenceEquals(_o, null) && !_o.m_destroyed; }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = !_a, bNull = !_b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }

        public override bool Equals(object _other)
        {
            Object other = _other as Object;
            if (_other != null && other is null)
            {
                return false;
            }
            return this == other;
        }

        public override int GetHashCode() { return m_instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Engine.Clone(_original, null, false);
        }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            return (T)Engine.Clone(_original, _parent, false);
        }

        public static T Instantiate<T>(T _original, Transform _parent, bool _worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(_original, _parent, _worldPositionStays);
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
        {
            T clone = (T)Engine.Clone(_original, null, false);
            Transform t = Engine.TransformOf(clone);
            if (t != null)
            {
                t.SetPositionAndRotation(_position, _rotation);
            }
            return clone;
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object
        {
            T clone = (T)Engine.Clone(_original, _parent, false);
            Transform t = Engine.TransformOf(clone);
            if (t != null)
            {
                t.SetPositionAndRotation(_position, _rotation);
            }
            return clone;
        }

        public static void Destroy(Object _obj) { Engine.Destroy(_obj, false); }

        public static void Destroy(Object _obj, float _delay) { Engine.DestroyLater(_obj, _delay); }

        public static void DestroyImmediate(Object _obj) { Engine.Destroy(_obj, true); }

        /// <summary>
        /// The second argument is ignored, so assets are destroyed either way; in Unity, passing
        /// false makes destroying an asset fail with an error.
        /// </summary>
        public static void DestroyImmediate(Object _obj, bool _allowDestroyingAssets) { Engine.Destroy(_obj, true); }

        public static void DontDestroyOnLoad(Object _target) { Engine.MarkPersistent(_target); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type _type)
        {
            return Engine.FindObjects(_type, false).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type _type)
        {
            return Engine.FindObjects(_type, false).ToArray();
        }
    }
}
