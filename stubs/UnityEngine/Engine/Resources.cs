// Stand-in for Unity's Resources and TextAsset: assets read from Data/Resources beside the program, or registered by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string _text) { text = _text ?? ""; }

        public string text { get; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        private static readonly string s_folder = Path.Combine(AppContext.BaseDirectory, "Data", "Resources");
        private static readonly string[] s_textExtensions = { ".txt", ".html", ".htm", ".bytes", ".json", ".csv", ".xml" };

        // For the host: objects it builds (prefabs) that the game loads by path.
        public static void Register(string _path, Object _obj) { s_registered[_path] = _obj; }

        public static T Load<T>(string _path) where T : Object
        {
            if (s_registered.TryGetValue(_path, out Object o) && o is T registered && registered)
            {
                return registered;
            }
            string full = Path.Combine(s_folder, _path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            Type t = typeof(T);
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset = null;
                if (t == typeof(TextAsset) && s_textExtensions.Contains(ext))
                {
                    asset = new TextAsset(File.ReadAllText(file));
                }
                else if (ext == ".png" && (t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(Sprite)))
                {
                    Texture2D tex = new Texture2D(2, 2);
                    if (tex.LoadImage(File.ReadAllBytes(file)))
                    {
                        tex.name = Path.GetFileName(_path);
                        asset = t == typeof(Sprite) ? Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
                    }
                }
                else if ((ext == ".ogg" || ext == ".wav") && t == typeof(AudioClip))
                {
                    // The clip holds no audio data here, while Unity loads the file's samples.
                    asset = new AudioClip();
                }
                if (asset != null)
                {
                    asset.name = Path.GetFileName(_path);
                    return (T)asset;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.FindObjects(typeof(T), true).Cast<T>().ToArray();
        }

        /// <summary>
        /// Frees nothing and is done at once here, while Unity unloads unused assets in the
        /// background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
