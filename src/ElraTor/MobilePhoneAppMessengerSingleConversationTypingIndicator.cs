/*
 * A typing indicator whose root starts hidden. Show and Hide act only when the state actually
 * changes, and in that case call UIHelper.UpdateLayout on the root.
 */
using UnityEngine;

namespace ElraTor
{
    public class MobilePhoneAppMessengerSingleConversationTypingIndicator : MonoBehaviour
    {
        [SerializeField] GameObject m_uiRoot;

        public void Awake()
        {
            Hide();
        }

        public void Show()
        {
            if (!m_uiRoot.activeSelf)
            {
                m_uiRoot.SetActive(true);
                UIHelper.UpdateLayout(m_uiRoot.transform);
            }
        }

        public void Hide()
        {
            if (m_uiRoot.activeSelf)
            {
                m_uiRoot.SetActive(false);
                UIHelper.UpdateLayout(m_uiRoot.transform);
            }
        }
    }
}
