/*
 * Renders one entry of a messenger conversation. From a message object, it picks the player,
 * other-person or time-separator layout. It then fills in the text, emoji sprites and the thumbs
 * score display, and looks up the sender's name and picture. It records the message kind so
 * NeedsReply can answer later. Initialise stores the owning conversation and picks the font from
 * the current language.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

namespace ElraTor
{
    public class MobilePhoneAppMessengerSingleConversationItem : MonoBehaviour
    {
        /// <summary>
        /// Set by ShowMessage and read only by NeedsReply.
        /// </summary>
        enum MessageType
        {
            UNSET,
            FromPlayer,
            FromOtherText,
            FromOtherEmoji,
            FromOtherThumbs
        }

        /// <summary>
        /// Stays UNSET until ShowMessage runs. A time-marker message does not change it, so the
        /// value from any earlier message remains.
        /// </summary>
        MessageType m_messageType = MessageType.UNSET;

        // cache
        RectTransform m_rectTransform;

        // config
        [SerializeField] GameObject m_playerRoot;
        [SerializeField] GameObject m_otherPersonRoot;
        [SerializeField] GameObject m_repliesRoot;
        [Header("Other Person")]
        [SerializeField] Text m_otherPersonName;
        [SerializeField] Text m_otherPersonMessage;
        [SerializeField] RawImage m_otherPersonFace;
        [SerializeField] Image m_otherPersonEmoji;
        [Header("Player")]
        [SerializeField] Image m_playerEmoji;
        [Header("Thumbs")]
        [SerializeField] GameObject m_thumbRoot;
        [SerializeField] Image[] m_thumbsIcons;
        [SerializeField] Text m_thumbMultiplier;
        [Header("Time Separator")]
        [SerializeField] GameObject m_timeRoot;
        [SerializeField] Text m_timeText;
        [Header("Misc")]
        [SerializeField] RectTransform m_layoutGroup;

        [SerializeField] Font m_standardFont;
        [SerializeField] Font m_japaneseFont;

        MobilePhoneAppMessengerSingleConversation m_conversation;

        /// <summary>
        /// When a text message with this lookup is shown, the midweek-deadlines onboarding popup is
        /// triggered.
        /// </summary>
        public const string c_midweekJobConversationId = "Conversation/DDLN_C_2A1_1_7";

        public RectTransform RectTransform { get { return m_rectTransform; } }

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
        }

        public void Initialise(MobilePhoneAppMessengerSingleConversation _conversation)
        {
            m_conversation = _conversation;

            // The font is chosen once here, from the current language name.
            SwitchFont(LocalizationManager.CurrentLanguage == "Japanese");
        }

        /// <summary>
        /// Only the sender name and message text get the swapped font.
        /// </summary>
        void SwitchFont(bool _japanese)
        {
            var font = m_standardFont;
            if (_japanese)
                font = m_japaneseFont;

            m_otherPersonName.font = font;
            m_otherPersonMessage.font = font;
        }
        
        /// <summary>
        /// Starts from the other-person layout with the time row hidden, then tests the message
        /// against each message class with as. The checks are separate ifs rather than else-ifs, so
        /// a later match overrides layout set by an earlier one.
        /// </summary>
        public void ShowMessage(MobilePhoneAppMessenger _appMessenger, MobilePhoneConversationManager.SinglePhoneMessageBase _message)
        {
            m_playerRoot.SetActive(false);
            m_otherPersonRoot.SetActive(true);
            m_timeRoot.SetActive(false);

            // Cleared for player emoji and time markers, which skips the sender lookup below.
            bool showOtherPerson = true;
            // Stays null for every kind except thumbs, so ShowThumbs hides the thumbs row for all
            // other messages.
            EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo scoreInfo = null;

            var textMessage = _message as MobilePhoneConversationManager.TextSinglePhoneMessage;
            if (textMessage != null)
            {
                m_messageType = MessageType.FromOtherText;

                m_otherPersonEmoji.gameObject.SetActive(false);
                m_otherPersonMessage.gameObject.SetActive(true);

                m_otherPersonMessage.text = textMessage.GetLocalisedText();

                // TriggerMessage is called every time this message is shown on an item, not just
                // the first time.
                if (textMessage.m_textLookUp == c_midweekJobConversationId)
                {
                    SceneOnlySingleton<EsportsStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_POPUP_MIDWEEK_DEADLINES, false);
                }
            }
            
            var playerEmojiMessage = _message as MobilePhoneConversationManager.PlayerEmojiSinglePhoneMessage;
            if (playerEmojiMessage != null)
            {
                showOtherPerson = false;

                m_messageType = MessageType.FromPlayer;

                m_playerRoot.SetActive(true);
                m_otherPersonRoot.SetActive(false);

                m_playerEmoji.sprite = _appMessenger.GetSpriteByID(playerEmojiMessage.m_emojiIndex);
            }

            var otherEmojiMessage = _message as MobilePhoneConversationManager.OtherEmojiSinglePhoneMessage;
            if (otherEmojiMessage != null)
            {
                m_messageType = MessageType.FromOtherEmoji;

                m_otherPersonEmoji.sprite = _appMessenger.GetSpriteByID(otherEmojiMessage.m_emojiIndex);
                m_otherPersonEmoji.gameObject.SetActive(true);
                m_otherPersonMessage.gameObject.SetActive(false);
            }

            // Thumbs messages hide both the emoji and the text, so the thumbs row is the only
            // content.
            var thumbsMessage = _message as MobilePhoneConversationManager.OtherThumbsUpSinglePhoneMessage;
            if (thumbsMessage != null)
            {
                m_messageType = MessageType.FromOtherThumbs;

                m_otherPersonEmoji.gameObject.SetActive(false);
                m_otherPersonMessage.gameObject.SetActive(false);
                
                scoreInfo = thumbsMessage.m_scoreInfo;
            }

            var timeMarkerMessage = _message as MobilePhoneConversationManager.TimeMarkerSinglePhoneMessage;
            if (timeMarkerMessage != null)
            {
                m_playerRoot.SetActive(false);
                m_otherPersonRoot.SetActive(false);
                m_timeRoot.SetActive(true);

                showOtherPerson = false;

                // Time markers show only the date the marker was created, in the same pattern the
                // phone uses for its date.
                m_timeText.text = CareerStatus.Get().GetCalendar().GetDateString(timeMarkerMessage.m_dayOfCreation, "dddd, dd MMMM");
            }
            
            // thumbs
            ShowThumbs(scoreInfo);

            // Looks up the sender as a competitor, then a team, then a sponsor. The first match
            // supplies both the name and the picture: a face, a small logo, or a chat logo. For
            // example, a lookup that matches a team but no competitor shows the team name with its
            // LogoSmall. If nothing matches, a placeholder name containing the lookup is shown and
            // the texture is cleared.
            if (showOtherPerson)
            {
                var competitor = SceneOnlySingleton<EsportsStoryDLC>.Instance.Competitors.GetCompetitor(_message.m_fromLookUp, false);
                EsportsTeamDesc          team       = null;
                EsportsSponsorDesc       sponsor    = null;

                if (competitor == null)
                {
                    team = SceneOnlySingleton<EsportsStoryDLC>.Instance.Teams.GetTeam(_message.m_fromLookUp, true);

                    if (team == null)
                    {
                        sponsor = SceneOnlySingleton<EsportsStoryDLC>.Instance.Sponsors.GetSponsor(_message.m_fromLookUp, true);

                        if (sponsor == null)
                        {
                            m_otherPersonName.text = "NO FROM NAME FOUND: " + _message.m_fromLookUp;
                        }
                        else
                        {
                            m_otherPersonName.text = sponsor.GetLocalisedName();
                        }
                    }
                    else
                    {
                        m_otherPersonName.text = team.GetLocalisedName();
                    }
                }
                else
                {
                    m_otherPersonName.text = competitor.GetLocalisedName();
                }
                
                if (competitor != null)
                {
                    m_otherPersonFace.texture = competitor.Face;
                }
                else if (team != null)
                {
                    m_otherPersonFace.texture = team.LogoSmall;
                }
                else if (sponsor != null)
                {
                    m_otherPersonFace.texture = sponsor.ChatLogo;
                }
                else
                {
                    m_otherPersonFace.texture = null;
                }
            }
        }

        /// <summary>
        /// Hidden when there is no score info or no objectives are available. Only the first thumbs
        /// icon is used, so the array needs at least one entry.
        /// </summary>
        void ShowThumbs(EsportsStoryDLC.EsportsProgression.ObjectiveScoreInfo _scoreInfo)
        {
            if (_scoreInfo == null || _scoreInfo.m_numObjectivesAvailable <= 0)
            {
                m_thumbRoot.SetActive(false);
                return;
            }

            m_thumbRoot.SetActive(true);
            m_thumbsIcons[0].gameObject.SetActive(true);
            m_thumbMultiplier.gameObject.SetActive(true);

            m_thumbMultiplier.text = _scoreInfo.GetTextDisplay();

            // Reads the current angles so that only z changes. A negative completed count, such as
            // -1, turns the thumb upside down by rotating it 180 degrees; otherwise z is set to 0.
            Vector3 rot = m_thumbsIcons[0].transform.eulerAngles;
            if (_scoreInfo.m_numObjectivesCompleted < 0)
            {
                rot.z = 180.0f;
            }
            else
            {
                rot.z = 0.0f;
            }
            m_thumbsIcons[0].transform.eulerAngles = rot;
        }

        /// <summary>
        /// True only for text and thumbs messages from another sender. Because time markers leave
        /// m_messageType unchanged, they report the previous message's answer.
        /// </summary>
        public bool NeedsReply()
        {
            return m_messageType == MessageType.FromOtherText || m_messageType == MessageType.FromOtherThumbs;
        }
    }
}
