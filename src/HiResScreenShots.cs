using UnityEngine;

public static class HiResScreenShots
{
    // The screen as it is now, at full resolution; call at the end of a frame.
    public static Texture2D CaptureScreenshotToTexture2D()
    {
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        return tex;
    }
}
