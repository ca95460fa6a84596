// Stand-in for Unity's Selectable, Button, Toggle and ToggleGroup: interactable state, clicks, and on/off groups firing their events.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public struct Navigation
    {
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private Graphic m_targetGraphic;

        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
        public Navigation navigation { get; set; }

        // Unset, it is the object's own graphic, as Unity's editor assigns it (a scene's widget always has one).
        public Graphic targetGraphic
        {
            get
            {
                if (m_targetGraphic == null)
                {
                    m_targetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
                }
                return m_targetGraphic;
            }
            set { m_targetGraphic = value; }
        }

        public bool IsInteractable() { return interactable && CanvasGroup.Allows(transform, true); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// The event's button is ignored in this stub; Unity's Button responds to the left mouse
        /// button only.
        /// </summary>
        public void OnPointerClick(PointerEventData _eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool m_isOn;
        private ToggleGroup m_group;
        private Graphic m_graphic;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn { get { return m_isOn; } set { Set(value); } }

        public ToggleGroup group
        {
            get { return m_group; }
            set
            {
                m_group = value;
                if (m_group != null && m_isOn && IsActive())
                {
                    m_group.NotifyToggleOn(this);
                }
            }
        }

        // The checkmark, shown (canvas renderer alpha 1) while on; unset, a "Checkmark" child as in Unity's default toggle.
        public Graphic graphic
        {
            get
            {
                if (m_graphic == null)
                {
                    m_graphic = NewChild(transform, "Checkmark").AddComponent<Image>();
                    PlayEffect();
                }
                return m_graphic;
            }
            set
            {
                m_graphic = value;
                PlayEffect();
            }
        }

        /// <summary>
        /// Any button toggles here; Unity's Toggle, like its Button, reacts only to a left click.
        /// </summary>
        public void OnPointerClick(PointerEventData _eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        // As Unity: in a group that cannot be all off, the last toggle on stays on.
        private void Set(bool _value)
        {
            if (_value == m_isOn)
            {
                return;
            }
            m_isOn = _value;
            if (m_group != null && m_group.isActiveAndEnabled && IsActive() && (m_isOn || (!m_group.AnyTogglesOn() && !m_group.allowSwitchOff)))
            {
                m_isOn = true;
                m_group.NotifyToggleOn(this);
            }
            PlayEffect();
            onValueChanged.Invoke(m_isOn);
        }

        /// <summary>
        /// The alpha is set at once; Unity's Toggle cross-fades the checkmark over a short time
        /// unless its transition is None.
        /// </summary>
        private void PlayEffect()
        {
            if (m_graphic != null)
            {
                Color c = m_graphic.canvasRenderer.GetColor();
                c.a = m_isOn ? 1f : 0f;
                m_graphic.canvasRenderer.SetColor(c);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        // The active toggles that name this group (Unity's register themselves in OnEnable).
        private Toggle[] Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()).ToArray(); }

        internal bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

        /// <summary>
        /// No membership check here; Unity's ToggleGroup throws when the toggle is not registered
        /// with it.
        /// </summary>
        internal void NotifyToggleOn(Toggle _toggle)
        {
            foreach (Toggle t in Toggles())
            {
                if (t != _toggle)
                {
                    t.isOn = false;
                }
            }
        }

        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Toggles())
            {
                t.isOn = false;
            }
            allowSwitchOff = old;
        }
    }
}
