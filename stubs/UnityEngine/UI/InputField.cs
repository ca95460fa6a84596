// Stand-in for Unity's InputField: its text, the change and end-edit events, and focus as the EventSystem's selected object.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_text = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (value != m_text)
                {
                    m_text = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public bool isFocused
        {
            get
            {
                EventSystem es = EventSystem.current;
                return es != null && es.currentSelectedGameObject == gameObject;
            }
        }

        public void ActivateInputField()
        {
            EventSystem es = EventSystem.current;
            if (es != null && IsActive() && IsInteractable())
            {
                // This stub selects the field at once; Unity's InputField defers activation to its
                // next update.
                es.SetSelectedGameObject(gameObject);
            }
        }
    }
}
