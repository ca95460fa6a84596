// The stand-in's engine loop: object registry, life cycle called by reflection, frames, coroutines,
// scene loading through the builders the host registers, and the filling of serialized fields a scene file would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        private const string c_persistentScene = "DontDestroyOnLoad";
        private const BindingFlags c_instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly s_standInAssembly = typeof(Object).Assembly;

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly List<Object> s_toDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> s_delayedDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Component> s_deferred = new List<Component>();
        private static int s_deferring;
        private static string s_pendingScene;
        private static AsyncOperation s_pendingOp;

        public static readonly List<string> Errors = new List<string>();
        public static Action<string> LogSink = Console.WriteLine;
        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; set; }

        // Called once a frame after the Update pass, for stand-ins that poll (e.g. an input mapper listening for a key).
        public static event Action FrameUpdate;

        // What the camera ray hits from now on (the player's "look" command).
        public static GameObject LookedAt { get; set; }

        public static void RegisterScene(string _name, Action _builder) { s_builders[_name] = _builder; }

        public static bool HasScene(string _name) { return s_builders.ContainsKey(_name); }

        internal static void WriteLog(string _prefix, object _message)
        {
            string line = _prefix + _message;
            if (_prefix.Length > 0 && !_prefix.StartsWith("Warning"))
            {
                Errors.Add(line);
            }
            LogSink?.Invoke(line);
        }

        // ---------- registry ----------

        internal static void Register(GameObject _go)
        {
            _go.m_scene = ActiveScene;
            s_objects.Add(_go);
        }

        public static IEnumerable<GameObject> AllGameObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }

        public static IEnumerable<GameObject> Roots() { return AllGameObjects().Where(g => g.transform.m_parent == null); }

        internal static IEnumerable<Object> FindObjects(Type _type, bool _includeInactive)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!_includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (_type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && _type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static Transform TransformOf(Object _o)
        {
            return _o is GameObject go ? go.transform : (_o as Component)?.transform;
        }

        internal static void MarkPersistent(Object _target)
        {
            // A component or child object makes its whole root tree persistent here; Unity's
            // DontDestroyOnLoad works only on root objects.
            Transform t = TransformOf(_target);
            if (t == null)
            {
                return;
            }
            foreach (Transform d in t.root.Walk(true))
            {
                d.m_gameObject.m_scene = c_persistentScene;
            }
        }

        // ---------- life cycle ----------

        private static MethodInfo Method(Type _type, string _name)
        {
            if (!s_methods.TryGetValue((_type, _name), out MethodInfo m))
            {
                for (Type t = _type; m == null && t != null && t.Assembly != s_standInAssembly; t = t.BaseType)
                {
                    m = t.GetMethods(c_instance).FirstOrDefault(x => x.Name == _name && x.GetParameters().Length == 0);
                }
                s_methods[(_type, _name)] = m;
            }
            return m;
        }

        private static bool Has(Component _c, string _name) { return Method(_c.GetType(), _name) != null; }

        private static void Call(Component _c, string _name)
        {
            MethodInfo m = Method(_c.GetType(), _name);
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(_c, null);
                if (r is IEnumerator routine && _c is MonoBehaviour mb && _name == "Start")
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Calls a one-argument message (e.g. OnTriggerEnter) on the object's enabled game scripts.
        internal static void SendMessage(GameObject _go, string _name, object _arg)
        {
            foreach (Component c in _go.m_components.ToArray())
            {
                // Disabled behaviours are skipped here, while Unity also sends trigger and
                // collision messages to disabled scripts on an active object.
                if (!(c is MonoBehaviour mb) || !mb.isActiveAndEnabled || c.GetType().Assembly == s_standInAssembly)
                {
                    continue;
                }
                for (Type t = c.GetType(); t != null && t.Assembly != s_standInAssembly; t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(c_instance).FirstOrDefault(x => x.Name == _name && x.GetParameters().Length == 1);
                    if (m != null)
                    {
                        try
                        {
                            // The return value is dropped, so a message written as a coroutine
                            // never runs its body; Unity starts such a trigger or collision
                            // message as a coroutine.
                            m.Invoke(c, new[] { _arg });
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException);
                        }
                        break;
                    }
                }
            }
        }

        internal static void OnComponentAdded(Component _c)
        {
            if (!(_c is Transform) && _c.GetType().Assembly != s_standInAssembly)
            {
                FillFields(_c, null, 0);
            }
            if (s_deferring > 0)
            {
                s_deferred.Add(_c);
            }
            else if (_c.m_gameObject.activeInHierarchy)
            {
                Activate(_c);
            }
        }

        private static void Activate(Component _c)
        {
            if (_c.m_destroyed)
            {
                return;
            }
            if (!_c.m_awoken)
            {
                _c.m_awoken = true;
                Call(_c, "Awake");
            }
            if (_c is Behaviour b && b.enabled && !_c.m_onEnableCalled && _c.m_gameObject.activeInHierarchy && !_c.m_destroyed)
            {
                _c.m_onEnableCalled = true;
                Call(_c, "OnEnable");
            }
        }

        private static void Deactivate(Component _c)
        {
            if (_c.m_onEnableCalled)
            {
                _c.m_onEnableCalled = false;
                Call(_c, "OnDisable");
            }
            if (_c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
            }
        }

        private static IEnumerable<Transform> ActiveSubtree(Transform _t)
        {
            yield return _t;
            foreach (Transform c in _t.m_children.ToArray())
            {
                if (c.m_gameObject.activeSelf)
                {
                    foreach (Transform d in ActiveSubtree(c))
                    {
                        yield return d;
                    }
                }
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject _go, bool _active)
        {
            if (s_deferring > 0)
            {
                return;
            }
            foreach (Transform t in ActiveSubtree(_go.transform).ToList())
            {
                foreach (Component c in t.m_gameObject.m_components.ToArray())
                {
                    if (_active)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour _b)
        {
            if (!_b.m_awoken || _b.m_gameObject == null || !_b.m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (_b.enabled)
            {
                Activate(_b);
            }
            else if (_b.m_onEnableCalled)
            {
                _b.m_onEnableCalled = false;
                Call(_b, "OnDisable");
            }
        }

        // ---------- destroy ----------

        internal static void Destroy(Object _obj, bool _now)
        {
            if (!_obj)
            {
                return;
            }
            if (!_now)
            {
                if (!s_toDestroy.Contains(_obj))
                {
                    s_toDestroy.Add(_obj);
                }
                return;
            }
            if (_obj is GameObject go)
            {
                DestroyGameObjectNow(go);
            }
            else if (_obj is Component c)
            {
                Deactivate(c);
                if (c.m_awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else
            {
                _obj.m_destroyed = true;
            }
        }

        internal static void DestroyLater(Object _obj, float _delay)
        {
            s_delayedDestroy.Add(new KeyValuePair<Object, float>(_obj, Time.time + _delay));
        }

        private static void DestroyGameObjectNow(GameObject _go)
        {
            if (_go.m_destroyed)
            {
                return;
            }
            List<Transform> all = _go.transform.Walk(true).ToList();
            foreach (Transform t in all)
            {
                foreach (Component c in t.m_gameObject.m_components.ToArray())
                {
                    Deactivate(c);
                }
            }
            foreach (Transform t in all)
            {
                foreach (Component c in t.m_gameObject.m_components.ToArray())
                {
                    if (c.m_awoken && !c.m_destroyed)
                    {
                        Call(c, "OnDestroy");
                    }
                    c.m_destroyed = true;
                }
                t.m_gameObject.m_destroyed = true;
            }
            if (_go.transform.m_parent != null)
            {
                _go.transform.m_parent.m_children.Remove(_go.transform);
            }
            s_objects.RemoveAll(g => g.m_destroyed);
        }

        // ---------- instantiate ----------

        internal static Object Clone(Object _original, Transform _parent, bool _worldPositionStays)
        {
            GameObject sourceRoot = _original as GameObject ?? (_original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = _original.ShallowCopy();
                copy.NewIdentity();
                copy.name = _original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            s_deferring++;
            GameObject root;
            try
            {
                root = CopyTree(sourceRoot, null, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    CopyFields(p.Key, p.Value, map);
                }
                root.name = sourceRoot.name + "(Clone)";
                if (_parent != null)
                {
                    root.transform.SetParent(_parent, _worldPositionStays);
                }
            }
            finally
            {
                s_deferring--;
            }
            if (s_deferring == 0)
            {
                ActivateDeferred();
            }
            return map[_original];
        }

        private static GameObject CopyTree(GameObject _src, Transform _parent, Dictionary<Object, Object> _map, List<KeyValuePair<Component, Component>> _pairs)
        {
            GameObject go = new GameObject(_src.name, _src.transform is RectTransform);
            go.tag = _src.tag;
            go.layer = _src.layer;
            go.SetActiveRaw(_src.activeSelf);
            go.hideFlags = _src.hideFlags;
            if (_parent != null)
            {
                go.transform.SetParent(_parent, false);
            }
            go.transform.CopyLocal(_src.transform);
            if (go.transform is RectTransform rt)
            {
                rt.CopyRect((RectTransform)_src.transform);
            }
            _map[_src] = go;
            _map[_src.transform] = go.transform;
            foreach (Component c in _src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                s_deferred.Add(copy);
                _map[c] = copy;
                _pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in _src.transform.m_children.ToArray())
            {
                CopyTree(child.m_gameObject, go.transform, _map, _pairs);
            }
            return go;
        }

        private static bool Serialized(FieldInfo _f)
        {
            if (_f.IsStatic || _f.IsInitOnly || _f.IsNotSerialized)
            {
                return false;
            }
            if (_f.DeclaringType.Assembly == s_standInAssembly)
            {
                return true;
            }
            return (_f.IsPublic || _f.IsDefined(typeof(SerializeField), false)) && SerializableType(_f.FieldType);
        }

        private static bool SerializableType(Type _t)
        {
            if (_t.IsArray)
            {
                // An array of arrays or lists passes this check, though Unity's serializer does
                // not store nested arrays or lists.
                return _t.GetArrayRank() == 1 && SerializableType(_t.GetElementType());
            }
            if (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SerializableType(_t.GetGenericArguments()[0]);
            }
            if (_t.IsPrimitive || _t.IsEnum || _t == typeof(string) || typeof(Object).IsAssignableFrom(_t))
            {
                return true;
            }
            if (_t.IsAbstract || _t.IsInterface || _t.IsGenericType || typeof(Delegate).IsAssignableFrom(_t))
            {
                return false;
            }
            return _t.IsSerializable || (_t.IsValueType && _t.Assembly == s_standInAssembly);
        }

        private static IEnumerable<FieldInfo> Fields(Type _type)
        {
            for (Type t = _type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(c_instance))
                {
                    yield return f;
                }
            }
        }

        private static void CopyFields(object _src, object _dst, Dictionary<Object, Object> _map, int _depth = 0)
        {
            foreach (FieldInfo f in Fields(_src.GetType()))
            {
                if (Serialized(f))
                {
                    f.SetValue(_dst, DeepCopy(f.GetValue(_src), _map, _depth));
                }
            }
        }

        private static object DeepCopy(object _v, Dictionary<Object, Object> _map, int _depth)
        {
            // A null string or serializable-class field is copied as null; Unity's clone gets ""
            // or a new instance there.
            if (_v == null || _v is string || _v.GetType().IsValueType)
            {
                return _v;
            }
            if (_v is Object o)
            {
                return _map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            // Past seven levels the value is shared with the source rather than copied; Unity's
            // serializer stops nesting at ten levels.
            if (_depth > 7)
            {
                return _v;
            }
            if (_v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(DeepCopy(a.GetValue(i), _map, _depth + 1), i);
                }
                return copy;
            }
            Type t = _v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)_v)
                {
                    copy.Add(DeepCopy(item, _map, _depth + 1));
                }
                return copy;
            }
            if (t.IsSerializable && !(_v is Delegate))
            {
                object copy = NewInstance(t);
                CopyFields(_v, copy, _map, _depth + 1);
                return copy;
            }
            return _v;
        }

        private static object NewInstance(Type _t)
        {
            return _t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(_t, true)
                : RuntimeHelpers.GetUninitializedObject(_t);
        }

        // ---------- scene files ----------

        // Gives empty serialized fields what a scene file would hold. With _scene null only the
        // defaults Unity's serializer gives (empty arrays and lists, "" strings, new serializable objects).
        private static void FillFields(object _target, List<Component> _scene, int _depth, Component _owner = null)
        {
            _owner = _owner ?? (Component)_target;
            foreach (FieldInfo f in Fields(_target.GetType()))
            {
                if (f.DeclaringType.Assembly == s_standInAssembly || !Serialized(f))
                {
                    continue;
                }
                object value = f.GetValue(_target);
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if (_scene != null && !(value is Object o && o) && !f.IsDefined(typeof(HideInInspector), false))
                    {
                        Object filled = SceneValue(t, f.Name, _scene, _owner);
                        if (filled != null)
                        {
                            f.SetValue(_target, filled);
                        }
                    }
                }
                else if (value == null)
                {
                    if (t == typeof(string))
                    {
                        f.SetValue(_target, "");
                    }
                    else if (t.IsArray)
                    {
                        f.SetValue(_target, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (_depth < 5)
                    {
                        object created = NewInstance(t);
                        FillFields(created, _scene, _depth + 1, _owner);
                        f.SetValue(_target, created);
                    }
                }
                else if (_scene != null && _depth < 5 && !t.IsValueType && !t.IsArray && !(value is IList) && t.IsSerializable)
                {
                    FillFields(value, _scene, _depth + 1, _owner);
                }
            }
        }

        private static Object SceneValue(Type _t, string _fieldName, List<Component> _scene, Component _owner)
        {
            if (typeof(Component).IsAssignableFrom(_t) && _t.Assembly != s_standInAssembly)
            {
                List<Component> found = _scene.Where(c => !c.m_destroyed && _t.IsInstanceOfType(c)).Take(2).ToList();
                return found.Count == 1 ? found[0] : null;
            }
            if (_t == typeof(GameObject) || typeof(Component).IsAssignableFrom(_t))
            {
                Type ct = _t == typeof(Component) || _t == typeof(Behaviour) ? typeof(Transform) : _t;
                if (ct.IsAbstract)
                {
                    return null;
                }
                bool rect = ct == typeof(RectTransform) || _owner.transform is RectTransform || (ct.Namespace ?? "").StartsWith("UnityEngine.UI") || (ct.Namespace ?? "") == "TMPro";
                GameObject child = new GameObject(_fieldName, rect);
                child.transform.SetParent(_owner.transform, false);
                if (_t == typeof(GameObject))
                {
                    return child;
                }
                return typeof(Transform).IsAssignableFrom(ct) ? child.transform : child.AddComponent(ct);
            }
            // A text asset is a data file: a scene leaves one it has not been given unset.
            if (!_t.IsAbstract && _t.Assembly == s_standInAssembly && _t != typeof(TextAsset))
            {
                Object asset = (Object)Activator.CreateInstance(_t, true);
                asset.name = _fieldName;
                return asset;
            }
            return null;
        }

        private static void ActivateDeferred()
        {
            List<Component> list = s_deferred.ToList();
            s_deferred.Clear();
            foreach (Component c in list)
            {
                if (!c.m_destroyed && c.m_gameObject.activeInHierarchy)
                {
                    Activate(c);
                }
            }
        }

        internal static AsyncOperation RequestLoad(string _scene)
        {
            s_pendingScene = _scene;
            s_pendingOp = new AsyncOperation();
            return s_pendingOp;
        }

        // Opens a scene at once: the scene's objects go, the builder makes the new ones, fields are filled, then Awake and OnEnable.
        public static void LoadSceneNow(string _scene)
        {
            AsyncOperation op = s_pendingOp;
            s_pendingScene = null;
            s_pendingOp = null;
            if (!s_builders.TryGetValue(_scene, out Action builder))
            {
                Debug.LogError("Scene '" + _scene + "' couldn't be loaded because it has not been added to the build settings");
                if (op != null)
                {
                    op.isDone = true;
                }
                return;
            }
            foreach (GameObject go in Roots().Where(g => g.m_scene != c_persistentScene).ToList())
            {
                DestroyGameObjectNow(go);
            }
            s_toDestroy.RemoveAll(o => !o);
            ActiveScene = _scene;
            Time.s_levelLoadTime = Time.time;
            int first = s_deferred.Count;
            s_deferring++;
            try
            {
                builder();
                List<Component> built = s_deferred.Skip(first).ToList();
                foreach (Component c in built.ToList())
                {
                    if (!c.m_destroyed && c.GetType().Assembly != s_standInAssembly)
                    {
                        FillFields(c, built, 0);
                    }
                }
            }
            finally
            {
                s_deferring--;
            }
            if (s_deferring == 0)
            {
                ActivateDeferred();
            }
            if (op != null)
            {
                op.isDone = true;
            }
        }

        // ---------- frames ----------

        internal static void StartCoroutine(Coroutine _c)
        {
            _c.m_lastFrame = Time.frameCount;
            if (_c.Step())
            {
                s_coroutines.Add(_c);
            }
        }

        private static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components)
                    {
                        if (c is MonoBehaviour mb && mb.enabled && mb.m_awoken && !mb.m_destroyed)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        private static void Phase(string _name)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.m_started && mb.isActiveAndEnabled && Has(mb, _name) && !Doomed(mb))
                {
                    Call(mb, _name);
                }
            }
        }

        // Unity calls no more of a behaviour's messages once it or its object was destroyed this frame.
        private static bool Doomed(MonoBehaviour _mb)
        {
            for (Transform t = _mb.transform; s_toDestroy.Count > 0 && t; t = t.parent)
            {
                if (s_toDestroy.Contains(_mb) || s_toDestroy.Contains(t.gameObject))
                {
                    return true;
                }
            }
            return false;
        }

        private static void RunCoroutines(bool _endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || !c.m_owner || !c.m_owner.gameObject.activeInHierarchy)
                {
                    c.m_done = true;
                    s_coroutines.Remove(c);
                    c.m_owner?.m_coroutines.Remove(c);
                    continue;
                }
                if ((!_endOfFrame && c.m_lastFrame == Time.frameCount) || !c.Ready(_endOfFrame))
                {
                    continue;
                }
                c.m_lastFrame = Time.frameCount;
                if (!c.Step())
                {
                    s_coroutines.Remove(c);
                    c.m_owner.m_coroutines.Remove(c);
                }
            }
        }

        public static void Step()
        {
            if (s_pendingScene != null)
            {
                LoadSceneNow(s_pendingScene);
            }
            Time.Advance();
            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.m_started && mb.isActiveAndEnabled && !Doomed(mb))
                {
                    mb.m_started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here; Unity runs it as many times, zero
            // included, as fixed time steps fit into the frame.
            Phase("FixedUpdate");
            Physics.StepTriggers();
            Phase("Update");
            FrameUpdate?.Invoke();
            RunCoroutines(false);
            Phase("LateUpdate");
            // OnGUI runs once per frame here; Unity calls it once per GUI event, so several times
            // a frame.
            Phase("OnGUI");
            RunCoroutines(true);
            foreach (Object o in s_toDestroy.ToArray())
            {
                Destroy(o, true);
            }
            s_toDestroy.Clear();
            foreach (KeyValuePair<Object, float> d in s_delayedDestroy.ToArray())
            {
                if (Time.time >= d.Value)
                {
                    s_delayedDestroy.Remove(d);
                    Destroy(d.Key, true);
                }
            }
            HostInput.EndFrame();
        }

        public static void Run(int _frames)
        {
            for (int i = 0; i < _frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void RunSeconds(float _seconds) { Run(Mathf.CeilToInt(_seconds / Time.c_frameStep)); }

        // Ends every object and pending work (a fresh start, for tests and the host).
        public static void Reset()
        {
            foreach (GameObject go in Roots().ToList())
            {
                DestroyGameObjectNow(go);
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_toDestroy.Clear();
            s_delayedDestroy.Clear();
            s_deferred.Clear();
            s_deferring = 0;
            s_pendingScene = null;
            s_pendingOp = null;
            ActiveScene = "";
            QuitRequested = false;
            LookedAt = null;
            Errors.Clear();
            HostInput.Clear();
        }
    }
}
