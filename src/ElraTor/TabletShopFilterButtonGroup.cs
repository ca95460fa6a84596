using UnityEngine;

namespace ElraTor
{
    /// <summary>
    /// Collects its child filter buttons at edit time and clears all their highlights whenever one
    /// of them is selected.
    /// </summary>
    public class TabletShopFilterButtonGroup : MonoBehaviour
    {
        [SerializeField] private TabletShopFilterButtonBase[] m_buttons;

        private void OnValidate()
        {
            m_buttons = GetComponentsInChildren<TabletShopFilterButtonBase>();
        }

        public void RemoveHighlights()
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].RemoveHighlight();
            }
        }
    }
}
