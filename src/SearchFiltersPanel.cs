/*
 * Keeps the parts passed to DisplayFilters and the set of expanded categories, and rebuilds the
 * whole list from SearchFilters whenever either changes. A collapsed category shows only its
 * header; an expanded one also lists its values in sorted order, each with a part count. Switching
 * a value writes it back to SearchFilters and raises onFiltersChanged, but the panel does not
 * rebuild then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The drop-down list of the inventory's filters: a button per category (named after it) opens it,
// and a toggle per value (named "category/value", with the number of parts) switches it.
public class SearchFiltersPanel : MonoBehaviour
{
    public Button m_categoryPrefab;
    public Toggle m_filterPrefab;
    public Transform m_content;
    public ScrollRect m_scroll;
    public UnityEvent onFiltersChanged = new UnityEvent();
    private List<PartInstance> m_parts = new List<PartInstance>();
    /// <summary>
    /// Holds category strings. A header click flips membership and CollapseAllCategories empties
    /// the set; both then rebuild.
    /// </summary>
    private HashSet<string> m_expanded = new HashSet<string>();

    public SearchFilters SearchFilters { get; } = new SearchFilters();

    public void DisplayFilters(IEnumerable<PartInstance> parts)
    {
        m_parts = parts.ToList();
        Rebuild();
    }

    public void CollapseAllCategories()
    {
        m_expanded.Clear();
        Rebuild();
    }

    public void ScrollToTop()
    {
        if (m_scroll)
        {
            m_scroll.verticalNormalizedPosition = 1f;
        }
    }

    private void Rebuild()
    {
        // Destroy takes effect at the end of the frame, so the old rows are still children while
        // the new ones are appended after them.
        foreach (Transform child in m_content)
        {
            Destroy(child.gameObject);
        }
        foreach (string category in SearchFilters.Categories.ToList())
        {
            Button header = Instantiate(m_categoryPrefab, m_content);
            header.name = category;
            header.GetComponentInChildren<Text>(true).text = category;
            header.onClick.AddListener(() =>
            {
                // Remove returns false when the category was collapsed, so a single click expands
                // or collapses it.
                if (!m_expanded.Remove(category))
                {
                    m_expanded.Add(category);
                }
                Rebuild();
            });
            if (!m_expanded.Contains(category))
            {
                continue;
            }
            foreach (string value in SearchFilters.GetValues(category).OrderBy(x => x).ToList())
            {
                Toggle toggle = Instantiate(m_filterPrefab, m_content);
                toggle.name = category + "/" + value;
                // The count is of held parts whose value for this category equals this value.
                // Three such parts show "value (3)".
                toggle.GetComponentInChildren<Text>(true).text = string.Format("{0} ({1})", value, m_parts.Count(x => SearchFilters.GetValue(x, category) == value));
                toggle.isOn = SearchFilters.IsActive(category, value);
                toggle.onValueChanged.AddListener(on =>
                {
                    SearchFilters.SetActive(category, value, on);
                    onFiltersChanged.Invoke();
                });
            }
        }
    }
}
