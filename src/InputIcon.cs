/*
 * Builds on-screen glyphs that show which mouse button, key, mouse axis or gamepad element is
 * bound to an input action, using player 0's Rewired maps. CreateForCurrent picks the
 * keyboard-and-mouse path or the joystick path from PCBSInput's current mode. Both paths collect
 * the matching element maps and hand the list to CreateForMapping, which lays one glyph per
 * element side by side in a left-anchored container. Gamepad glyphs are copied from this object's
 * children by element name. Anything without a dedicated glyph falls back to a key image labelled
 * with the element's name.
 */
using System.Collections.Generic;
using PCBS;
using UnityEngine;
using UnityEngine.UI;

public class InputIcon : MonoBehaviour
{
    public Image[] m_mouseButtons;
    public Image m_key;
    public Image m_mouseDir;
    public Image m_mouseWheelDir;
    public Image m_noJoystickIcon;

    /// <summary>
    /// Shifts the icon left by size.x plus align times size.y, where size comes from GetIconWidth.
    /// With size (40, 20) and the default 0.5, the icon moves 50 units left. A null icon is
    /// returned unchanged.
    /// </summary>
    public GameObject Align(GameObject icon, float align = 0.5f)
    {
        if (icon)
        {
            var size = icon.GetIconWidth();
            icon.rectTransform().anchoredPosition += new Vector2(-size.y * align - size.x, 0);
        }

        return icon;
    }

    public GameObject CreateForKM(InputBase mapping, Transform parent)
    {
        // Axes flagged to show a mouse axis get an arrow glyph straight away and skip the binding
        // lookup.
        var axis = mapping as InputAxis;
        if (axis != null && axis.m_showMouseAxis != InputAxis.ShowMouseAxis.NONE)
        {
            return CreateForMouseAxis(axis.m_showMouseAxis == InputAxis.ShowMouseAxis.X, parent);
        }

        var player = Rewired.ReInput.players.GetPlayer(0);
        var maps = new List<Rewired.ActionElementMap>();
        // Keyboard bindings are queried first, and the mouse is queried only when that returns
        // zero, because && short-circuits. The method returns null only when both queries find
        // nothing.
        if (player.controllers.maps.GetElementMapsWithAction(player.controllers.Keyboard, mapping.GetActionId(),
                true, maps) == 0 &&
            player.controllers.maps.GetElementMapsWithAction(player.controllers.Mouse, mapping.GetActionId(), true,
                maps) == 0)
        {
            return null;
        }

        return CreateForMapping(maps, parent);
    }

    public GameObject CreateForJoy(InputBase mapping, Transform parent)
    {
        var player = Rewired.ReInput.players.GetPlayer(0);
        // Only the first connected joystick is considered; with no joystick connected, no icon is
        // made.
        if (player.controllers.Joysticks.Count == 0)
        {
            return null;
        }

        var maps = new List<Rewired.ActionElementMap>();
        if (player.controllers.maps.GetElementMapsWithAction(player.controllers.Joysticks[0],
                mapping.GetActionId(), true, maps) == 0)
        {
            return null;
        }

        return CreateForMapping(maps, parent);
    }

    public GameObject CreateForCurrent(InputBase mapping, Transform parent, float scale = 1)
    {
        var icon = PCBSInput.m_inputMode == PCBSInput.Mode.KM
            ? CreateForKM(mapping, parent)
            : CreateForJoy(mapping, parent);
        if (icon)
        {
            // A null result is returned as is; otherwise the scale is applied evenly on all three
            // axes.
            icon.transform.localScale = new Vector3(scale, scale, scale);
        }

        return icon;
    }

