// Stand-in for Unity's Animator: keeps its parameters and the state it was sent to; every clip lasts 1 s at speed 1.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_hash;

        internal AnimatorStateInfo(string _state, float _normalizedTime)
        {
            m_hash = Animator.StringToHash(_state ?? "");
            normalizedTime = _normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string _name) { return Animator.StringToHash(_name) == m_hash; }
    }

    public class Animator : Behaviour
    {
        // What the controller asset would hold, given by the host and shared by clones: parameter value -> state, state -> state at its clip's end.
        private sealed class Controller
        {
            internal readonly Dictionary<(int, float), string> m_onParameter = new Dictionary<(int, float), string>();
            internal readonly Dictionary<int, string> m_onEnd = new Dictionary<int, string>();
        }

        private Controller m_controller = new Controller();
        private Dictionary<int, float> m_parameters = new Dictionary<int, float>();
        private string m_state = "";
        private float m_stateStart;

        public float speed { get; set; } = 1f;

        public static int StringToHash(string _name)
        {
            uint h = 2166136261;
            foreach (char c in _name)
            {
                h = (h ^ c) * 16777619;
            }
            return (int)h;
        }

        public void AddTransition(string _parameter, float _value, string _state) { m_controller.m_onParameter[(StringToHash(_parameter), _value)] = _state; }

        public void AddExitTransition(string _from, string _to) { m_controller.m_onEnd[StringToHash(_from)] = _to; }

        public void Play(string _stateName)
        {
            m_state = _stateName;
            m_stateStart = Time.time;
        }

        private void Set(int _id, float _value)
        {
            m_parameters[_id] = _value;
            if (m_controller.m_onParameter.TryGetValue((_id, _value), out string state))
            {
                Play(state);
            }
        }

        // A trigger fires at once: it sends the animator to the state the host mapped it to, or to the state of the same name.
        public void SetTrigger(string _name)
        {
            Play(m_controller.m_onParameter.TryGetValue((StringToHash(_name), 1f), out string state) ? state : _name);
        }

        // Triggers are used up as soon as they are set, so there is none left to clear.
        public void ResetTrigger(string _name) { }

        public void SetBool(string _name, bool _value) { Set(StringToHash(_name), _value ? 1f : 0f); }
        public bool GetBool(string _name) { return m_parameters.TryGetValue(StringToHash(_name), out float v) && v != 0f; }
        public void SetInteger(string _name, int _value) { Set(StringToHash(_name), _value); }
        public void SetInteger(int _id, int _value) { Set(_id, _value); }
        public void SetFloat(int _id, float _value) { Set(_id, _value); }

        // Changes of state are instant.
        public bool IsInTransition(int _layer) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layer)
        {
            while (speed > 0f && (Time.time - m_stateStart) * speed >= 1f && m_controller.m_onEnd.TryGetValue(StringToHash(m_state), out string next))
            {
                m_stateStart += 1f / speed;
                m_state = next;
            }
            return new AnimatorStateInfo(m_state, (Time.time - m_stateStart) * speed);
        }
    }
}
