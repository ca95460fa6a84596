/*
 * Awake hooks the file explorer's selection event, localises the labels and leaves Apply disabled.
 * Each selection loads that file's preview, and Apply becomes clickable only when the preview
 * exists. Applying hands the preview sprite, the file's full path and the aspect toggle to the OS
 * that owns the window, then closes the window.
 */
using System;
using I2.Loc;
using PCBS.FileExplorer;
using UnityEngine;
using UnityEngine.UI;

// The wallpaper program of the in-game PC: an image picked in the file explorer is previewed, then set as the desktop.
public class WallpaperApp : MonoBehaviour
{
    public FileExplorer m_explorer;
    public Image m_preview;
    public Toggle m_preserveAspect;
    public Button m_apply;
    public Text m_title;
    public Text m_aspectText;
    public Text m_applyText;
    public Text m_cancelText;

    private void Awake()
    {
        m_explorer.FileSelectedEvent += OnFileSelected;
        m_title.text = ScriptLocalization.WallpaperApp.WP_TITLE;
        m_aspectText.text = ScriptLocalization.WallpaperApp.WP_ASPECT_PRESERVE;
        m_applyText.text = ScriptLocalization.WallpaperApp.WP_SELECT_WALLPAPER;
        m_cancelText.text = ScriptLocalization.WallpaperApp.WP_CANCEL;
        m_apply.interactable = false;
        m_apply.onClick.AddListener(OnApply);
    }

    private void OnFileSelected(object _sender, EventArgs _args)
    {
        m_preview.sprite = m_explorer.GetSelectedFilePreview();
        // Picking a file with no preview disables Apply again.
        m_apply.interactable = m_preview.sprite != null;
    }

    private void OnApply()
    {
        GetComponentInParent<OS>().SetCustomWallpaper(m_preview.sprite, m_explorer.GetSelectedFile().GetFullPath(), m_preserveAspect.isOn);
        OnCancel();
    }

    public void OnCancel()
    {
        GetComponentInParent<WindowFrame>().OnClose();
    }
}
