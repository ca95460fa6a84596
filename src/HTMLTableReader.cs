/*
 * Turns the first HTML table of a text asset into typed records. The constructor cuts out the
 * table and uses regular expressions to split it into rows of cleaned cell text. ReadAll then
 * walks every row after the header, creates a T for each keyed row, and hands each header name and
 * cell to ImportProp. The cursor fields m_row and m_column are shared by NextRow, GetColumn and
 * Describe, so error messages name the cell being imported. GetContents and GetContentsArray build
 * a fresh reader on each call. The static Get*FromString helpers parse one cell, log on bad input
 * and return a fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

// Reads the first table of an HTML file. Row 0 is the header (column names); each later row is a
// record. Cells are the text inside td/th with tags stripped, entities decoded and ends trimmed;
// rows with no text at all are dropped.
public class HTMLTableReader
{
    /// <summary>
    /// A row runs from a &lt;tr followed by a space or '&gt;' to the next row start, the table end
    /// or the text end, so a missing &lt;/tr&gt; still splits rows;
    /// '&lt;tr&gt;&lt;td&gt;a&lt;tr&gt;&lt;td&gt;b' gives two rows. The [\s&gt;] keeps a tag such
    /// as &lt;track&gt; from counting.
    /// </summary>
    private static readonly Regex s_row = new Regex(@"<tr[\s>].*?(?=<tr[\s>]|</table|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    /// <summary>
    /// A cell runs to the next &lt;th or &lt;td or to the row end, carrying closing tags that
    /// CellText strips; &lt;thead&gt; does not match, since its 'e' is neither a space nor '&gt;'.
    /// </summary>
    private static readonly Regex s_cell = new Regex(@"<t[hd][\s>].*?(?=<t[hd][\s>]|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    /// <summary>
    /// Applied before other tags are removed, so line breaks survive as '\n'.
    /// </summary>
    private static readonly Regex s_break = new Regex(@"<br\s*/?>", RegexOptions.IgnoreCase);
    private static readonly Regex s_tag = new Regex(@"<[^>]*>");

    private readonly string m_name;
    private readonly List<string[]> m_rows = new List<string[]>();
    /// <summary>
    /// Index into m_rows, where 0 is the header, so NextRow must run before the first record is
    /// read.
    /// </summary>
    private int m_row;
    /// <summary>
    /// Stays -1 while no column is being imported; Describe adds the column only when this is 0 or
    /// more.
    /// </summary>
    private int m_column = -1;

    public HTMLTableReader(TextAsset _asset)
    {
        m_name = _asset.name;
        string text = _asset.text ?? string.Empty;
        int start = text.IndexOf("<table", StringComparison.OrdinalIgnoreCase);
        int end = start < 0 ? -1 : text.IndexOf("</table", start, StringComparison.OrdinalIgnoreCase);
        // With no table the reader keeps no rows, and every later read sees an empty table.
        if (start < 0)
        {
            Debug.LogErrorFormat("No table in {0}", m_name);
            return;
        }
        // An unclosed table runs to the end of the text.
        text = end < 0 ? text.Substring(start) : text.Substring(start, end - start);
        foreach (Match row in s_row.Matches(text))
        {
            string[] cells = s_cell.Matches(row.Value).Select(x => CellText(x.Value)).ToArray();
            // A row with no cells also fails this test; row numbers in Describe count only the
            // rows kept.
            if (cells.Any(x => x.Length > 0))
            {
                m_rows.Add(cells);
            }
        }
    }

    private static string CellText(string _html)
    {
        string text = s_tag.Replace(s_break.Replace(_html, "\n"), string.Empty);
        // Inner non-breaking spaces become plain spaces: '<td>A&nbsp;B<br/>C</td>' gives 'A B\nC'.
        return WebUtility.HtmlDecode(text).Replace('\u00a0', ' ').Trim();
    }

    public bool NextRow()
    {
        // Returns false and leaves the cursor where it is once no row follows; with only a header,
        // or no rows, it never advances.
        if (m_row + 1 >= m_rows.Count)
        {
            return false;
        }
        m_row++;
        return true;
    }

    public string GetColumn(int _index)
    {
        string[] row = m_row < m_rows.Count ? m_rows[m_row] : null;
        // Short rows and bad indices read as an empty string, so a row with fewer cells than the
        // header imports blanks.
        return row != null && _index >= 0 && _index < row.Length ? row[_index] : string.Empty;
    }

    // Where the reader is, for error messages: table, row, key and the column being imported.
    public string Describe()
    {
        string where = string.Format("{0} row {1} ({2})", m_name, m_row, GetColumn(0));
        // Gives for example "Parts row 3 (cpu_a) column 2 'Speed'". The header lookup stays in
        // range because ReadAll only sets m_column below the header length.
        return m_column < 0 ? where : where + string.Format(" column {0} '{1}'", m_column, m_rows[0][m_column]);
    }

    /// <summary>
    /// Lazy: each step moves the shared cursor, so one reader gives one pass.
    /// </summary>
    private IEnumerable<KeyValuePair<string, T>> ReadAll<T>() where T : HTMLTableReadable, new()
    {
        string[] header = m_rows.Count > 0 ? m_rows[0] : new string[0];
        while (NextRow())
        {
            string key = GetColumn(0);
            if (key.Length == 0)
            {
                // A row with a blank first cell is skipped with no warning and no T created.
                continue;
            }
            T item = new T();
            for (m_column = 0; m_column < header.Length; m_column++)
            {
                string value = GetColumn(m_column);
                // Describe is passed as a delegate, so the location is built only if something
                // logs, and it reflects m_column at that moment. Column 0, the key, is offered to
                // ImportProp but never warned about, and neither is a blank cell.
                if (!item.ImportProp(header[m_column], value, Describe) && m_column > 0 && value.Length > 0)
                {
                    Debug.LogWarningFormat("{0} did not take column '{1}' at {2}", typeof(T).Name, header[m_column], Describe());
                }
            }
            // Reset before yielding, so a Describe made while the caller handles the item names
            // only the row.
            m_column = -1;
            yield return new KeyValuePair<string, T>(key, item);
        }
    }

    public static Dictionary<string, T> GetContents<T>(TextAsset _asset) where T : HTMLTableReadable, new()
    {
        Dictionary<string, T> contents = new Dictionary<string, T>();
        GetContents(_asset, contents);
        return contents;
    }

    // Adds one entry per row, keyed by the row's first column; a key already present keeps its entry.
    public static void GetContents<T>(TextAsset _asset, Dictionary<string, T> _into) where T : HTMLTableReadable, new()
    {
        foreach (KeyValuePair<string, T> row in new HTMLTableReader(_asset).ReadAll<T>())
        {
            // Entries already in _into before the call also count as duplicates, so filling one
            // dictionary from several tables keeps the earliest entry.
            if (!_into.TryAdd(row.Key, row.Value))
            {
                Debug.LogWarningFormat("Duplicate id '{0}' in {1}", row.Key, _asset.name);
            }
        }
    }

    public static T[] GetContentsArray<T>(TextAsset _asset) where T : HTMLTableReadable, new()
    {
        // Keeps every keyed row in table order, duplicates included; the keys are dropped.
        return new HTMLTableReader(_asset).ReadAll<T>().Select(x => x.Value).ToArray();
    }

    // A blank cell reads as 0; anything else that is not a number is an error.
    private static double GetNumber(GetString _errorStack, string _value)
    {
        double result = 0;
        // '%' is only stripped, not divided: '50%' reads as 50. Commas are thousands separators
        // under the invariant culture, so '1,200' reads as 1200. A failed parse leaves result at
        // 0, which is returned.
        if (!string.IsNullOrEmpty(_value) && !double.TryParse(_value.TrimEnd('%'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
        {
            Debug.LogErrorFormat("'{0}' is not a number at {1}", _value, _errorStack());
        }
        return result;
    }

    public static int GetIntFromString(GetString _errorStack, string _value)
    {
        double result = GetNumber(_errorStack, _value);
        // '2.5' logs and returns 2; the cast truncates toward zero, so '-2.5' gives -2.
        if (result != Math.Floor(result))
        {
            Debug.LogErrorFormat("'{0}' is not a whole number at {1}", _value, _errorStack());
        }
        return (int)result;
    }

    public static float GetFloatFromString(GetString _errorStack, string _value)
    {
        return (float)GetNumber(_errorStack, _value);
    }

    public static bool GetBoolFromString(GetString _errorStack, string _value)
    {
        // Compared after trimming and lower-casing, so ' Yes ' is true; null counts as blank and
        // gives false.
        switch ((_value ?? string.Empty).Trim().ToLowerInvariant())
        {
            case "true": case "yes": case "y": case "x": case "1":
                return true;
            case "false": case "no": case "n": case "0": case "":
                return false;
        }
        Debug.LogErrorFormat("'{0}' is not a yes/no value at {1}", _value, _errorStack());
        return false;
    }

    // The index of the name that matches, ignoring case; a blank cell gives 0, an unknown name 0 and an error.
    public static int GetEnumFromString(GetString _errorStack, string[] _names, string _value)
    {
        // The value is trimmed and compared without case; if two names match, the first wins.
        int index = Array.FindIndex(_names, x => string.Equals(x, _value?.Trim(), StringComparison.OrdinalIgnoreCase));
        if (index < 0 && !string.IsNullOrEmpty(_value))
        {
            Debug.LogErrorFormat("Unknown value '{0}' (expected one of {1}) at {2}", _value, string.Join(", ", _names), _errorStack());
        }
        return Math.Max(index, 0);
    }

    // "#RRGGBB" or "#RRGGBBAA" (the '#' is optional), or 3 or 4 comma-separated components in 0-1.
    public static Color GetColorFromString(GetString _errorStack, string _value)
    {
        string text = (_value ?? string.Empty).Trim().TrimStart('#');
        uint rgba;
        // Hex is tried first. A comma always fails the hex parse, so a 6-character list such as
        // '1,1,.5' falls through to the split.
        if ((text.Length == 6 || text.Length == 8) && uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
        {
            // Six digits get an opaque alpha byte: 'FF8000' becomes 0xFF8000FF, giving r 255, g
            // 128, b 0, a 255.
            rgba = text.Length == 6 ? rgba << 8 | 0xff : rgba;
            return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
        }
        string[] parts = text.Split(',');
        if (parts.Length == 3 || parts.Length == 4)
        {
            // A bad component logs through GetFloatFromString and reads as 0, but a colour is
            // still returned; '1, 0.5, 0' gives r 1, g 0.5, b 0, a 1.
            float[] c = parts.Select(x => GetFloatFromString(_errorStack, x.Trim())).ToArray();
            return new Color(c[0], c[1], c[2], parts.Length == 4 ? c[3] : 1f);
        }
        Debug.LogErrorFormat("'{0}' is not a colour at {1}", _value, _errorStack());
        return Color.white;
    }
}
