// What a scene file would hold, made in code: objects, widgets, prefabs and data files for the scene builders.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class SceneKit
    {
        public static GameObject Obj(string _name, Transform _parent = null, bool _active = true)
        {
            GameObject go = new GameObject(_name);
            go.transform.SetParent(_parent, false);
            go.SetActive(_active);
            return go;
        }

        public static GameObject Ui(string _name, Transform _parent, bool _active = true)
        {
            GameObject go = new GameObject(_name, typeof(RectTransform));
            go.transform.SetParent(_parent, false);
            go.SetActive(_active);
            return go;
        }

        public static T Ui<T>(string _name, Transform _parent, bool _active = true) where T : Component
        {
            return Ui(_name, _parent, _active).AddComponent<T>();
        }

        // A canvas that takes pointer events, with the scene's event system.
        public static Transform Canvas(string _name)
        {
            GameObject canvas = Ui(_name, null);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            if (EventSystem.current == null)
            {
                Obj("EventSystem").AddComponent<EventSystem>();
            }
            return canvas.transform;
        }

        // A button named after what it does, as the scene's button event would call it.
        public static Button Button(string _name, Transform _parent, UnityAction _onClick = null)
        {
            Button button = Ui<Button>(_name, _parent);
            if (_onClick != null)
            {
                button.onClick.AddListener(_onClick);
            }
            return button;
        }

        public static Text Label(string _name, Transform _parent, string _text = "")
        {
            Text text = Ui<Text>(_name, _parent);
            text.text = _text;
            return text;
        }

        // Templates for Instantiate live under an inactive holder, as prefab assets stay out of the scene.
        public static Transform Prefabs(Transform _scene)
        {
            return Obj("Prefabs", _scene, false).transform;
        }

        public static void Set(object _target, string _field, object _value)
        {
            for (Type t = _target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(_field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(_target, _value);
                    return;
                }
            }
            throw new ArgumentException(_target.GetType().Name + " has no field " + _field);
        }

        // A data file the game ships, as the TextAsset a scene would reference.
        public static TextAsset Data(string _file)
        {
            return new TextAsset(File.ReadAllText(Path.Combine("Data", _file))) { name = Path.GetFileNameWithoutExtension(_file) };
        }
    }
}
