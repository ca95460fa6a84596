/*
 * Shows one of a set of wallpapers on a UI image; each interaction moves the index kept on the
 * WorkshopController forward and shows the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The workshop's video wall: the player steps it through its wallpapers; the choice is kept in the save.
public class EVGA_VideoWall_Interactable : MonoInteractable
{
    public Image m_screen;
    public Sprite m_defaultWallpaper;
    public Sprite[] m_wallpapers;

    public void PresentWallpaper(int index)
    {
        // Any index outside the array, such as -1, shows the default.
        m_screen.sprite = index >= 0 && index < m_wallpapers.Length ? m_wallpapers[index] : m_defaultWallpaper;
    }

    public override List<WorldInteraction> GetInteractions()
    {
        return new List<WorldInteraction>
        {
            new WorldInteraction("InWorldActions/CHANGE_WALLPAPER".Localized(), WorldInteraction.Control.DEFAULT, () =>
            {
                WorkshopController ctrl = WorkshopController.Get();
                // Wraps around: with 3 wallpapers, index 2 goes to 0 and -1 goes to 0; with none
                // it stays -1, the default.
                ctrl.VideoWallWallpaperIndex = m_wallpapers.Length == 0 ? -1 : (ctrl.VideoWallWallpaperIndex + 1) % m_wallpapers.Length;
                PresentWallpaper(ctrl.VideoWallWallpaperIndex);
            })
        };
    }
}
