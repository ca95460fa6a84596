using System;
using System.IO;
using UnityEngine;

// The player's own desktop wallpaper, as the host system sets it (image, style and background colour).
public static class UserWallPaper
{
    public enum Style
    {
        Fill,
        Fit,
        Stretch,
        ActualSize
    }

    private const string k_desktopKey = @"HKEY_CURRENT_USER\Control Panel\Desktop";

    private static string Read(string _key, string _value)
    {
        return OperatingSystem.IsWindows() ? Microsoft.Win32.Registry.GetValue(_key, _value, null) as string : null;
    }

    public static Texture2D Get()
    {
        string path = Read(k_desktopKey, "Wallpaper");
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
    }

    // The system's "r g b" desktop colour; black when none is set.
    public static Color GetBackgroundColour()
    {
        string[] rgb = (Read(@"HKEY_CURRENT_USER\Control Panel\Colors", "Background") ?? string.Empty).Split(' ');
        return rgb.Length == 3 && byte.TryParse(rgb[0], out byte r) && byte.TryParse(rgb[1], out byte g) && byte.TryParse(rgb[2], out byte b) ? new Color(r / 255f, g / 255f, b / 255f) : Color.black;
    }

    // The system's style codes: 0 centre, 2 stretch, 6 fit, 10 fill, 22 span.
    public static Style GetStyle()
    {
        switch (Read(k_desktopKey, "WallpaperStyle"))
        {
            case "0":
                return Style.ActualSize;
            case "6":
                return Style.Fit;
            case "10":
            case "22":
                return Style.Fill;
        }
        return Style.Stretch;
    }
}
