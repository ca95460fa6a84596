// Stand-in for Unity's Application, Screen, Display, Cursor and QualitySettings: platform state kept in memory, no window.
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

    public static class Screen
    {
        private static Resolution s_current = Mode(1920, 1080);

        public static Resolution[] resolutions { get; } = { Mode(1280, 720), Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080), Mode(2560, 1440) };
        public static Resolution currentResolution { get { return s_current; } }
        public static int width { get { return s_current.width; } }
        public static int height { get { return s_current.height; } }
        public static bool fullScreen { get; set; } = true;

        private static Resolution Mode(int _w, int _h) { return new Resolution { width = _w, height = _h, refreshRate = 60 }; }

        public static void SetResolution(int _width, int _height, bool _fullscreen, int _refreshRate)
        {
            s_current = new Resolution { width = _width, height = _height, refreshRate = _refreshRate > 0 ? _refreshRate : s_current.refreshRate };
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

    public static class QualitySettings
    {
        private static int s_level;

        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int _index) { s_level = _index; }
    }
}
