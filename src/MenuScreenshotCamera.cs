/*
 * Renders the assigned camera offscreen at 1920x1080 and saves the image as a PNG at
 * MenuScreenshotImage.s_filename, which MenuScreenshotImage later loads.
 */
using System.IO;
using UnityEngine;

public class MenuScreenshotCamera : MonoBehaviour
{
  public static Vector2Int s_size = new Vector2Int(1920, 1080);
  [SerializeField]
  private Camera Camera;

  public void Capture()
  {
    RenderTexture renderTexture1 = new RenderTexture(s_size.x, s_size.y, 24);
    Camera.targetTexture = renderTexture1;
    Camera.Render();
    // Clearing targetTexture after Render sends the camera's output back to the screen.
    Camera.targetTexture = (RenderTexture) null;
    // ReadPixels copies from RenderTexture.active, so it must be set before the read and cleared
    // afterwards.
    RenderTexture.active = renderTexture1;
    Texture2D texture2D = new Texture2D(s_size.x, s_size.y, TextureFormat.RGB24, false);
    texture2D.ReadPixels(new Rect(0.0f, 0.0f, (float) s_size.x, (float) s_size.y), 0, 0);
    RenderTexture.active = (RenderTexture) null;
    renderTexture1.Release();
    byte[] bytes = texture2D.EncodeToPNG();
    File.WriteAllBytes(MenuScreenshotImage.s_filename, bytes);
    Destroy((Object) renderTexture1);
    Destroy((Object) texture2D);
  }
}
