/*
 * Keeps a two-level map from category to value to an on/off flag. AddFiltersFromPartInstance
 * registers a part's type name and manufacturer as off entries so every value present can be
 * listed. SetActive and SetFiltersActiveAsIn switch entries, and IncludesPart tests a part against
 * them. A category whose values are all off restricts nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// The inventory's filters: values of each category ("Type", "Manufacturer") found on the parts,
// each on or off. A part passes when, in every category with a filter on, its value is on.
public class SearchFilters
{
    [Flags]
    public enum AddFiltersFlags
    {
        ActiveFilters = 1
    }

    private readonly Dictionary<string, Dictionary<string, bool>> m_filters = new Dictionary<string, Dictionary<string, bool>>();

    public bool ContainsActiveFilters => m_filters.Values.Any(x => x.ContainsValue(true));

    public IEnumerable<string> Categories => m_filters.Keys;

    public IEnumerable<string> GetValues(string category)
    {
        // Throws for a category that was never added; Categories lists the known ones.
        return m_filters[category].Keys;
    }

    public static string GetValue(PartInstance part, string category)
    {
        PartDesc desc = part.GetPart();
        // Any category other than "Type" reads the manufacturer.
        return category == "Type" ? desc.m_uiTypeName : desc.m_manufacturer;
    }

    public void Clear()
    {
        m_filters.Clear();
    }

    public bool IsActive(string category, string value)
    {
        return m_filters.TryGetValue(category, out var values) && values.TryGetValue(value, out bool on) && on;
    }

    public void SetActive(string category, string value, bool on)
    {
        if (!m_filters.TryGetValue(category, out var values))
        {
            m_filters[category] = values = new Dictionary<string, bool>();
        }
        values[value] = on;
    }

    public void AddFiltersFromPartInstance(PartInstance part)
    {
        foreach (string category in new[] { "Type", "Manufacturer" })
        {
            string value = GetValue(part, category);
            // A null or empty value gets no entry, and an entry already on is not switched off.
            if (!string.IsNullOrEmpty(value) && !IsActive(category, value))
            {
                SetActive(category, value, false);
            }
        }
    }

    // Copies the other's filters; with ActiveFilters only those that are on.
    public void AddFiltersFrom(SearchFilters other, AddFiltersFlags flags)
    {
        foreach (var category in other.m_filters)
        {
            // Without ActiveFilters every entry is copied with its state; with it, off entries are
            // skipped, so entries here are only ever set on.
            foreach (var value in category.Value.Where(x => x.Value || !flags.HasFlag(AddFiltersFlags.ActiveFilters)))
            {
                SetActive(category.Key, value.Key, value.Value);
            }
        }
    }

    public void SetFiltersActiveAsIn(SearchFilters other)
    {
        foreach (var category in m_filters)
        {
            // The keys are copied with ToList before values are reassigned, and only values
            // already listed here are touched, so the other's extra entries are ignored.
            foreach (string value in category.Value.Keys.ToList())
            {
                category.Value[value] = other.IsActive(category.Key, value);
            }
        }
    }

    public bool IncludesPart(PartInstance part)
    {
        // Example: with Type's GPU on and every manufacturer off, any GPU passes whatever its
        // maker and a CPU fails; with nothing on, every part passes.
        return m_filters.All(x => !x.Value.ContainsValue(true) || IsActive(x.Key, GetValue(part, x.Key)));
    }
}
