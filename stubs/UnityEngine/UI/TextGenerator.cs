// Stand-in for Unity's text generation (Font, FontStyle, TextGenerator, TextGenerationSettings, UIVertex): word-wrapped lines on a fixed advance.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public sealed class Font : Object { }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        // Glyph advance and line height, in fractions of the font size.
        internal const float c_advance = 0.5f;
        internal const float c_lineHeight = 1.2f;
        private static readonly Regex s_richTags = new Regex("</?(b|i|size|color|material)(=[^>]*)?>");
        private readonly List<UIVertex> m_verts;

        public TextGenerator(int _initialCapacity) { m_verts = new List<UIVertex>((_initialCapacity + 1) * 4); }

        public IList<UIVertex> verts { get { return m_verts; } }

        // One quad (top left, top right, bottom right, bottom left) per visible character, in pixels from the pivot.
        public bool Populate(string _str, TextGenerationSettings _settings)
        {
            m_verts.Clear();
            float scale = _settings.scaleFactor;
            float size = _settings.fontSize * scale, advance = size * c_advance, lineHeight = size * c_lineHeight;
            float left = -_settings.pivot.x * _settings.generationExtents.x * scale;
            float top = (1f - _settings.pivot.y) * _settings.generationExtents.y * scale;
            List<string> lines = Lines(_str, _settings.generationExtents.x * scale, advance);
            for (int i = 0; i < lines.Count; i++)
            {
                for (int j = 0; j < lines[i].Length; j++)
                {
                    if (!char.IsWhiteSpace(lines[i][j]))
                    {
                        float x = left + j * advance, y = top - i * lineHeight;
                        m_verts.Add(new UIVertex { position = new Vector3(x, y) });
                        m_verts.Add(new UIVertex { position = new Vector3(x + advance, y) });
                        m_verts.Add(new UIVertex { position = new Vector3(x + advance, y - size) });
                        m_verts.Add(new UIVertex { position = new Vector3(x, y - size) });
                    }
                }
            }
            return true;
        }

        // The text without rich-text tags, broken at spaces so no line is wider than _width (no limit when it is 0).
        internal static List<string> Lines(string _text, float _width, float _advance)
        {
            List<string> lines = new List<string>();
            foreach (string paragraph in s_richTags.Replace(_text ?? "", "").Replace("\r", "").Split('\n'))
            {
                string line = null;
                foreach (string word in paragraph.Split(' '))
                {
                    if (line != null && _width > 0f && (line.Length + 1 + word.Length) * _advance > _width)
                    {
                        lines.Add(line);
                        line = null;
                    }
                    line = line == null ? word : line + " " + word;
                }
                lines.Add(line);
            }
            return lines;
        }
    }
}
