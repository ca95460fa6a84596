/*
 * Static helpers for the explorer: existence checks that reject null or empty paths before asking
 * the file system, and image loading into a sprite.
 */
using System.IO;
using UnityEngine;

namespace PCBS.FileExplorer
{
    public static class Tools
    {
        public static Sprite LoadSpriteFromFilePath(string path)
        {
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            // LoadImage resizes the 2x2 placeholder to the decoded image's size, and returns false
            // for data it cannot decode, which gives null.
            if(texture.LoadImage(System.IO.File.ReadAllBytes(path)))
            {
                return Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), Vector2.zero);
            }
            return null;
        }

        public static bool FileExists(string path)
        {
            return string.IsNullOrEmpty(path) == false && System.IO.File.Exists(path);
        }

        public static bool DirectoryExists(string path)
        {
            return string.IsNullOrEmpty(path) == false && System.IO.Directory.Exists(path);
        }
    }
}
