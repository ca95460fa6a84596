using System.IO;
using System.Linq;
using UnityEngine;

// A wallpaper from a workshop item: the first image in the item's folder.
public static class SteamWorkshopWallpaper
{
    public static Texture2D Get(string _folder)
    {
        string file = Directory.GetFiles(_folder).OrderBy(f => f).FirstOrDefault(f => f.EndsWith(".png", System.StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpg", System.StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpeg", System.StringComparison.OrdinalIgnoreCase));
        if (file == null)
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        return texture.LoadImage(File.ReadAllBytes(file)) ? texture : null;
    }
}
