// Reads the player's commands (DESIGN.md): they stand in for the player's hands and eyes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;

namespace Player
{
    public class CommandRunner
    {
        /// <summary>
        /// Receives every line of output (listings, messages for names that match nothing, unknown
        /// verbs), so callers decide where the text goes.
        /// </summary>
        private readonly Action<string> m_output;

        /// <summary>
        /// Set by "quit", or after any command once Engine.QuitRequested is true; no command clears
        /// it again.
        /// </summary>
        public bool Finished { get; private set; }

        public CommandRunner(Action<string> _output)
        {
            m_output = _output;
        }

        // Loads the main menu when its builder exists, as the game's first scene.
        public void Boot()
        {
            // A script can still run without a main menu builder; it then begins with an explicit
            // "load".
            if (Engine.HasScene(SceneBuilders.MainMenu))
            {
                // Unity completes LoadScene only on the next frame, which is why a step follows
                // before the next command looks at the scene.
                SceneManager.LoadScene(SceneBuilders.MainMenu);
                Engine.Step();
            }
        }

        public void Execute(string _line)
        {
            // Blank lines and lines starting with "#" are skipped, so scripts can hold comments.
            string line = _line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            // The verb is everything before the first space and rest is the trimmed remainder;
            // "click Panel/Ok" gives verb "click" and rest "Panel/Ok".
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "wait":
                    // "wait 2.5s" runs 2.5 seconds, "wait 10" runs 10 steps and a bare "wait" runs
                    // one; a malformed number throws out of Execute.
                    if (rest.EndsWith("s"))
                    {
                        // The invariant culture makes "2.5" parse the same whatever the host's
                        // locale.
                        Engine.RunSeconds(float.Parse(rest.TrimEnd('s'), CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        Engine.Run(rest.Length == 0 ? 1 : int.Parse(rest));
                    }
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    TypeText(rest);
                    break;
                case "toggle":
                    // Setting isOn on a Unity Toggle fires its onValueChanged, so listeners such
                    // as the phone's mute handler run as they would for a real click.
                    WithWidget<Toggle>(rest, t => t.isOn = !t.isOn);
                    break;
                case "select":
                    // The widget name is everything before the last space and the value is after
                    // it, so "select Quality Menu 2" targets "Quality Menu" with index 2.
                    WithWidget<Dropdown>(First(rest), d => d.value = int.Parse(Last(rest)));
                    break;
                case "slide":
                    WithWidget<Slider>(First(rest), s => s.value = float.Parse(Last(rest), CultureInfo.InvariantCulture));
                    break;
                case "press":
                    HostInput.Press(rest);
                    Engine.Step();
                    break;
                case "hold":
                    HostInput.Hold(rest);
                    break;
                case "release":
                    HostInput.Release(rest);
                    break;
                case "key":
                    HostInput.Press("key:" + rest);
                    Engine.Step();
                    break;
                case "look":
                    // A bare "look" clears what is looked at; an unknown name also leaves it null
                    // but reports the miss.
                    Engine.LookedAt = rest.Length == 0 ? null : Find(rest);
                    if (rest.Length > 0 && Engine.LookedAt == null)
                    {
                        m_output("nothing named " + rest);
                    }
                    else if (Engine.LookedAt != null)
                    {
                        // The mouse is moved only when something is actually looked at, so a
                        // cleared look keeps the last position.
                        HostInput.MousePosition = OffTheUI();
                    }
                    break;
                case "gui":
                    HostInput.GuiLabel = rest;
                    Engine.Step();
                    break;
                case "show":
                    Show(rest);
                    break;
                case "tree":
                    Tree(rest);
                    break;
                case "load":
                    SceneManager.LoadScene(rest);
                    Engine.Step();
                    break;
                case "quit":
                    Finished = true;
                    break;
                default:
                    m_output("unknown command: " + verb);
                    break;
            }
            // Checked after every verb, including unknown ones, so a quit requested by game code
            // ends the run at the command that caused it.
            if (Engine.QuitRequested)
            {
                Finished = true;
            }
        }

        // The mouse points at what the player looks at: in the 3D view, so at the first point, from the screen's
        // middle outward, that no widget of an active canvas covers.
        private static Vector3 OffTheUI()
        {
            Vector3 middle = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            // Only active, enabled raycasters count, so hidden canvases never block a point.
            GraphicRaycaster[] canvases = UnityEngine.Object.FindObjectsOfType<GraphicRaycaster>().Where(r => r.isActiveAndEnabled).ToArray();
            // The 81 points are the centres of a 9 by 9 grid; on a 1920 by 1080 screen, cell 40
            // sits at (960, 540), the middle itself, so that point is tried first.
            IEnumerable<Vector3> points = Enumerable.Range(0, 81).Select(i => new Vector3(Screen.width * (i % 9 + 0.5f) / 9f, Screen.height * (i / 9 + 0.5f) / 9f, 0f));
            foreach (Vector3 point in points.OrderBy(p => Vector3.Distance(p, middle)))
            {
                // Hits from all canvases collect in one list, so a point is rejected if any canvas
                // has a widget there.
                List<RaycastResult> hits = new List<RaycastResult>();
                foreach (GraphicRaycaster canvas in canvases)
                {
                    canvas.Raycast(new PointerEventData(EventSystem.current) { position = point }, hits);
                }
                if (hits.Count == 0)
                {
                    return point;
                }
            }
            // When every grid point is covered, the middle is used anyway.
            return middle;
        }

        private static string First(string _rest)
        {
            // Splitting on the last space lets widget names contain spaces while the final word is
            // the value.
            int i = _rest.LastIndexOf(' ');
            return i < 0 ? _rest : _rest.Substring(0, i);
        }

        private static string Last(string _rest)
        {
            // With no space, LastIndexOf gives -1 and the whole string is returned, so "select X"
            // reads X as both name and value.
            return _rest.Substring(_rest.LastIndexOf(' ') + 1);
        }

        // The active object with this name (or path), preferring one that holds a widget or handler.
        public static GameObject Find(string _name)
        {
            // Matches an exact name, or a path suffix such as "Teams/OnNextButtonPress" that picks
            // one of several objects with the same name; inactive objects are never found.
            List<GameObject> named = Engine.AllGameObjects().Where(g => g.activeInHierarchy && (g.name == _name || Path(g) .EndsWith("/" + _name))).ToList();
            // Among objects with the same name, one with an event handler or Selectable wins, so a
            // button beats a label of the same name.
            return named.FirstOrDefault(g => g.GetComponent<IEventSystemHandler>() != null || g.GetComponent<Selectable>() != null) ?? named.FirstOrDefault();
        }

        private static string Path(GameObject _go)
        {
            string path = _go.name;
            for (Transform t = _go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            // Gives "/Canvas/Phone/Home" for Home under Phone under Canvas; the leading slash lets
            // the suffix test in Find match whole names only.
            return "/" + path;
        }

        private void Click(string _name)
        {
            GameObject go = Find(_name);
            // An object without click handlers is treated like a missing one and gets the same
            // message.
            IPointerClickHandler[] handlers = go == null ? new IPointerClickHandler[0] : go.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0)
            {
                m_output("nothing to click named " + _name);
                return;
            }
            EventSystem.current?.OnPointerPressed(go);
            // One event data object is shared by every handler on the object.
            PointerEventData data = new PointerEventData(EventSystem.current);
            // As Unity's event system: a handler that throws is logged, and the others still run.
            foreach (IPointerClickHandler h in handlers)
            {
                try
                {
                    h.OnPointerClick(data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private void TypeText(string _rest)
        {
            int space = _rest.IndexOf(' ');
            string name = space < 0 ? _rest : _rest.Substring(0, space);
            // The name ends at the first space and the rest, spaces included, is the text; "type
            // Search two words" sets "two words", and a bare name sets an empty string.
            string text = space < 0 ? "" : _rest.Substring(space + 1);
            GameObject go = Find(name);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            TMP_InputField tmp = go == null ? null : go.GetComponent<TMP_InputField>();
            if (field != null)
            {
                field.text = text;
                // Calling onEndEdit by hand lets listeners that only react to finished editing see
                // the new text.
                field.onEndEdit.Invoke(text);
            }
            else if (tmp != null)
            {
                tmp.text = text;
                tmp.onEndEdit.Invoke(text);
            }
            else
            {
                m_output("no input field named " + name);
            }
        }

        private void WithWidget<T>(string _name, Action<T> _use) where T : Component
        {
            GameObject go = Find(_name);
            T widget = go == null ? null : go.GetComponent<T>();
            if (widget == null)
            {
                m_output("no " + typeof(T).Name + " named " + _name);
                return;
            }
            // The press goes to the event system before the value changes, as with a real pointer.
            EventSystem.current?.OnPointerPressed(go);
            _use(widget);
        }

        private IEnumerable<GameObject> Under(string _name)
        {
            if (_name.Length == 0)
            {
                // An empty name means every active root of the scene.
                return Engine.Roots().Where(g => g.activeSelf);
            }
            GameObject go = Find(_name);
            if (go == null)
            {
                m_output("nothing named " + _name);
            }
            // An unknown name is reported and yields nothing, so show and tree print no listing
            // for it.
            return go == null ? new GameObject[0] : new[] { go };
        }

        // Prints what the player sees: the texts and widgets of the active UI, and what IMGUI drew.
        private void Show(string _name)
        {
            foreach (GameObject root in Under(_name))
            {
                // GetComponentsInChildren skips inactive objects by default, so hidden UI is left
                // out.
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string line = Describe(t.gameObject);
                    if (line != null)
                    {
                        m_output(line);
                    }
                }
            }
            // IMGUI lines are printed after the object listing, even when a name narrowed that
            // listing.
            foreach (string line in HostScreen.GuiLines)
            {
                m_output(line);
            }
        }

        private static string Describe(GameObject _go)
        {
            string name = _go.name;
            Text text = _go.GetComponent<Text>();
            TMP_Text tmp = _go.GetComponent<TMP_Text>();
            // A Text component is preferred over TMP_Text; the label is printed only when none of
            // the widget checks below matched.
            string label = text != null ? text.text : tmp != null ? tmp.text : null;
            // Widgets are checked in this order, so an object holding both a Button and a Toggle
            // is printed as a button.
            if (_go.GetComponent<Button>() is Button b)
            {
                return "[" + name + "]" + (b.interactable ? "" : " (disabled)");
            }
            if (_go.GetComponent<Toggle>() is Toggle t)
            {
                return (t.isOn ? "[x] " : "[ ] ") + name;
            }
            if (_go.GetComponent<Dropdown>() is Dropdown d)
            {
                // An index beyond the option list prints an empty choice rather than throwing:
                // value 3 with 2 options gives "Name =  (2 options)".
                return name + " = " + (d.options.Count > d.value ? d.options[d.value].text : "") + " (" + d.options.Count + " options)";
            }
            if (_go.GetComponent<Slider>() is Slider s)
            {
                return name + " = " + s.value.ToString(CultureInfo.InvariantCulture);
            }
            if (_go.GetComponent<InputField>() is InputField f)
            {
                return name + ": \"" + f.text + "\"";
            }
            return string.IsNullOrEmpty(label) ? null : label;
        }

        // Prints the active object tree with each object's components.
        private void Tree(string _name)
        {
            foreach (GameObject root in Under(_name))
            {
                TreeLine(root.transform, 0);
            }
        }

        private void TreeLine(Transform _t, int _depth)
        {
            StringBuilder sb = new StringBuilder();
            // Two spaces per level of depth, so a grandchild of the root starts with four spaces.
            sb.Append(' ', _depth * 2).Append(_t.name);
            // Transform is left out since every object has one; an object with nothing else prints
            // just its name.
            string comps = string.Join(", ", _t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            if (comps.Length > 0)
            {
                sb.Append(" [").Append(comps).Append(']');
            }
            m_output(sb.ToString());
            for (int i = 0; i < _t.childCount; i++)
            {
                // Children inactive in themselves are skipped with their whole subtree.
                if (_t.GetChild(i).gameObject.activeSelf)
                {
                    TreeLine(_t.GetChild(i), _depth + 1);
                }
            }
        }
    }
}
