/*
 * Shows one conversation as a scrolling list of rows and keeps it in step with the manager's
 * message list. Open clears any thread shown before, marks the new one as viewed and builds its
 * rows through Tick. While the view is open, Tick must be called again to add rows for new
 * messages and to update the typing bubble and reply bar. Close destroys the rows and drops the
 * viewing mark.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    // One open thread: a row per message, the typing bubble while the sender writes, and the emoji reply bar
    // when the last row is a message from the other side.
    public class MobilePhoneAppMessengerSingleConversation : MonoBehaviour
    {
        [SerializeField] GameObject m_uiRoot;
        [SerializeField] RectTransform m_itemsRoot;
        [SerializeField] MobilePhoneAppMessengerSingleConversationItem m_itemPrefab;
        [SerializeField] MobilePhoneAppMessengerSingleConversationTypingIndicator m_typingIndicator;
        [SerializeField] GameObject m_repliesRoot;
        [SerializeField] ScrollRect m_scrollRect;

        MobilePhoneAppMessenger m_messenger;
        /// <summary>
        /// Null while closed; IsOpen tests it, and Tick needs it set.
        /// </summary>
        MobilePhoneConversationManager.Conversation m_conversation;
        /// <summary>
        /// Row i shows message i; rows are only appended, so the number of rows tells how many
        /// messages are already shown.
        /// </summary>
        readonly List<MobilePhoneAppMessengerSingleConversationItem> m_items = new List<MobilePhoneAppMessengerSingleConversationItem>();

        static MobilePhoneConversationManager Manager
        {
            get { return SceneOnlySingleton<EsportsStoryDLC>.Instance.Conversations; }
        }

        public bool IsOpen()
        {
            return m_conversation != null;
        }

        public void Open(MobilePhoneAppMessenger _messenger, MobilePhoneConversationManager.Conversation _conversation)
        {
            // Closing first destroys the rows of any thread shown before, so the new thread's rows
            // start from its first message.
            Close();
            m_messenger = _messenger;
            m_conversation = _conversation;
            Manager.SetViewing(_conversation);
            m_uiRoot.SetActive(true);
            Tick();
        }

        public void Close()
        {
            foreach (var item in m_items)
            {
                Destroy(item.gameObject);
            }
            m_items.Clear();
            // Only a view that had a thread clears the manager's viewing mark.
            if (m_conversation != null)
            {
                Manager.SetViewing(null);
            }
            m_conversation = null;
            m_uiRoot.SetActive(false);
        }

        public void Tick()
        {
            var messages = m_conversation.m_messages;
            // Example: 3 rows and 5 messages give new rows for messages 3 and 4, and the list
            // jumps to the bottom.
            bool added = m_items.Count < messages.Count;
            while (m_items.Count < messages.Count)
            {
                var item = Instantiate(m_itemPrefab, m_itemsRoot);
                item.Initialise(this);
                item.ShowMessage(m_messenger, messages[m_items.Count]);
                m_items.Add(item);
            }
            // The typing bubble stays below the newest row.
            m_typingIndicator.transform.SetAsLastSibling();
            if (m_conversation.IsTyping())
            {
                m_typingIndicator.Show();
            }
            else
            {
                m_typingIndicator.Hide();
            }
            m_repliesRoot.SetActive(m_items.Count > 0 && m_items[m_items.Count - 1].NeedsReply());
            if (added)
            {
                UIHelper.UpdateLayout(m_itemsRoot);
                if (m_scrollRect != null)
                {
                    // A normalised position of 0 is the bottom, where the newest row is.
                    m_scrollRect.verticalNormalizedPosition = 0f;
                }
            }
        }

        // Wired to the reply bar's emoji buttons with the emoji's index.
        [UsedImplicitly]
        public void OnEmojiPressed(int _emojiIndex)
        {
            MobilePhone.PlaySelectSound();
            Manager.SendPlayerEmoji(m_conversation, _emojiIndex);
            // Ticking at once adds the player's new emoji row without waiting for the next call.
            Tick();
        }
    }
}
