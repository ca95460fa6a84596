// Stand-in for Rewired's InputMapper: listens for the next key pressed and assigns it to an action in a map.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace Rewired
{
    public class ElementAssignmentConflictInfo
    {
        public InputAction action { get; internal set; }
        public ActionElementMap elementMap { get; internal set; }
    }

    public class InputMapper
    {
        private static readonly string[] s_keyNames = Enum.GetNames(typeof(KeyCode));

        private Context m_context;
        private float m_elapsed;
        private int m_startFrame;
        private bool m_awaitingResponse;

        public Options options { get; } = new Options();

        public event Action<ConflictFoundEventData> ConflictFoundEvent;
        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<StoppedEventData> StoppedEvent;

        public enum ConflictResponse { Cancel, Replace }

        public class Context
        {
            public int actionId { get; set; }
            public ControllerMap controllerMap { get; set; }
            public AxisRange actionRange { get; set; }
            public ActionElementMap actionElementMapToReplace { get; set; }
        }

        public class Options
        {
            public float timeout { get; set; } = 5f;
            /// <summary>
            /// Neither mouse flag is read in this stub, since it polls keys only; in Rewired they
            /// make the mapper ignore movement on that mouse axis.
            /// </summary>
            public bool ignoreMouseXAxis { get; set; }
            public bool ignoreMouseYAxis { get; set; }
        }

        public class ConflictFoundEventData
        {
            public IList<ElementAssignmentConflictInfo> conflicts { get; internal set; }
            public Action<ConflictResponse> responseCallback { get; internal set; }
        }

        public class InputMappedEventData
        {
            public ActionElementMap actionElementMap { get; internal set; }
        }

        public class StoppedEventData { }

        // Listening starts on the next frame, so the press that started it is not taken.
        public bool Start(Context _context)
        {
            if (_context == null || _context.controllerMap == null)
            {
                return false;
            }
            Engine.FrameUpdate -= Poll;
            Engine.FrameUpdate += Poll;
            m_context = _context;
            m_elapsed = 0f;
            m_startFrame = Time.frameCount;
            m_awaitingResponse = false;
            return true;
        }

        /// <summary>
        /// This stub only listens for keyboard keys, while Rewired's InputMapper can also map mouse
        /// and joystick elements.
        /// </summary>
        private void Poll()
        {
            if (m_awaitingResponse || Time.frameCount == m_startFrame)
            {
                return;
            }
            m_elapsed += Time.unscaledDeltaTime;
            string key = Array.Find(s_keyNames, n => n != "None" && HostInput.IsDown("key:" + n));
            if (key == null)
            {
                if (m_elapsed >= options.timeout)
                {
                    Stop();
                }
                return;
            }
            ControllerMap map = m_context.controllerMap;
            List<ActionElementMap> used = map.m_elements.FindAll(e => e.elementIdentifierName == key && e != m_context.actionElementMapToReplace);
            if (used.Count == 0)
            {
                Assign(key);
                return;
            }
            m_awaitingResponse = true;
            List<ElementAssignmentConflictInfo> conflicts = used.ConvertAll(e => new ElementAssignmentConflictInfo { action = ReInput.mapping.Find(e.actionId), elementMap = e });
            ConflictFoundEvent?.Invoke(new ConflictFoundEventData
            {
                conflicts = conflicts,
                responseCallback = response =>
                {
                    if (response == ConflictResponse.Replace)
                    {
                        map.m_elements.RemoveAll(used.Contains);
                        Assign(key);
                    }
                    else
                    {
                        Stop();
                    }
                }
            });
        }

        // A key given to an axis's negative range contributes negatively; any other range, positively.
        private void Assign(string _key)
        {
            Engine.FrameUpdate -= Poll;
            ActionElementMap element = m_context.actionElementMapToReplace;
            Pole pole = m_context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            if (element == null || !m_context.controllerMap.m_elements.Contains(element))
            {
                element = m_context.controllerMap.Add(m_context.actionId, ControllerElementType.Button, 0, _key, pole);
            }
            element.elementType = ControllerElementType.Button;
            element.elementIdentifierName = _key;
            element.axisContribution = pole;
            InputMappedEvent?.Invoke(new InputMappedEventData { actionElementMap = element });
        }

        public void Stop()
        {
            Engine.FrameUpdate -= Poll;
            StoppedEvent?.Invoke(new StoppedEventData());
        }
    }
}
