using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UnityExt
{
    public static void DestroyAllChildren(this Transform _parent)
    {
        foreach (Transform child in _parent)
        {
            Object.Destroy(child.gameObject);
        }
    }

    public static Vector2 WithX(this Vector2 _v, float _x) { return new Vector2(_x, _v.y); }

    public static Vector3 WithX(this Vector3 _v, float _x) { return new Vector3(_x, _v.y, _v.z); }

    public static Vector2 WithY(this Vector2 _v, float _y) { return new Vector2(_v.x, _y); }

    public static Vector3 WithY(this Vector3 _v, float _y) { return new Vector3(_v.x, _y, _v.z); }

    public static Color WithAlpha(this Color _c, float _alpha) { return new Color(_c.r, _c.g, _c.b, _alpha); }

    public static Vector3 xyz(this Vector4 _v) { return new Vector3(_v.x, _v.y, _v.z); }

    public static Vector2 xz(this Vector3 _v) { return new Vector2(_v.x, _v.z); }

    // Index of the largest (MaxDim) or smallest (MinDim) component: 0 x, 1 y, 2 z.
    public static int MaxDim(this Vector3 _v) { return _v.x >= _v.y ? (_v.x >= _v.z ? 0 : 2) : (_v.y >= _v.z ? 1 : 2); }

    public static int MinDim(this Vector3 _v) { return _v.x <= _v.y ? (_v.x <= _v.z ? 0 : 2) : (_v.y <= _v.z ? 1 : 2); }

    // 0xRRGGBB, opaque.
    public static Color NewColour(int _rgb)
    {
        return new Color32((byte)(_rgb >> 16), (byte)(_rgb >> 8), (byte)_rgb, 255);
    }

    public static RectTransform rectTransform(this GameObject _go) { return _go.transform as RectTransform; }

    // The icon's rect size: x its width, y its height.
    public static Vector2 GetIconWidth(this GameObject _go) { return _go.rectTransform().rect.size; }

    // The box around every renderer under the object; false when it has none.
    public static bool GetBounds(GameObject _go, ref Bounds _bounds)
    {
        Renderer[] renderers = _go.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (i == 0)
            {
                _bounds = renderers[i].bounds;
            }
            else
            {
                _bounds.Encapsulate(renderers[i].bounds);
            }
        }
        return renderers.Length > 0;
    }

    // False while keyboard input goes to a selected text field rather than to the game.
    public static bool GameHasFocus()
    {
        EventSystem es = EventSystem.current;
        GameObject selected = es != null ? es.currentSelectedGameObject : null;
        return selected == null || (selected.GetComponent<InputField>() == null && selected.GetComponent<TMP_InputField>() == null);
    }

    // The horizontal field of view in degrees for the camera's vertical one at the given aspect.
    public static float GetHorizontalFov(this Camera _camera, float _aspect)
    {
        return 2f * System.MathF.Atan(Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * _aspect) * Mathf.Rad2Deg;
    }

    public static void SetHorizontalFov(this Camera _camera, float _horizontalFov, float _aspect)
    {
        _camera.fieldOfView = 2f * System.MathF.Atan(Mathf.Tan(_horizontalFov * 0.5f * Mathf.Deg2Rad) / _aspect) * Mathf.Rad2Deg;
    }

    // "Root/Child/Grandchild".
    public static string GetPath(Transform _t)
    {
        return _t.parent == null ? _t.name : GetPath(_t.parent) + "/" + _t.name;
    }

    // The bool array stored as a string of 0s and 1s. Reading fills the array's existing slots only.
    public static void Prefs_GetBoolArray(string _key, bool[] _values)
    {
        string stored = PlayerPrefs.GetString(_key, string.Empty);
        for (int i = 0; i < _values.Length && i < stored.Length; i++)
        {
            _values[i] = stored[i] == '1';
        }
    }

    public static void Prefs_SetBoolArray(string _key, bool[] _values)
    {
        char[] chars = new char[_values.Length];
        for (int i = 0; i < _values.Length; i++)
        {
            chars[i] = _values[i] ? '1' : '0';
        }
        PlayerPrefs.SetString(_key, new string(chars));
    }

    // The UI graphics under a screen position, topmost first.
    public static List<RaycastResult> Raycast(GraphicRaycaster _raycaster, Vector3 _position)
    {
        List<RaycastResult> results = new List<RaycastResult>();
        _raycaster.Raycast(new PointerEventData(EventSystem.current) { position = _position }, results);
        return results;
    }

    // The rect given in _from's local space, as the rect around its corners in _to's local space.
    public static Rect Transform(this Rect _rect, Transform _from, Transform _to)
    {
        Rect result = default(Rect);
        for (int i = 0; i < 4; i++)
        {
            Vector3 p = _to.InverseTransformPoint(_from.TransformPoint(new Vector3(i < 2 ? _rect.xMin : _rect.xMax, i % 2 == 0 ? _rect.yMin : _rect.yMax)));
            result = i == 0 ? new Rect(p.x, p.y, 0f, 0f) : result.Union(new Rect(p.x, p.y, 0f, 0f));
        }
        return result;
    }

    public static Rect Union(this Rect _a, Rect _b)
    {
        float xMin = Mathf.Min(_a.xMin, _b.xMin), yMin = Mathf.Min(_a.yMin, _b.yMin);
        return new Rect(xMin, yMin, Mathf.Max(_a.xMax, _b.xMax) - xMin, Mathf.Max(_a.yMax, _b.yMax) - yMin);
    }
}
