using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Dropdown whose blocker and list live inside the OS desktop (or shop header) instead of a
/// separate overlay canvas.
/// </summary>
public class DropdownOS : Dropdown
{
    protected override GameObject CreateBlocker(Canvas rootCanvas)
    {
        // Blocker is ordered before the list canvases and so would eat all raycasts, regardless of child object
        // So have to raycast manually, and move in front of OS desktop, otherwise window can be dragged across it
        // Also has to be non-local because of Scaling
        GameObject blocker = new GameObject("Blocker");
        // Puts the blocker on the "OS" layer so the desktop raycaster can hit it.
        blocker.layer = LayerMask.NameToLayer("OS");

        var rect = blocker.AddComponent<RectTransform>();

        OS os = this.GetComponentInParent<OS>();
        if (os != null)
        {
            rect.SetParent(os.transform, false);
        }
        else
        {
            // With no OS parent a ShopHeader ancestor is assumed; if neither exists this throws.
            ShopHeader sh = this.GetComponentInParent<ShopHeader>();
            rect.SetParent(sh.transform, false);
        }

        // Stretches the blocker over the whole parent so any click outside the list hides it.
        rect.anchorMin = Vector3.zero;
        rect.anchorMax = Vector3.one;
        rect.sizeDelta = Vector2.zero;

        var image = blocker.AddComponent<Image>();
        // Clear but still raycast, so it catches clicks without being seen.
        image.color = Color.clear;

        var button = blocker.AddComponent<Button>();
        button.onClick.AddListener(Hide);

        // Relies on CreateDropdownList having run first to set m_dropDown. World position is kept
        // while reparenting.
        m_dropDown.transform.SetParent(blocker.transform, true); // So that hides if OS minimized/closed

        return blocker;
    }

    protected override GameObject CreateDropdownList(GameObject template)
    {
        GameObject go = base.CreateDropdownList(template);

        // Destroy these so wont get interfered with when get next OSProgramIcon at some point
        foreach (var item in go.GetComponentsInChildren<DropdownItem>(true))
        {
            Destroy(item);
        }

        // With its own Canvas and raycaster the list would sort separately from the desktop;
        // removing them makes it render and raycast as an ordinary child.
        DestroyImmediate(go.GetComponent<GraphicRaycaster>());
        DestroyImmediate(go.GetComponent<Canvas>());

        m_dropDown = go;

        return go;
    }

    private GameObject m_dropDown;
}
