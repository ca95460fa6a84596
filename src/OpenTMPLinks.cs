/*
 * On a click, finds the TextMeshPro link under the mouse and opens its link ID with
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class OpenTMPLinks : MonoBehaviour,  IPointerClickHandler
{
    private TextMeshProUGUI pTextMeshPro;

    void Awake()
    {
        pTextMeshPro = GetComponent<TextMeshProUGUI>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The null camera argument suits a Screen Space Overlay canvas; -1 means no link was under
        // the mouse.
        int linkIdx = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, null);

        if (linkIdx != -1)
        {
            TMP_LinkInfo linkInfo = pTextMeshPro.textInfo.linkInfo[linkIdx];
            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
