using System;
using System.Globalization;
using I2.Loc;
using UnityEngine;

public static class StringExt
{
    // The text of a term such as "Category/Key". A term with no text gives the term itself when
    // _keyIfMissing is set, and an empty string otherwise (callers probe for terms that way).
    public static string Localized(this string _term, bool _keyIfMissing = true)
    {
        string text;
        if (string.IsNullOrEmpty(_term) || !LocalizationManager.TryGetTermTranslation(_term, out text) || text == null)
        {
            text = string.Empty;
        }
        return text.Length == 0 && _keyIfMissing ? _term ?? string.Empty : text;
    }

    // Dollars with the digit grouping of the localisation's locale, e.g. -1234 gives "-$1,234".
    public static string ToCash(this int _value)
    {
        CultureInfo culture;
        try
        {
            culture = CultureInfo.GetCultureInfo(ScriptLocalization.Calendar.LOCALE);
        }
        catch (CultureNotFoundException)
        {
            culture = CultureInfo.InvariantCulture;
        }
        return (_value < 0 ? "-$" : "$") + Math.Abs((long)_value).ToString("N0", culture);
    }

    public static string ToGB(this int _value) { return _value + " GB"; }

    public static string ToPercentage(this int _value) { return _value + "%"; }

    public static string ToCelsius(this int _value) { return _value + "\u00b0C"; }

    public static string ToHZ(this int _value) { return _value + " " + ScriptLocalization.ShopProp.Frequency_Unit; }

    public static string InBold(this string _text) { return "<b>" + _text + "</b>"; }

    public static string InColour(this string _text, Color _colour)
    {
        Color32 c = _colour;
        return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", c.r, c.g, c.b, c.a, _text);
    }
}