    public GameObject CreateForMapping(List<Rewired.ActionElementMap> list, Transform parent)
    {
        // A pivot and anchors at the left-middle let each child be placed by its x offset from the
        // container's left edge.
        var go = new GameObject("Icon", typeof(RectTransform));
        go.transform.SetParent(parent, true);
        var rt = go.rectTransform();
        rt.pivot = rt.anchorMin = rt.anchorMax = new Vector2(0f, 0.5f);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        var totalWidth = 0f;
        foreach (var aem in list)
        {
            var g = CreateForMapping(aem, go.transform);
            g.transform.SetParent(go.transform, true);
            // Each glyph is placed at the running width. Glyphs 30 and 40 wide land at x 0 and x
            // 30, and the container ends up 70 wide.
            g.transform.localPosition = new Vector3(totalWidth, 0f, 0f);
            totalWidth += g.rectTransform().rect.width;
        }

        // The container is widened by setting its right offset to the summed width.
        go.rectTransform().offsetMax = go.rectTransform().offsetMax.WithX(totalWidth);
        return go;
    }

    public GameObject CreateForMouseAxis(bool x, Transform parent)
    {
        var mouseAxis = Instantiate(m_mouseDir, parent).gameObject;
        // Horizontal axes get left/right arrows and vertical axes get up/down arrows.
        mouseAxis.GetComponentInChildren<Text>().text = x ? "\u2190\u2192" : "\u2191\u2193";
        return mouseAxis;
    }

    public GameObject CreateForMapping(Rewired.ActionElementMap aem, Transform parent)
    {
        var mouse = aem.controllerMap as Rewired.MouseMap;
        if (mouse != null)
        {
            // Mouse buttons 0 to 2 index straight into m_mouseButtons, so that array needs at
            // least three entries.
            if (aem.elementType == Rewired.ControllerElementType.Button && aem.elementIndex < 3)
            {
                return Instantiate(m_mouseButtons[aem.elementIndex], parent).gameObject;
            }

            // mouse axes
            if (aem.elementType == Rewired.ControllerElementType.Axis && aem.elementIndex < 2)
            {
                // Axis index 0 is treated as horizontal and index 1 as vertical.
                return CreateForMouseAxis(aem.elementIndex == 0, parent);
            }

            // mouse wheel
            if (aem.elementType == Rewired.ControllerElementType.Axis && aem.elementIndex == 2)
            {
                return Instantiate(m_mouseWheelDir, parent).gameObject;
            }
        }

        var joy = aem.controllerMap as Rewired.JoystickMap;
        if (joy != null)
        {
            // Gamepad glyph templates are this component's children, matched by exact element
            // identifier name, and a copy of the match is returned.
            foreach (Transform child in transform)
            {
                if (child.name == aem.elementIdentifierName)
                {
                    return Instantiate(child.gameObject, parent);
                }
            }

            // With no matching template, control falls through to the generic key glyph below.
            Debug.Log("Missing controller glyph " + aem.elementIdentifierName);
        }

        // Keyboard keys, mouse elements not covered above and unmatched gamepad elements all end
        // up here.
        var key = Instantiate(m_key, parent).gameObject;
        key.GetComponentInChildren<Text>(true).text = aem.elementIdentifierName;
        return key;
    }

    /// <summary>
    /// Unlike the single-mapping overload, actions with no binding are skipped rather than returned
    /// as null, so the container may be empty with zero width.
    /// </summary>
    public GameObject CreateForCurrent(InputBase[] mapping, Transform parent)
    {
        var go = new GameObject("IconContainer", typeof(RectTransform));
        go.transform.SetParent(parent, true);
        var rt = go.rectTransform();
        rt.pivot = rt.anchorMin = rt.anchorMax = new Vector2(0f, 0.5f);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        var totalWidth = 0f;
        foreach (var mp in mapping)
        {
            var g = CreateForCurrent(mp, go.transform);
            if (g == null)
            {
                continue;
            }
            var rt2 = g.transform as RectTransform;
            // Each glyph is positioned at the running width plus its rect centre relative to its
            // pivot; a 40-wide glyph with a centred pivot has centre 0 and sits exactly at the
            // running width.
            rt2.localPosition = rt2.localPosition.WithX(totalWidth + rt2.rect.center.x);
            totalWidth += rt2.rect.width;
        }

        go.rectTransform().offsetMax = go.rectTransform().offsetMax.WithX(totalWidth);
        return go;
    }
}
