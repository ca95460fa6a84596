/*
 * Shows or hides the filter panel, and its blocker when one is set, on each click. Every toggle
 * then relabels the button with the number of active filters. Panel has to be assigned before the
 * first click or Refresh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The inventory's filter button: opens and closes the filter panel and shows how many filters are on.
public class SearchFiltersButton : MonoBehaviour
{
    public Text m_label;

    public Button Button { get; private set; }
    public SearchFiltersPanel Panel { get; set; }
    public Transform PanelBlocker { get; set; }

    void Awake()
    {
        Button = GetComponent<Button>();
        Button.onClick.AddListener(() => ShowPanel(!Panel.gameObject.activeSelf));
    }

    public void ShowPanel(bool show)
    {
        Panel.gameObject.SetActive(show);
        if (PanelBlocker)
        {
            PanelBlocker.gameObject.SetActive(show);
        }
        Refresh();
    }

    public void Refresh()
    {
        SearchFilters filters = Panel.SearchFilters;
        // Counts active category/value pairs across all categories. For example, two active values
        // in one category and one in another give 3, and the label then reads the localized text
        // followed by " (3)".
        int on = filters.Categories.Sum(c => filters.GetValues(c).Count(v => filters.IsActive(c, v)));
        if (m_label)
        {
            string text = "Inventory/Filters".Localized();
            m_label.text = on > 0 ? string.Format("{0} ({1})", text, on) : text;
        }
    }
}
