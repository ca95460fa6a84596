// Stand-in for Rewired's Player, controllers and maps: actions read from the host's input by name and by mapped key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityStandIn;

namespace Rewired
{
    public class Controller { }
    public class Keyboard : Controller { }

    public class Mouse : Controller
    {
        // The button went down this frame: as the host's "mouse:N", or as a game action bound to it pressed by name.
        public bool GetButtonDown(int _button)
        {
            Player player = ReInput.players.GetPlayer(0);
            return HostInput.IsDown("mouse:" + _button) || player.controllers.maps.m_maps.Where(m => m.m_controller == this)
                .SelectMany(m => m.m_elements).Any(e => e.elementType == ControllerElementType.Button && e.elementIndex == _button
                && HostInput.IsDown(ReInput.mapping.Find(e.actionId)?.name ?? ""));
        }
    }

    public class Joystick : Controller { }

    public class ActionElementMap
    {
        private static int s_nextId = 1;

        public int id { get; } = s_nextId++;
        public int actionId { get; internal set; }
        public ControllerElementType elementType { get; internal set; }
        public Pole axisContribution { get; internal set; }
        public ControllerMap controllerMap { get; internal set; }
        public string elementIdentifierName { get; internal set; }
        public int elementIndex { get; internal set; }

        // The host input name this element reads: "key:<KeyCode>" or "mouse:<button>".
        internal string HostName { get { return controllerMap is MouseMap ? "mouse:" + elementIndex : "key:" + elementIdentifierName; } }
    }

    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class ControllerMap
    {
        internal Controller m_controller;
        internal int m_categoryId;
        internal readonly List<ActionElementMap> m_elements = new List<ActionElementMap>();

        public int categoryId { get { return m_categoryId; } }

        // The map as XML, which AddMapFromXml reads back.
        public string ToXmlString()
        {
            return new XElement("ControllerMap", new XElement("categoryId", m_categoryId), m_elements.Select(e => new XElement("ActionElementMap",
                new XElement("actionId", e.actionId), new XElement("elementType", e.elementType), new XElement("elementIndex", e.elementIndex),
                new XElement("elementIdentifierName", e.elementIdentifierName), new XElement("axisContribution", e.axisContribution)))).ToString();
        }

        public IEnumerable<ActionElementMap> ElementMapsWithAction(int _actionId) { return m_elements.FindAll(e => e.actionId == _actionId); }
        public ActionElementMap GetElementMap(int _id) { return m_elements.Find(e => e.id == _id); }

        internal ActionElementMap Add(int _actionId, ControllerElementType _type, int _index, string _name, Pole _pole)
        {
            ActionElementMap map = new ActionElementMap { actionId = _actionId, elementType = _type, elementIndex = _index, elementIdentifierName = _name, axisContribution = _pole, controllerMap = this };
            m_elements.Add(map);
            return map;
        }
    }

    public class MouseMap : ControllerMap { }
    public class JoystickMap : ControllerMap { }

    public class Player
    {
        public ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>
        /// This stub also treats the action's own name as a host input, while Rewired reads actions
        /// only through the player's controller maps.
        /// </summary>
        public bool GetButton(string _action) { return Read(_action, HostInput.IsHeld); }
        public bool GetButtonDown(string _action) { return Read(_action, HostInput.IsDown); }
        public bool GetButtonUp(string _action) { return Read(_action, HostInput.IsUp); }
        public bool GetButton(int _actionId) { return GetButton(NameOf(_actionId)); }
        public bool GetButtonDown(int _actionId) { return GetButtonDown(NameOf(_actionId)); }
        public bool GetButtonUp(int _actionId) { return GetButtonUp(NameOf(_actionId)); }
        public float GetAxis(int _actionId) { return GetAxis(NameOf(_actionId)); }

        // The action's own host name (+1, or -1 for "-name"), plus each mapped button held on its pole.
        public float GetAxis(string _action)
        {
            float value = HostInput.Axis(_action);
            foreach (ActionElementMap e in Elements(_action))
            {
                if (e.elementType == ControllerElementType.Button && HostInput.IsHeld(e.HostName))
                {
                    value += e.axisContribution == Pole.Positive ? 1f : -1f;
                }
            }
            return Mathf.Clamp(value, -1f, 1f);
        }

