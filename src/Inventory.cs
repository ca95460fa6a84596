/*
 * Lists the player's owned parts in a scrolling grid, grouped into three category sets (parts,
 * water cooling, peripherals) that map to tabs 0, 1 and 2. The list is narrowed by category, case
 * fit, job, search text and search filters. SetCategory or a category button picks the category
 * and calls ConstructInventory, which fills m_itemsPendingCreation; the CoCreateItems coroutine
 * started in OnEnable then turns that queue into displays, five per frame. ShowInventory sets the
 * case or peripheral-slot context that the filters and buttons read. Selling removes parts through
 * CareerStatus and rebuilds the list.
 */
using PCBS;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour
{
    public GameObject inventory;
    public event Action m_onChangeCategory;

    public InventoryPanelSwitcher m_panelSwitcher;

    public Transform categories;
    public Button categoryButtonPrefab;

    /// <summary>
    /// Filled by ConstructInventory and consumed by CoCreateItems. m_nextItemToCreate indexes the
    /// next part to instantiate, and UpdateInventory resets it to 0 whenever the queue is
    /// non-empty.
    /// </summary>
    List<PartInstance> m_itemsPendingCreation = new List<PartInstance>();
    int m_nextItemToCreate;

    /// <summary>
    /// True only when the context case has a job, the category is not CaseParts, and at least one
    /// queued part carries that job ID. The value is passed to every ItemDisplay.Init.
    /// </summary>
    bool m_anyJobItems;

    public ScrollRect m_itemList;
    public GameObject itemDisplayPrefab;
    List<GameObject> displayItems = new List<GameObject>();
    
    public GameObject m_itemInfo;

    public Toggle caseSpecificOnly;        
    public InputField searchBar;

    public SearchFiltersButton m_searchFiltersButton;
    public SearchFiltersPanel m_searchFiltersPanel;
    public Transform m_searchFiltersPanelBlocker;

    public Button m_sellAllBrokenButton;

    public Text message;

    public Image m_infoImage;
    public Text m_infoText;
    public Button m_infoSell;
    public Text m_infoPrice;

    public TabContainer m_tabs;

    /// <summary>
    /// Cell height for categories that PartDesc.ReducedHeightInInventory flags; every other
    /// category uses the height read from the grid in Awake.
    /// </summary>
    public float m_cablesItemHeight;
    public bool EverInteractedWithPanelSwitcher { get; set; }

    /// <summary>
    /// Captured once in Awake. ConstructInventory resizes cells only while this is positive.
    /// </summary>
    float m_defaultItemHeight;
    /// <summary>
    /// Set by ShowInventory and null when the inventory is opened without a case; it drives
    /// case-fit filtering, job filtering and the CaseParts button.
    /// </summary>
    Case m_forCase;
    PeripheralSlot m_forPeripheralSlot;
    /// <summary>
    /// The remembered category persists while the object is inactive, so OnEnable can reapply it.
    /// </summary>
    PartDesc.ShopCategory m_currentCategory = PartDesc.ShopCategory.All;

    /// <summary>
    /// The first entry of each set is the default picked by OnParts, OnWaterCooling and
    /// OnPeripherals.
    /// </summary>
    static PartDesc.ShopCategory[] s_partCategories = {
        PartDesc.ShopCategory.All,
        PartDesc.ShopCategory.Misc,
        PartDesc.ShopCategory.CPU,
        PartDesc.ShopCategory.Cooling,
        PartDesc.ShopCategory.Motherboard,
        PartDesc.ShopCategory.Memory,
        PartDesc.ShopCategory.GPU,
        PartDesc.ShopCategory.Storage,
        PartDesc.ShopCategory.PSU,
        PartDesc.ShopCategory.Cables,
        PartDesc.ShopCategory.Case,
        PartDesc.ShopCategory.CaseCooling,
        PartDesc.ShopCategory.CaseParts,
    };

    static PartDesc.ShopCategory[] s_waterCategories = {
        PartDesc.ShopCategory.Radiators,
        PartDesc.ShopCategory.Reservoir,
        PartDesc.ShopCategory.CPUBlock,
        PartDesc.ShopCategory.WaterCooledGPU,
        PartDesc.ShopCategory.Pipes,
        PartDesc.ShopCategory.PipeConnectors,
        PartDesc.ShopCategory.Coolant,
    };

    /// <summary>
    /// Built once when the class initializes, so Monitors appears only if IsMonitorSwapActive was
    /// already true at that moment.
    /// </summary>
    static PartDesc.ShopCategory[] s_peripheralCategories = GetPeripheralCategories();

    static PartDesc.ShopCategory[] GetPeripheralCategories()
    {
        var categories = new List<PartDesc.ShopCategory>();

        if (WorkshopManager.IsMonitorSwapActive)
            categories.Add(PartDesc.ShopCategory.Monitors);

        categories.Add(PartDesc.ShopCategory.Keyboards);
        categories.Add(PartDesc.ShopCategory.Mice);
        categories.Add(PartDesc.ShopCategory.MousePads);
        categories.Add(PartDesc.ShopCategory.Headsets);

        return categories.ToArray();
    }

    /// <summary>
    /// CategoryButtonClicked indexes this array by button sibling index, so its order must match
    /// the order in which InitCategories creates buttons.
    /// </summary>
    PartDesc.ShopCategory[] m_currentCategories;

    private void Awake()
    {
        //init the current categories to be the etin model, unless you're re-entering the app through the water cooling page
        m_currentCategories = s_partCategories;
        m_currentCategory = m_currentCategories[0];

        var list = m_itemList.content.GetComponent<GridLayoutGroup>();
        m_defaultItemHeight = list.cellSize.y;
        searchBar.text = string.Empty;

        // The fit-to-case toggle starts on only in free build.
        caseSpecificOnly.isOn = GameController.Get().m_gameMode == GameMode.FREEBUILD;
        // Toggle and filter-panel changes rebuild the filter list. Typing does not, so the offered
        // filters depend on category and fit, not on the search text.
        caseSpecificOnly.onValueChanged.AddListener(x => ConstructInventory(true));
        searchBar.onValueChanged.AddListener(x => ConstructInventory(false));
        m_searchFiltersPanel.onFiltersChanged.AddListener(() => ConstructInventory(true));
        m_searchFiltersButton.Panel = m_searchFiltersPanel;
        m_searchFiltersButton.PanelBlocker = m_searchFiltersPanelBlocker;

        m_tabs.InitTabs();
        HideInventory();
    }

    public void SetDefaultCategory()
    {
        SetCategory(s_partCategories[0]);
    }

    private void OnEnable()
    {
        // Started on every enable; it never ends by itself and yields once per frame.
        StartCoroutine(CoCreateItems());
        if (GameController.Get().m_gameMode == GameMode.FREEBUILD)
        {
            m_tabs.SetAllTabsVisible(visibility: true);
        }
        else
        {
            // Outside free build, each unlocked extra tab is shown, and the parts tab becomes
            // visible only if at least one of them was. The non-short-circuit |= still calls the
            // peripheral check when water already succeeded.
            var activatedTab = TryActivateInventoryTab(PartDesc.ShopID.WaterShop);
            if (WorkshopManager.IsSwapActive)
                activatedTab |= TryActivateInventoryTab(PartDesc.ShopID.PeripheralShop);

            if (activatedTab)
                m_tabs.SetTabVisible(PartDesc.ShopID.PartsShop, true);
        }
        // Reapplies the remembered category now that the object is active, which also builds the
        // list.
        SetCategory(m_currentCategory);
    }

    bool TryActivateInventoryTab(PartDesc.ShopID tab)
    {
        var activatedTab = false;
        if (CareerStatus.IsInventoryTabUnlocked(tab))
        {
            m_tabs.SetTabVisible(tab, visibility: true);
            activatedTab = true;
        }
        return activatedTab;
    }

    public void SetCategory(PartDesc.ShopCategory category)
    {
        // The event fires before the field changes, and only for a real change.
        if (m_currentCategory != category && m_onChangeCategory != null)
            m_onChangeCategory();

        m_currentCategory = category;

        //exit early if the object is inactive
        if (!gameObject.activeInHierarchy)
            return;

        //init the current categories to be the etin model, unless you're re-entering the app through the water cooling page
        if (Array.IndexOf(s_partCategories, category) != -1)
        {
            m_currentCategories = s_partCategories;
            m_tabs.SetCurrent(0);
        }
        else if (Array.IndexOf(s_waterCategories, category) != -1)
        {
            m_currentCategories = s_waterCategories;
            m_tabs.SetCurrent(1);
        }
        else if (Array.IndexOf(s_peripheralCategories, category) != -1)
        {
            m_currentCategories = s_peripheralCategories;
            m_tabs.SetCurrent(2);
        }
        else if (category == PartDesc.ShopCategory.None)
            m_currentCategories = new PartDesc.ShopCategory[0];

        InitCategories();
        ConstructInventory(true);
        m_searchFiltersPanel.ScrollToTop();
    }

    /// <summary>
    /// The toggle sits in controller navigation between the search input above and an element
    /// below. This relinks its neighbours so they point at the toggle when it is shown and skip
    /// past it when it is hidden. Example: with enable false, the input's down link goes straight
    /// to inputBottom.
    /// </summary>
    void SetCaseSpecificOnlyEnabled(bool enable)
    {
        caseSpecificOnly.gameObject.SetActive(enable);

        //set the navigation for the toggle to go onto or off of the button
        Selectable inputTop = caseSpecificOnly.navigation.selectOnUp; //toggle is always below input
        Selectable inputBottom = caseSpecificOnly.navigation.selectOnDown;
        if (inputTop != null)
        {
            Navigation nav = inputTop.navigation;
            nav.selectOnDown = enable ? caseSpecificOnly : inputBottom;
            inputTop.navigation = nav;
        }
        // The filters button gets the same down link as the input.
        if (m_searchFiltersButton != null)
        {
            var nav = m_searchFiltersButton.Button.navigation;
            nav.selectOnDown = enable ? caseSpecificOnly : inputBottom;
            m_searchFiltersButton.Button.navigation = nav;
        }
        if (inputBottom != null)
        {
            Navigation nav = inputBottom.navigation;
            nav.selectOnUp = enable ? caseSpecificOnly : inputTop;
            inputBottom.navigation = nav;
        }
    }

    public bool IsInContext
    {
        // Unity object truthiness: true when either a case or a live peripheral slot was supplied.
        get { return m_forCase || m_forPeripheralSlot; }
    }

    public void ShowInventory(Case forComputer, PeripheralSlot forPeripheralSlot)
    {
        m_forCase = forComputer;
        m_forPeripheralSlot = forPeripheralSlot;

        SetCaseSpecificOnlyEnabled(forComputer != null);

        bool bClear = false;
        // The panel switcher is active only in the listed game modes; NOT_SET and any other mode
        // hide it.
        switch (GameController.instance.m_gameMode)
        {
            case GameMode.CAREER:
            case GameMode.FREEBUILD:
            case GameMode.HOW_TO_BUILD_A_PC:
            case GameMode.DLC_ITSUPPORT:
                bClear = true;
                break;

            case GameMode.NOT_SET:
            default:
                bClear = false;
                break;
        }

        m_panelSwitcher.ShowPanel(InventoryPanelSwitcher.Panel.Inventory);
        m_panelSwitcher.gameObject.SetActive(bClear);

        inventory.SetActive(true);

        // Peripheral items cannot be picked for a case, so that tab is hidden.
        if (forComputer != null) {
            m_tabs.SetTabVisible(PartDesc.ShopID.PeripheralShop, false);
        }

        // With a peripheral slot every tab is hidden, leaving only the slot's category button
        // reachable.
        if(m_forPeripheralSlot)
        {
            WorkshopUI.m_inventory.m_tabs.SetAllTabsVisible(false);
        }

        var visibleTabs = m_tabs.VisibleTabs();
        // A lone parts tab is hidden as well, since there is nothing to switch to.
        if (visibleTabs.Length == 1 && visibleTabs.Contains(PartDesc.ShopID.PartsShop))
        {
            m_tabs.SetTabVisible(PartDesc.ShopID.PartsShop, false);
        }

        // false keeps the current search filters as they are.
        ConstructInventory(false);
    }

    public void HideInventory()
    {
        m_searchFiltersButton.ShowPanel(false);
        inventory.SetActive(false);
        for (int i = 0; i < displayItems.Count; i++)
            Destroy(displayItems[i]);
        displayItems.Clear();
    }

    void ShowInventoryPage(bool visible)
    {
        m_itemList.gameObject.SetActive(visible);
        m_itemInfo.SetActive(!visible);
    }

    /// <summary>
    /// Builds the queue through a fixed order of filters: category, fit and job, then excluded part
    /// types, search text and active filters. The two empty-result flags are taken between these
    /// steps, so UpdateInventory can report which stage emptied the list. parts stays a lazy LINQ
    /// chain, so each Any or Count re-runs the filters up to that point.
    /// </summary>
    public void ConstructInventory(bool refreshSearchFilters)
    {
        ShowInventoryPage(true);
        m_itemList.verticalNormalizedPosition = 1.0f;
        m_sellAllBrokenButton.gameObject.SetActive(false);

        //Hide search filters panel if we're in search all mode
        if (m_currentCategory == PartDesc.ShopCategory.None)
        {
            // Returns before ClearItems and the queue, so only the filter panel is touched.
            if (refreshSearchFilters)
            {
                m_searchFiltersPanel.SearchFilters.Clear();
                m_searchFiltersPanel.DisplayFilters(new PartInstance[0]);
                m_searchFiltersButton.Refresh();
            }
            return;
        }

        if (m_defaultItemHeight > 0.0f)
        {
            m_itemList.content.GetComponent<GridLayoutGroup>().cellSize = m_itemList.content
                .GetComponent<GridLayoutGroup>().cellSize.WithY(PartDesc.ReducedHeightInInventory(m_currentCategory) ? m_cablesItemHeight : m_defaultItemHeight);
        }

        string searchTerm = searchBar.text;
        ClearItems();
        IEnumerable<PartInstance> parts = null;
        // Peripherals come from a separate inventory. The sell-all-broken button appears only for
        // the main inventory and only if some part there is broken.
        if (s_peripheralCategories.Contains(m_currentCategory))
        {
            parts = CareerStatus.Get().GetPeripheralInventory();
        }
        else
        {
            parts = CareerStatus.Get().GetInventory();
            m_sellAllBrokenButton.gameObject.SetActive(parts.Any(x => x.IsBroken()));
        }

        if (m_currentCategory != PartDesc.ShopCategory.All)
        {
            // For CaseParts on a case with a job, parts of that job also pass, whatever their
            // category.
            if (m_currentCategory == PartDesc.ShopCategory.CaseParts && m_forCase != null && m_forCase.m_computer.m_status.jobID != 0)
                parts = parts.Where(x => x.GetPart().m_shopCategory == m_currentCategory || x.GetJobId() == m_forCase.m_computer.m_status.jobID);
            else
                if (s_peripheralCategories.Contains(m_currentCategory))
            {
                parts = parts.Where(x => x.GetPart().m_shopCategory == m_currentCategory && IsPeripheralCompatible(x));
            }
            else
            { 
                parts = parts.Where(x => x.GetPart().m_shopCategory == m_currentCategory);
            }
        }
        else {
            // The All category still excludes Misc parts.
            parts = parts.Where(x => x.GetPart().m_shopCategory != PartDesc.ShopCategory.Misc);
        }

        // Taken before fit filtering, so it means the category itself is empty.
        m_noneOfType = !parts.Any();

        //do the compatibility after selecting category
        if (caseSpecificOnly.isOn && m_forCase != null)
        {
            // The reason text that GetCompatiblity writes through the ref is not read here.
            string idontcare = null;
            // In CaseParts any part tagged with a job passes; untagged parts must be compatible.
            if (m_currentCategory == PartDesc.ShopCategory.CaseParts)
                parts = parts.Where(x => x.GetJobId() != 0 || m_forCase.GetCompatiblity(x.GetPart(), ref idontcare) == Compatibility.COMPATIBLE);
            else
            {
                // add compatible parts for active jobs at top of list, other parts after
                if (m_forCase.m_computer.m_status.jobID != 0)
                {
                    // Example: with case job 7, if any part carries job 7 only those remain;
                    // otherwise only parts with no job remain. Either way the result must then be
                    // compatible with the case.
                    var jobParts = parts.Where(x => x.GetJobId() == m_forCase.m_computer.m_status.jobID);
                    if (jobParts.Count() != 0)
                        parts = jobParts;
                    else
                        parts = parts.Where(x => x.GetJobId() == 0);
                }
                else
                    parts = parts.Where(x => x.GetJobId() == 0);

                parts = parts.Where(x => m_forCase.GetCompatiblity(x.GetPart(), ref idontcare) == Compatibility.COMPATIBLE);
            }
        }

        // Set after fit filtering but before search, so a true value means nothing fits this PC.
        m_noneAfterFitsPC = !parts.Any();

        // Programs and tool upgrades are removed after both flags were taken, so they still count
        // toward them.
        parts = parts.Where(x => x.GetPart().m_type != PartDesc.Type.PROGRAM && x.GetPart().m_type != PartDesc.Type.TOOL_UPGRADE);

        // refresh list of search filters based on parts currently in the inventory
        if (refreshSearchFilters)
        {
            // Active filter states are copied before the list is cleared, then restored once
            // filters are rebuilt from the current parts. This happens before the search text is
            // applied, so searching does not shrink the filter list.
            var activeFilters = new SearchFilters();
            activeFilters.AddFiltersFrom(m_searchFiltersPanel.SearchFilters, SearchFilters.AddFiltersFlags.ActiveFilters);
            m_searchFiltersPanel.SearchFilters.Clear();

            foreach (var pi in parts)
                m_searchFiltersPanel.SearchFilters.AddFiltersFromPartInstance(pi);

            // restore active status of filters from before updating
            m_searchFiltersPanel.SearchFilters.SetFiltersActiveAsIn(activeFilters);

            m_searchFiltersPanel.DisplayFilters(parts);
            m_searchFiltersButton.Refresh();
        }

        if (searchTerm.Length > 0)
        {
            parts = parts.Where(x => x.GetPart().MatchSearch(searchTerm));
        }

        // filter out parts not in active search categories
        if (m_searchFiltersPanel.SearchFilters.ContainsActiveFilters)
        {
            parts = parts.Where(x => m_searchFiltersPanel.SearchFilters.IncludesPart(x));
        }

        // AddRange evaluates the whole chain once. ClearItems emptied the queue, so it holds only
        // this result.
        m_itemsPendingCreation.AddRange(parts);

        UpdateInventory(m_currentCategory);
    }

    public void ClearItems()
    {
        // Deactivation hides each child at once, because Destroy only takes effect later in the
        // frame.
        foreach (Transform child in m_itemList.content)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
        m_itemsPendingCreation.Clear();
        displayItems.Clear();
    }

    public bool IsPeripheralCompatible(PartInstance part)
    {
        var compatible = true;
        if (m_forPeripheralSlot)
            compatible = m_forPeripheralSlot.IsCompatible(part);

        return compatible;
    }

    public void UpdateInventory(PartDesc.ShopCategory type)
    {
        // Messages are chosen by priority: parts queued clears the message; otherwise the earliest
        // stage that left nothing wins (empty category, then no fit), and otherwise the search
        // text is blamed.
        if (m_itemsPendingCreation.Count > 0)
        {
            message.text = string.Empty;
            m_anyJobItems = false;
            if(m_forCase != null && m_forCase.m_computer.m_status.jobID != 0 && m_currentCategory != PartDesc.ShopCategory.CaseParts)
            {
                m_anyJobItems = m_itemsPendingCreation.Any(x => x.GetJobId() == m_forCase.m_computer.m_status.jobID);
            }
            // Resetting the index makes CoCreateItems treat the next frame's items as a first
            // batch.
            m_nextItemToCreate = 0;
        }
        else if (m_noneOfType)
        {
            message.text = I2.Loc.ScriptLocalization.Inventory.No_Items;
        }
        else if (m_noneAfterFitsPC)
        {
            message.text = I2.Loc.ScriptLocalization.Inventory.No_Items_Fit;
        }
        else
        {
            message.text = string.Format(I2.Loc.ScriptLocalization.Inventory.No_Items_Search, searchBar.text);
        }
    }

    IEnumerator CoCreateItems()
    {
        var contentNavigation = m_itemList.content.GetComponent<CustomNavigation>();
        while (true)
        {
            // Each frame creates up to five displays. Example with 12 queued: frame 1 builds 0–4
            // (first batch), frame 2 builds 5–9, frame 3 builds 10–11 (last batch). After that the
            // index equals the count and nothing happens. With five or fewer items both flags are
            // true, and the first-batch selection wins over the navigation update.
            bool isFirstBatch = m_itemsPendingCreation.Count > 0 && m_nextItemToCreate == 0;
            int stopAtItem = Mathf.Min(m_nextItemToCreate + 5, m_itemsPendingCreation.Count);
            // Requires at least one item created this frame, so an idle frame never counts as the
            // last batch.
            bool isLastBatch = stopAtItem == m_itemsPendingCreation.Count && m_nextItemToCreate < stopAtItem;
            for (; m_nextItemToCreate < stopAtItem; m_nextItemToCreate++)
            {
                GameObject newItem = Instantiate(itemDisplayPrefab, m_itemList.content);
                displayItems.Add(newItem);
                var display = newItem.GetComponent<ItemDisplay>();
                display.Init(m_itemsPendingCreation[m_nextItemToCreate], m_forCase, m_anyJobItems, m_forPeripheralSlot);
            }
            if (isFirstBatch || isLastBatch)
            {
                if (contentNavigation != null)
                {
                    if (isFirstBatch)
                        contentNavigation.OnSelect(new BaseEventData(EventSystem.current));
                    else
                        contentNavigation.UpdateNavigation();
                }
            }
            yield return null;
        }
    }

    void InitCategories()
    {
        // One button is created per category, in array order. Hidden buttons still take a sibling
        // index, which keeps CategoryButtonClicked's index mapping aligned.
        categories.DestroyAllChildren();

        foreach (PartDesc.ShopCategory cat in m_currentCategories)
        {
            var button = Instantiate(categoryButtonPrefab, categories);
            // Each iteration captures its own button, so every listener passes its own button.
            button.onClick.AddListener(() => CategoryButtonClicked(button));

            var catIcon = button.GetComponentInChildren<ShopCategoryIcon>();
            if (catIcon)
                catIcon.SetCategory(cat);

            var text = button.GetComponentInChildren<Text>();
            text.text = ("ShopApp/" + cat).Localized();

            // The button for the current category is disabled to mark it as selected.
            button.interactable = cat != m_currentCategory;

            // hide if there is no case
            if (cat == PartDesc.ShopCategory.CaseParts && m_forCase == null)
                button.gameObject.SetActive(false);

            //always show this if all tab
            if (cat == PartDesc.ShopCategory.All)
            {
                // All is shown only in free build with no case.
                if (GameController.Get().m_gameMode != GameMode.FREEBUILD || m_forCase != null)
                {
                    button.gameObject.SetActive(false);
                }
            }

            // With a peripheral slot, only the button for the slot's own category stays visible.
            if (s_peripheralCategories.Contains(cat) && m_forPeripheralSlot != null && cat != m_forPeripheralSlot.ShopCategory)
                button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When started as a coroutine, runs the action once the current frame has finished rendering.
    /// </summary>
    IEnumerator AfterAFrame(Action act)
    {
        yield return new WaitForEndOfFrame();
        act();
    }

    public void CategoryButtonClicked(Button button)
    {
        // Relies on the sibling index matching the m_currentCategories index that InitCategories
        // established.
        int index = button.transform.GetSiblingIndex();
        
        foreach (Transform cat in categories)
        {
            Button b = cat.GetComponent<Button>();
            b.interactable = button != b;
        }

        // The field is set directly rather than through SetCategory, so m_onChangeCategory is not
        // raised and the tab stays the same. Filters are cleared because they belonged to the old
        // category.
        m_currentCategory = m_currentCategories[index];
        m_searchFiltersPanel.SearchFilters.Clear();
        m_searchFiltersPanel.CollapseAllCategories();
        ConstructInventory(true);
        m_searchFiltersPanel.ScrollToTop();
    }

    PartInstance m_currentInfoItem;
    public void ShowItemInfo(PartInstance pi)
    {
        // Swaps the grid for the detail page; ConstructInventory swaps back.
        ShowInventoryPage(false);
        m_currentInfoItem = pi;

        m_infoImage.sprite = PartsDatabase.GetProductIcon(pi.GetPart());
        var part = pi.GetPart();
        m_infoText.text = ("PartDesc/" + part.m_id).Localized() + "\n\n" + part.m_uiLongSpec;
        // Free build has no economy, so the sell button and price are hidden; elsewhere selling
        // depends on CanSell.
        if (GameController.Get().m_gameMode == GameMode.FREEBUILD)
        {
            m_infoSell.gameObject.SetActive(false);
            m_infoPrice.gameObject.SetActive(false);
        }
        else
        {
            m_infoSell.interactable = pi.CanSell();
            m_infoPrice.gameObject.SetActive(pi.CanSell());
            m_infoPrice.text = pi.GetResaleValue().ToCash();
        }
    }

    public void LeaveItemInfo()
    {
        ConstructInventory(false);
    }

    public void SellItem()
    {
        // Cash is credited from the resale value before the part leaves the inventory. The rebuild
        // then refreshes the filters for the changed contents.
        CareerStatus.Get().AddCash(m_currentInfoItem.GetResaleValue());
        RemoveItemFromInventory(m_currentInfoItem);
        ConstructInventory(true);
    }

    public void SellAllBrokenItems()
    {
        // broken is lazy, so its count and the confirm callback re-query the inventory. ToArray
        // takes a snapshot so that removing parts does not change the sequence being looped over.
        var broken = CareerStatus.Get().GetInventory().Where(x => x.IsBroken());
        var value = broken.Sum(x => x.GetResaleValue());
        MessageBox.Show(I2.Loc.ScriptLocalization.Inventory.SellAllBrokenTitle,
                        string.Format(I2.Loc.ScriptLocalization.Inventory.SellAllBrokenBody, broken.Count(), value.ToCash()), () =>
            {
                SoundPlayer.Get().Play2DSound(SoundPlayer.Get().m_sellItemSound);
                CareerStatus.Get().AddCash(value);
                foreach (var pi in broken.ToArray())
                    RemoveItemFromInventory(pi);
                ConstructInventory(false);
            });
    }

    public void RemoveItemFromInventory(PartInstance item)
    {
        CareerStatus.Get().RemoveItemFromInventory(item);
        // Keeps GameController from holding a part that is no longer owned.
        if (GameController.Get().selectedItem == item)
            GameController.Get().selectedItem = null;
    }

    public void OnParts()
    {
        // Each of these three handlers selects the first category of its set, which also switches
        // the tab.
        SetCategory(s_partCategories[0]);
    }
    public void OnWaterCooling()
    {
        SetCategory(s_waterCategories[0]);
    }
    public void OnPeripherals()
    {
        SetCategory(s_peripheralCategories[0]);
    }

    /// <summary>
    /// Written by ConstructInventory and read by UpdateInventory to choose the empty-list message.
    /// </summary>
    bool m_noneOfType;
    bool m_noneAfterFitsPC;    
}
