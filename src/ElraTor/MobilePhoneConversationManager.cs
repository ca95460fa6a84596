/*
 * Runs the phone's threads. On first use the table is grouped by conversation id, and
 * StartConversation queues a script's lines on the thread of its first sender. Each frame, Update
 * sends the head line of every queue once its delay has run. AddMessage then adds a day marker
 * when needed, moves the thread to the front, and marks, sounds and vibrates for it. A line
 * flagged to wait for a reply holds its queue until SendPlayerEmoji clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
    // The phone's text conversations: scripted lines from the conversation table, typed out one by one into a
    // thread per contact, plus the player's emoji replies and the competitors' thumbs after a job.
    public class MobilePhoneConversationManager : MonoBehaviour
    {
        public class SinglePhoneMessageBase
        {
            public string m_fromLookUp;
        }

        public class TextSinglePhoneMessage : SinglePhoneMessageBase
        {
            public string m_textLookUp;

            public string GetLocalisedText()
            {
                return m_textLookUp.Localized();
            }
        }

        public class PlayerEmojiSinglePhoneMessage : SinglePhoneMessageBase
        {
            public int m_emojiIndex;
        }

        public class OtherEmojiSinglePhoneMessage : SinglePhoneMessageBase
        {
            public int m_emojiIndex;
        }

        public class OtherThumbsUpSinglePhoneMessage : SinglePhoneMessageBase
        {
            public EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo m_scoreInfo;
        }

        public class TimeMarkerSinglePhoneMessage : SinglePhoneMessageBase
        {
            public int m_dayOfCreation;
        }

        // One thread on the phone, named by its contact (the sender of the first line that opened it).
        public class Conversation
        {
            public readonly string m_contact;
            public readonly List<SinglePhoneMessageBase> m_messages = new List<SinglePhoneMessageBase>();
            /// <summary>
            /// Set by AddMessage for other-side messages while the thread is not viewed; cleared by
            /// SetViewing.
            /// </summary>
            public bool m_unread;
            /// <summary>
            /// Lines still to send; the head is the one being typed.
            /// </summary>
            internal readonly Queue<MobilePhoneConversationLineDesc> m_pending = new Queue<MobilePhoneConversationLineDesc>();
            /// <summary>
            /// Seconds spent typing the head line; reset to 0 each time a line is sent.
            /// </summary>
            internal float m_typingTime;
            internal bool m_waitingForReply;
            /// <summary>
            /// The day of the last message; int.MinValue makes the first message always get a day
            /// marker.
            /// </summary>
            internal int m_lastDay = int.MinValue;

            public Conversation(string _contact)
            {
                m_contact = _contact;
            }

            public bool IsTyping()
            {
                return m_pending.Count > 0 && !m_waitingForReply;
            }
        }

        [SerializeField] TextAsset m_conversationData;

        /// <summary>
        /// Null until Load runs; maps a conversation id to its lines in table order.
        /// </summary>
        Dictionary<string, List<MobilePhoneConversationLineDesc>> m_scripts;
        // Most recent activity first.
        readonly List<Conversation> m_conversations = new List<Conversation>();
        Conversation m_viewing;

        public List<Conversation> Conversations { get { return m_conversations; } }

        void Load()
        {
            // Loads once: later calls return at once, even when the table was missing and the map
            // stayed empty.
            if (m_scripts != null)
            {
                return;
            }
            m_scripts = new Dictionary<string, List<MobilePhoneConversationLineDesc>>();
            if (m_conversationData == null)
            {
                Debug.LogError("MobilePhoneConversationManager: no conversation table");
                return;
            }
            foreach (var line in HTMLTableReader.GetContentsArray<MobilePhoneConversationLineDesc>(m_conversationData))
            {
                List<MobilePhoneConversationLineDesc> lines;
                // Lines are grouped by their Conversation cell, so an id whose rows are spread
                // over the table keeps the rows' order.
                if (!m_scripts.TryGetValue(line.m_conversation, out lines))
                {
                    m_scripts[line.m_conversation] = lines = new List<MobilePhoneConversationLineDesc>();
                }
                lines.Add(line);
            }
        }

        public void ResetAllConversations()
        {
            Load();
            m_conversations.Clear();
            m_viewing = null;
        }

        public void StartConversation(string _id)
        {
            Load();
            List<MobilePhoneConversationLineDesc> lines;
            // An unknown id, or one with no lines, logs a warning and queues nothing.
            if (!m_scripts.TryGetValue(_id, out lines) || lines.Count == 0)
            {
                Debug.LogWarning("MobilePhoneConversationManager:StartConversation:Unknown conversation: " + _id);
                return;
            }
            // The thread is found by the first line's sender, so later lines from other senders
            // still go into it.
            var conversation = GetOrCreate(lines[0].m_from);
            foreach (var line in lines)
            {
                // Lines join the end of any queue already pending, so starting the same id twice
                // sends its lines twice.
                conversation.m_pending.Enqueue(line);
            }
        }

        // A competitor's reaction to the finished job: thumbs up (or down when completed is negative) with the score.
        public void SendThumbs(string _fromLookUp, EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo _scoreInfo)
        {
            AddMessage(GetOrCreate(_fromLookUp), new OtherThumbsUpSinglePhoneMessage { m_fromLookUp = _fromLookUp, m_scoreInfo = _scoreInfo });
        }

        public void SendPlayerEmoji(Conversation _conversation, int _emojiIndex)
        {
            AddMessage(_conversation, new PlayerEmojiSinglePhoneMessage { m_fromLookUp = _conversation.m_contact, m_emojiIndex = _emojiIndex });
            // Clearing the flag lets Update resume the thread's queue.
            _conversation.m_waitingForReply = false;
            var progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
            progression.NumEmojisSent++;
            ESportsAchievements.CheckEmojisAchievements();
        }

        // The conversation on screen (null for none) gets no unread mark.
        public void SetViewing(Conversation _conversation)
        {
            m_viewing = _conversation;
            if (_conversation != null)
            {
                _conversation.m_unread = false;
            }
        }

        public int GetNumUnread()
        {
            return m_conversations.FindAll(x => x.m_unread).Count;
        }

        public Conversation GetConversation(string _contact)
        {
            return m_conversations.Find(x => x.m_contact == _contact);
        }

        Conversation GetOrCreate(string _contact)
        {
            var conversation = GetConversation(_contact);
            if (conversation == null)
            {
                conversation = new Conversation(_contact);
                // A new thread goes to the front, as the most recent activity.
                m_conversations.Insert(0, conversation);
            }
            return conversation;
        }

        void AddMessage(Conversation _conversation, SinglePhoneMessageBase _message)
        {
            int today = CareerStatus.Get().GetToday();
            // Example: messages on days 4, 4 and 5 give a marker before the first and another
            // before the third.
            if (today != _conversation.m_lastDay)
            {
                _conversation.m_lastDay = today;
                _conversation.m_messages.Add(new TimeMarkerSinglePhoneMessage { m_fromLookUp = _message.m_fromLookUp, m_dayOfCreation = today });
            }
            _conversation.m_messages.Add(_message);
            // Removing and reinserting moves the thread to the front.
            m_conversations.Remove(_conversation);
            m_conversations.Insert(0, _conversation);
            // The player's own emoji raises no unread mark, sound or vibration.
            if (_message is PlayerEmojiSinglePhoneMessage)
            {
                return;
            }
            if (_conversation != m_viewing)
            {
                _conversation.m_unread = true;
            }
            var dlc = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            dlc.PlayNewPhoneMessageSound();
            var phone = FindObjectOfType<PhoneController>();
            // Vibration needs a phone controller in the scene and the easy-mode setting not
            // disabling it.
            if (phone != null && !dlc.Progression.EasyModeData.m_phoneVibrateDisabled)
            {
                phone.TriggerVibrate();
            }
        }

        void Update()
        {
            // A copy is walked because AddMessage reorders the list during the loop.
            foreach (var conversation in m_conversations.ToArray())
            {
                if (!conversation.IsTyping())
                {
                    continue;
                }
                // The timer grows only while typing, so time spent waiting for a reply does not
                // count toward the next line.
                conversation.m_typingTime += Time.deltaTime;
                var line = conversation.m_pending.Peek();
                if (conversation.m_typingTime < line.m_delay)
                {
                    continue;
                }
                conversation.m_pending.Dequeue();
                conversation.m_typingTime = 0f;
                // A line that waits for a reply makes IsTyping false, which pauses this queue
                // until the player sends an emoji.
                conversation.m_waitingForReply = line.m_waitForReply;
                SinglePhoneMessageBase message;
                // A line with no text is sent as the other side's emoji, using its Emoji index.
                if (string.IsNullOrEmpty(line.m_text))
                {
                    message = new OtherEmojiSinglePhoneMessage { m_emojiIndex = line.m_emoji };
                }
                else
                {
                    message = new TextSinglePhoneMessage { m_textLookUp = line.m_text };
                }
                message.m_fromLookUp = line.m_from;
                AddMessage(conversation, message);
            }
        }
    }
}
