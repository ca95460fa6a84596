// Stand-in for Unity's Dropdown: options, the chosen value and its event, the caption, and the item list built from the template on Show.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        protected internal class DropdownItem : MonoBehaviour
        {
            public Text text { get; set; }
            public Image image { get; set; }
            public Toggle toggle { get; set; }
            public RectTransform rectTransform { get { return transform as RectTransform; } }
        }

        [Serializable]
        public class OptionData
        {
            public OptionData(string _text) { text = _text; }

            public string text { get; set; }
        }

        private List<OptionData> m_options = new List<OptionData>();
        private int m_value;
        [NonSerialized] private GameObject m_list;
        [NonSerialized] private GameObject m_blocker;
        [NonSerialized] private readonly List<DropdownItem> m_items = new List<DropdownItem>();

        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public List<OptionData> options
        {
            get { return m_options; }
            set
            {
                m_options = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get { return m_value; }
            set
            {
                int v = m_options.Count == 0 ? m_value : Mathf.Clamp(value, 0, m_options.Count - 1);
                if (v != m_value)
                {
                    m_value = v;
                    RefreshShownValue();
                    onValueChanged.Invoke(v);
                }
            }
        }

        public void AddOptions(List<string> _options)
        {
            foreach (string s in _options)
            {
                m_options.Add(new OptionData(s));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_options.Clear();
            m_value = 0;
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = m_options.Count > 0 ? m_options[Mathf.Clamp(m_value, 0, m_options.Count - 1)].text : "";
            }
        }

        public void OnPointerClick(PointerEventData _eventData) { Show(); }

        // As Unity: the template is copied as "Dropdown List" beside it, one item per option, then the blocker behind it.
        public void Show()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            if (!IsActive() || !IsInteractable() || m_list != null || canvas == null || !SetupTemplate())
            {
                return;
            }
            template.gameObject.SetActive(true);
            m_list = CreateDropdownList(template.gameObject);
            m_list.name = "Dropdown List";
            m_list.SetActive(true);
            m_list.transform.SetParent(template.parent, false);
            DropdownItem itemTemplate = m_list.GetComponentInChildren<DropdownItem>();
            itemTemplate.gameObject.SetActive(true);
            m_items.Clear();
            for (int i = 0; i < m_options.Count; i++)
            {
                DropdownItem item = CreateItem(itemTemplate);
                // Items are only parented here; Unity also sizes each item and the content and
                // positions the list, which this stub leaves as copied.
                item.transform.SetParent(itemTemplate.transform.parent, false);
                item.gameObject.SetActive(true);
                item.name = "Item " + i + ": " + m_options[i].text;
                if (item.text != null)
                {
                    item.text.text = m_options[i].text;
                }
                m_items.Add(item);
                Toggle toggle = item.toggle;
                toggle.isOn = i == m_value;
                toggle.onValueChanged.AddListener(_on => OnSelectItem(toggle));
            }
            itemTemplate.gameObject.SetActive(false);
            template.gameObject.SetActive(false);
            m_blocker = CreateBlocker(canvas.rootCanvas);
        }

        public void Hide()
        {
            // Destroys the list and blocker at once; Unity fades the list out, destroys it after a
            // short delay and reselects the dropdown.
            if (m_list != null)
            {
                Destroy(m_list);
            }
            if (m_blocker != null)
            {
                Destroy(m_blocker);
            }
            m_list = null;
            m_blocker = null;
            m_items.Clear();
        }

        protected virtual GameObject CreateDropdownList(GameObject _template) { return Instantiate(_template); }

        protected virtual DropdownItem CreateItem(DropdownItem _itemTemplate) { return Instantiate(_itemTemplate); }

        // A clear button over the whole root canvas that hides the list when clicked.
        protected virtual GameObject CreateBlocker(Canvas _rootCanvas)
        {
            // Unity also gives its blocker a Canvas of its own, with sorting overridden to sit
            // just under the list, and a GraphicRaycaster; here it is a plain child of the root
            // canvas.
            GameObject blocker = NewChild(_rootCanvas.transform, "Blocker");
            RectTransform rect = (RectTransform)blocker.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            blocker.AddComponent<Image>().color = Color.clear;
            blocker.AddComponent<Button>().onClick.AddListener(Hide);
            return blocker;
        }

        private void OnSelectItem(Toggle _toggle)
        {
            if (!_toggle.isOn)
            {
                _toggle.isOn = true;
            }
            int index = m_items.FindIndex(i => i.toggle == _toggle);
            if (index >= 0)
            {
                value = index;
                Hide();
            }
        }

        // Unset, the template is Unity's default one: Template > Content > Item (Toggle) > Item Label (Text).
        private bool SetupTemplate()
        {
            // Unity's Dropdown builds no template: with none assigned it logs an error and Show
            // returns without opening.
            if (template == null)
            {
                template = (RectTransform)NewChild(transform, "Template").transform;
                GameObject itemObject = NewChild(NewChild(template, "Content").transform, "Item");
                itemObject.AddComponent<Toggle>();
                NewChild(itemObject.transform, "Item Label").AddComponent<Text>();
            }
            Toggle toggle = template.GetComponentInChildren<Toggle>(true);
            if (toggle == null)
            {
                Debug.LogError("The dropdown template is not valid. The template must have a child GameObject with a Toggle component serving as the item.", template);
                return false;
            }
            DropdownItem item = toggle.GetComponent<DropdownItem>() ?? toggle.gameObject.AddComponent<DropdownItem>();
            if (item.toggle == null)
            {
                item.toggle = toggle;
            }
            if (item.text == null)
            {
                item.text = toggle.GetComponentInChildren<Text>(true);
            }
            if (template.GetComponent<Canvas>() == null)
            {
                template.gameObject.AddComponent<GraphicRaycaster>();
            }
            template.gameObject.SetActive(false);
            return true;
        }
    }
}
