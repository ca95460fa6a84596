// Stand-in for Unity's Material and Shader: shader properties and keywords kept in dictionaries, no GPU.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        internal Shader() { }

        /// <summary>
        /// Any name gives a shader, made on the first call and handed back on later ones, unlike
        /// Unity, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string _name)
        {
            if (!s_shaders.TryGetValue(_name, out Shader shader))
            {
                shader = new Shader { name = _name };
                s_shaders[_name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private HashSet<string> m_keywords = new HashSet<string>();

        internal Material() { }

        public Material(Shader _shader)
        {
            shader = _shader;
            name = _shader != null ? _shader.name : "";
        }

        public Material(Material _source)
        {
            shader = _source.shader;
            name = _source.name;
            m_colors = new Dictionary<string, Color>(_source.m_colors);
            m_floats = new Dictionary<string, float>(_source.m_floats);
            m_keywords = new HashSet<string>(_source.m_keywords);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string _name, Color _value) { m_colors[_name] = _value; }
        public Color GetColor(string _name) { return m_colors.TryGetValue(_name, out Color c) ? c : Color.white; }
        public void SetFloat(string _name, float _value) { m_floats[_name] = _value; }
        public float GetFloat(string _name) { return m_floats.TryGetValue(_name, out float f) ? f : 0f; }
        public void SetInt(string _name, int _value) { SetFloat(_name, _value); }

        public void EnableKeyword(string _keyword) { m_keywords.Add(_keyword); }
        public void DisableKeyword(string _keyword) { m_keywords.Remove(_keyword); }
        public bool IsKeywordEnabled(string _keyword) { return m_keywords.Contains(_keyword); }

        // A pass can be set when there is a shader to take it from.
        public bool SetPass(int _pass) { return shader != null; }
    }
}
