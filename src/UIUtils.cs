using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class UIUtils
{
    // Fades the image's own colour alpha (not the canvas renderer's, which a later colour write
    // would undo) to 1 or 0 in real time, starting from its current alpha.
    public static void CrossFadeAlphaFixed(Image _image, bool _fadeIn, float _duration)
    {
        if (_image.isActiveAndEnabled)
        {
            _image.StartCoroutine(Fade(_image, _fadeIn ? 1f : 0f, _duration));
        }
        else
        {
            SetAlpha(_image, _fadeIn ? 1f : 0f);
        }
    }

    private static IEnumerator Fade(Image _image, float _to, float _duration)
    {
        float from = _image.color.a;
        for (float t = 0f; t < _duration; t += Time.unscaledDeltaTime)
        {
            SetAlpha(_image, Mathf.Lerp(from, _to, t / _duration));
            yield return null;
        }
        SetAlpha(_image, _to);
    }

    private static void SetAlpha(Image _image, float _alpha)
    {
        Color c = _image.color;
        c.a = _alpha;
        _image.color = c;
    }
}
