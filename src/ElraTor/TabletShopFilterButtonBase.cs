/*
 * Base for shop filter buttons that behave like radio buttons within a
 * TabletShopFilterButtonGroup. A click highlights this button after every sibling is cleared, then
 * runs the subclass's OnFilter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    [RequireComponent(typeof(Button))]
    public abstract class TabletShopFilterButtonBase : MonoBehaviour
    {
        [SerializeField] private Button m_button;
        [SerializeField] private TabletShopFilterButtonGroup m_owner;
        [SerializeField] private GameObject m_highlight;
        [SerializeField] private bool m_disableHighlighting = false;
        [SerializeField] private Text m_text;
        [SerializeField] private Color m_activeButtonTextColor = Color.white;
        private Color m_originalTextColor;

        protected virtual void OnValidate()
        {
            if (!m_button)
            {
                m_button = GetComponent<Button>();
            }

            if (!m_owner)
            {
                m_owner = GetComponentInParent<TabletShopFilterButtonGroup>(); // find the parent
            }
        }

        protected virtual void Awake()
        {
            // The text colour set in the inspector is captured here so RemoveHighlight can restore
            // it.
            m_originalTextColor = m_text.color;

            if (!m_owner)
            {
                Debug.LogErrorFormat("Mothership: owner reference not set up");
            }

            m_highlight.SetActive(false);
        }

        protected virtual void Start()
        {
            if (m_button)
            {
                // Highlight is added before OnFilter, so on each click the visual state changes
                // first.
                m_button.onClick.AddListener(Highlight);
                m_button.onClick.AddListener(OnFilter);
            }
        }

        public abstract void OnFilter();

        public virtual void Highlight()
        {
            // Making the active button non-interactable stops it being clicked again. The group
            // clears all highlights, including this one, before this button re-applies its own.
            m_button.interactable = false;

            if (m_owner)
            {
                m_owner.RemoveHighlights();
            }

            // With highlighting disabled the highlight object stays hidden, but the text colour
            // (forced fully opaque) and the interactable state still change.
            m_highlight.SetActive(!m_disableHighlighting);
            m_text.color = new Color(m_activeButtonTextColor.r, m_activeButtonTextColor.g, m_activeButtonTextColor.b, 1.0f);
        }


        public virtual void RemoveHighlight()
        {
            m_button.interactable = true;
            m_highlight.SetActive(false);
            m_text.color = m_originalTextColor;
        }
    }
}