        private bool Read(string _action, Func<string, bool> _test)
        {
            if (_test(_action))
            {
                return true;
            }
            foreach (ActionElementMap e in Elements(_action))
            {
                if (e.elementType == ControllerElementType.Button && _test(e.HostName))
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<ActionElementMap> Elements(string _action)
        {
            InputAction action = ReInput.mapping.m_actions.Find(a => a.name == _action);
            if (action == null)
            {
                yield break;
            }
            foreach (ControllerMap map in controllers.maps.m_maps)
            {
                foreach (ActionElementMap e in map.ElementMapsWithAction(action.id))
                {
                    yield return e;
                }
            }
        }

        private static string NameOf(int _actionId) { return ReInput.mapping.Find(_actionId)?.name; }

        public class ControllerHelper
        {
            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            /// <summary>
            /// No joystick is ever added in this stub, so the list stays empty; Rewired fills it
            /// with the joysticks assigned to the player.
            /// </summary>
            public IList<Joystick> Joysticks { get; } = new List<Joystick>();
            public MapHelper maps { get; } = new MapHelper();

            public class MapHelper
            {
                internal readonly List<ControllerMap> m_maps = new List<ControllerMap>();

                /// <summary>
                /// The skip flag is ignored because this stub has no disabled maps; Rewired leaves
                /// disabled maps out when the flag is true.
                /// </summary>
                public int GetElementMapsWithAction(Controller _controller, int _actionId, bool _skipDisabledMaps, List<ActionElementMap> _results)
                {
                    _results.Clear();
                    foreach (ControllerMap map in m_maps.FindAll(m => m.m_controller == _controller))
                    {
                        _results.AddRange(map.ElementMapsWithAction(_actionId));
                    }
                    return _results.Count;
                }

                public ControllerMap GetFirstMapInCategory(Controller _controller, int _categoryId)
                {
                    return m_maps.Find(m => m.m_controller == _controller && m.m_categoryId == _categoryId);
                }

                public IEnumerable<ControllerMap> GetAllMaps(ControllerType _type)
                {
                    return m_maps.FindAll(m => TypeOf(m.m_controller) == _type);
                }

                // The map replaces the controller's map of the same category.
                public bool AddMapFromXml(ControllerType _type, int _controllerId, string _xml)
                {
                    Controller controller = ControllerOf(_type, _controllerId);
                    XElement root = controller == null ? null : XElement.Parse(_xml);
                    if (root == null || root.Name != "ControllerMap")
                    {
                        return false;
                    }
                    int category = (int)root.Element("categoryId");
                    m_maps.RemoveAll(m => m.m_controller == controller && m.m_categoryId == category);
                    ControllerMap map = GetOrAddMap(controller, category);
                    foreach (XElement e in root.Elements("ActionElementMap"))
                    {
                        map.Add((int)e.Element("actionId"), Enum.Parse<ControllerElementType>((string)e.Element("elementType")), (int)e.Element("elementIndex"),
                            (string)e.Element("elementIdentifierName"), Enum.Parse<Pole>((string)e.Element("axisContribution")));
                    }
                    return true;
                }

                public void LoadDefaultMaps(ControllerType _type)
                {
                    m_maps.RemoveAll(m => TypeOf(m.m_controller) == _type);
                    ReInput.AddDefaultMaps(this, _type);
                }

                internal Controller ControllerOf(ControllerType _type, int _id)
                {
                    ControllerHelper helper = ReInput.players.GetPlayer(0).controllers;
                    return _type == ControllerType.Keyboard ? helper.Keyboard : _type == ControllerType.Mouse ? helper.Mouse : _id < helper.Joysticks.Count ? helper.Joysticks[_id] : null;
                }

                private static ControllerType TypeOf(Controller _controller)
                {
                    return _controller is Keyboard ? ControllerType.Keyboard : _controller is Mouse ? ControllerType.Mouse : ControllerType.Joystick;
                }

                internal ControllerMap GetOrAddMap(Controller _controller, int _categoryId)
                {
                    ControllerMap map = GetFirstMapInCategory(_controller, _categoryId);
                    if (map == null)
                    {
                        map = _controller is Mouse ? new MouseMap() : new ControllerMap();
                        map.m_controller = _controller;
                        map.m_categoryId = _categoryId;
                        m_maps.Add(map);
                    }
                    return map;
                }
            }
        }
    }
}
