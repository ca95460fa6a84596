/*
 * Switches between the thread list and one open conversation view, and Tick drives whichever is
 * visible. The list is rebuilt from the conversation manager only when a signature of contacts and
 * unread marks differs from the last one. Each entry resolves its contact's name and picture by
 * trying competitors, then teams, then sponsors. Back goes from a thread to the list, and from the
 * list to the phone's home screen.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    // The messenger app: a list of conversation threads (newest first, unread in bold) and one open thread.
    public class MobilePhoneAppMessenger : MobilePhoneAppBase
    {
        [SerializeField] Sprite[] m_emojiSprites = new Sprite[0];
        [SerializeField] GameObject m_listRoot;
        [SerializeField] Transform m_listContent;
        // A list entry: a button with a Text child for the contact and an optional RawImage for the picture.
        [SerializeField] Button m_entryPrefab;
        [SerializeField] MobilePhoneAppMessengerSingleConversation m_conversationView;

        readonly List<Button> m_entries = new List<Button>();
        /// <summary>
        /// The signature of the list as last built. Null forces the next RefreshList to rebuild.
        /// </summary>
        string m_listState;

        static MobilePhoneConversationManager Manager
        {
            get { return SceneOnlySingleton<EsportsStoryDLC>.Instance.Conversations; }
        }

        public Sprite GetSpriteByID(int _id)
        {
            // An out-of-range emoji ID logs a warning and returns no sprite.
            if (_id < 0 || _id >= m_emojiSprites.Length)
            {
                Debug.LogWarning("MobilePhoneAppMessenger:GetSpriteByID:No emoji " + _id);
                return null;
            }
            return m_emojiSprites[_id];
        }

        public override void OnStartShowing()
        {
            base.OnStartShowing();
            ShowList();
        }

        public override bool ShouldShowBackButton()
        {
            return true;
        }

        public override int GetNumNewNotifications()
        {
            return Manager.GetNumUnread();
        }

        public override void ForceOpenItem(string _itemID)
        {
            // An unknown ID is ignored, and the app stays as it was.
            var conversation = Manager.GetConversation(_itemID);
            if (conversation != null)
            {
                OpenConversation(conversation);
            }
        }

        public override void OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // From an open thread, Back returns to the list; from the list, it goes home.
            if (m_conversationView.IsOpen())
            {
                ShowList();
            }
            else
            {
                m_mobilePhone.OnHomeButtonPressed();
            }
        }

        public override void OnClosed()
        {
            base.OnClosed();
            // Closing the app resets it to the list, so it reopens there.
            ShowList();
        }

        public override void Tick()
        {
            base.Tick();
            // While a thread is open the list is not refreshed; ShowList rebuilds it on return.
            if (m_conversationView.IsOpen())
            {
                m_conversationView.Tick();
            }
            else
            {
                RefreshList();
            }
        }

        void OpenConversation(MobilePhoneConversationManager.Conversation _conversation)
        {
            m_listRoot.SetActive(false);
            m_conversationView.Open(this, _conversation);
        }

        void ShowList()
        {
            m_conversationView.Close();
            m_listRoot.SetActive(true);
            // Clearing the signature forces a rebuild even when nothing has changed.
            m_listState = null;
            RefreshList();
        }

        // Rebuilds the entries only when the order or the unread marks change; the list may be hidden (the app closing).
        void RefreshList()
        {
            var conversations = Manager.Conversations;
            // Example: contact A unread and contact B read give "A*,B". Once A is read the
            // signature becomes "A,B", which differs and triggers a rebuild.
            string state = string.Join(",", conversations.ConvertAll(x => x.m_contact + (x.m_unread ? "*" : "")));
            if (state == m_listState)
            {
                return;
            }
            m_listState = state;
            // Entries are destroyed and recreated rather than reused.
            foreach (var entry in m_entries)
            {
                Destroy(entry.gameObject);
            }
            m_entries.Clear();
            foreach (var conversation in conversations)
            {
                var entry = Instantiate(m_entryPrefab, m_listContent);
                string name;
                Texture picture;
                GetContact(conversation.m_contact, out name, out picture);
                // Searches inactive children too, and unread threads get their name in bold.
                entry.GetComponentInChildren<Text>(true).text = conversation.m_unread ? name.InBold() : name;
                var image = entry.GetComponentInChildren<RawImage>(true);
                if (image != null)
                {
                    image.texture = picture;
                }
                // A per-entry local, so each listener opens its own conversation.
                var opened = conversation;
                entry.onClick.AddListener(() => OnConversationPressed(opened));
                m_entries.Add(entry);
            }
        }

        [UsedImplicitly]
        void OnConversationPressed(MobilePhoneConversationManager.Conversation _conversation)
        {
            MobilePhone.PlaySelectSound();
            OpenConversation(_conversation);
        }

        // The same order as the message rows: competitor, then team, then sponsor.
        static void GetContact(string _lookUp, out string _name, out Texture _picture)
        {
            var dlc = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            var competitor = dlc.Competitors.GetCompetitor(_lookUp, false);
            if (competitor != null)
            {
                _name = competitor.GetLocalisedName();
                _picture = competitor.Face;
                return;
            }
            var team = dlc.Teams.GetTeam(_lookUp, false);
            if (team != null)
            {
                _name = team.GetLocalisedName();
                _picture = team.LogoSmall;
                return;
            }
            var sponsor = dlc.Sponsors.GetSponsor(_lookUp, false);
            // With no match, the raw look-up string becomes the name and there is no picture.
            // Passing false keeps these misses from logging warnings.
            _name = sponsor != null ? sponsor.GetLocalisedName() : _lookUp;
            _picture = sponsor != null ? sponsor.ChatLogo : null;
        }
    }
}
