/*
 * Loads the saved menu screenshot into this object's Image on Awake, but only if its width matches
 * MenuScreenshotCamera.s_size.x; any failure, such as a missing file, is swallowed and leaves the
 * sprite unchanged.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MenuScreenshotImage : MonoBehaviour
{
  public static string s_filename => SaveLoadSystem.s_saveDir + "/ITSupportMenuScreenshot.png";

  private void Awake()
  {
    try
    {
      Texture2D tex = new Texture2D(2, 2);
      if (tex.LoadImage(File.ReadAllBytes(s_filename), true) && tex.width == MenuScreenshotCamera.s_size.x)
        GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, (float) tex.width, (float) tex.height), new Vector2(0.0f, 0.0f));
    }
    catch (System.Exception)
    {
    }
  }
}
