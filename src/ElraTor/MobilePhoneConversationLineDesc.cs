/*
 * Holds one scripted phone line read from a table row; ImportProp fills a field for each known
 * column and returns false for an unknown column.
 */
namespace ElraTor
{
    // One row of "DLC1 - Conversations.html": a line typed into the phone by one sender, in table order per conversation.
    public class MobilePhoneConversationLineDesc : HTMLTableReadable
    {
        public string m_conversation;
        public string m_from;
        public string m_text;
        /// <summary>
        /// Sent as an emoji message only when the line's text is empty.
        /// </summary>
        public int m_emoji;
        /// <summary>
        /// Kept at 1.5 seconds when the Delay cell is empty.
        /// </summary>
        public float m_delay = 1.5f;
        public bool m_waitForReply;

        public bool ImportProp(string _name, string _value, GetString _errorStack)
        {
            switch (_name)
            {
                // Id and Comment are accepted but stored nowhere.
                case "Id": return true;
                case "Conversation": m_conversation = _value; return true;
                case "From": m_from = _value; return true;
                case "Text": m_text = _value; return true;
                case "Emoji": m_emoji = HTMLTableReader.GetIntFromString(_errorStack, _value); return true;
                case "Delay":
                    if (_value.Length > 0)
                    {
                        m_delay = HTMLTableReader.GetFloatFromString(_errorStack, _value);
                    }
                    return true;
                case "Wait For Reply": m_waitForReply = HTMLTableReader.GetBoolFromString(_errorStack, _value); return true;
                case "Comment": return true;
            }
            return false;
        }
    }
}
