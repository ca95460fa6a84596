// Stand-in for Unity's Slider and Scrollbar: values kept in their range, the slider firing onValueChanged when its value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_minValue;
        private float m_maxValue = 1f;
        private float m_value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        public bool wholeNumbers { get; set; }
        public float minValue { get { return m_minValue; } set { m_minValue = value; Set(m_value); } }
        public float maxValue { get { return m_maxValue; } set { m_maxValue = value; Set(m_value); } }
        public float value { get { return m_value; } set { Set(value); } }

        private void Set(float _value)
        {
            float v = Mathf.Clamp(_value, m_minValue, m_maxValue);
            if (wholeNumbers)
            {
                v = MathF.Round(v);
            }
            if (v != m_value)
            {
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float m_value;

        /// <summary>
        /// The value is clamped with no event; Unity's Scrollbar also fires its onValueChanged when
        /// the value changes.
        /// </summary>
        public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
    }
}
