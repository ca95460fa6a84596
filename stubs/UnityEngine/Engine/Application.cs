// Stand-in for Unity's Application, Screen, Display, Cursor and QualitySettings: platform state kept in memory (the window's mode and quality in the prefs, as the player keeps them), no window.
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static string version { get { return "1.13.1"; } }
        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
        public static bool isPlaying { get { return true; } }

        // No browser: the address is kept for the host and logged.
        public static void OpenURL(string _url)
        {
            HostScreen.OpenedUrls.Add(_url);
            Debug.Log("OpenURL: " + _url);
        }

        public static void Quit() { Engine.QuitRequested = true; }
    }

    // As the Unity player, the window's resolution and mode are kept between runs (here in the prefs file).
    public static class Screen
    {
        public static Resolution[] resolutions { get; } = { Mode(1280, 720), Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080), Mode(2560, 1440) };
        public static Resolution currentResolution
        {
            get { return new Resolution { width = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920), height = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080), refreshRate = PlayerPrefs.GetInt("Screenmanager Resolution Refresh Rate", 60) }; }
        }
        public static int width { get { return currentResolution.width; } }
        public static int height { get { return currentResolution.height; } }
        public static bool fullScreen
        {
            get { return PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 1) != 0; }
            set { PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", value ? 1 : 0); }
        }

        private static Resolution Mode(int _w, int _h) { return new Resolution { width = _w, height = _h, refreshRate = 60 }; }

        public static void SetResolution(int _width, int _height, bool _fullscreen, int _refreshRate)
        {
            PlayerPrefs.SetInt("Screenmanager Resolution Width", _width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", _height);
            if (_refreshRate > 0)
            {
                PlayerPrefs.SetInt("Screenmanager Resolution Refresh Rate", _refreshRate);
            }
            fullScreen = _fullscreen;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        // The monitor's own size, whatever the game window's resolution.
        public int systemWidth { get { return 1920; } }
        public int systemHeight { get { return 1080; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    // The quality level, too, is kept between runs by the player.
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() { return PlayerPrefs.GetInt("UnityGraphicsQuality", 0); }
        public static void SetQualityLevel(int _index) { PlayerPrefs.SetInt("UnityGraphicsQuality", _index); }
    }
}
