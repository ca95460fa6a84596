// Stand-in for TextMesh Pro's text and input field components: the text, its <link> tags read into textInfo, and link lookup.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string m_id;

        public string GetLinkID() { return m_id; }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public abstract class TMP_Text : Graphic
    {
        private static readonly Regex s_link = new Regex("<link=[\"']?([^\"'>]*)[\"']?>");
        private string m_text = "";

        public string text { get { return m_text; } set { m_text = value ?? ""; } }

        public TMP_TextInfo textInfo
        {
            get { return new TMP_TextInfo { linkInfo = s_link.Matches(m_text).Select(m => new TMP_LinkInfo { m_id = m.Groups[1].Value }).ToArray() }; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // No glyphs are laid out, so only a text with a single link can say which link is under a point: that one.
        public static int FindIntersectingLink(TMP_Text _text, Vector3 _position, Camera _camera)
        {
            return _text.textInfo.linkInfo.Length == 1 ? 0 : -1;
        }
    }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }
}
