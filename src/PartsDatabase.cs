/*
 * Serves the game's part catalogue: the Parts property fills an id-to-PartDesc dictionary from the
 * HTML tables the first time anything reads it. It calls Load once per table with that table's
 * PartDesc subclass, then completes each row's level-up name and prefab name. GetDesc answers
 * plain ids from that dictionary and makes up descs for loose case parts, which it caches
 * separately. The other methods turn descs into Resources assets (prefabs, swaps, icons, cable
 * descs, bridges, program windows), each kept lazily in its own static cache, so no call needs
 * another to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;

// The parts, read on first use from the tables in Resources "Parts/" (Data/Resources/Parts/*.html),
// and the parts' assets, found by Resources path: prefabs "Parts/<prefab>", material swaps
// "MaterialSwaps/<id>", icons "Icons/<id>", category sprites "ShopCategories/<category>", cable
// descs "Cables/<from GenericId>-<to GenericId>", program windows "Programs/<id>".
public static class PartsDatabase
{
    /// <summary>
    /// Null until Parts first runs; read it only through Parts, which fills it.
    /// </summary>
    private static Dictionary<string, PartDesc> s_parts;
    /// <summary>
    /// Made-up case-part descs, keyed by the full "caseId/partType" id, so each is built once and
    /// later lookups return the same object.
    /// </summary>
    private static readonly Dictionary<string, PartDesc> s_subParts = new Dictionary<string, PartDesc>();
    private static readonly Dictionary<string, CableVisuals> s_cableVisuals = new Dictionary<string, CableVisuals>();
    /// <summary>
    /// Keyed "start|end"; a pair with no match is stored as null, so its search and error log
    /// happen only once.
    /// </summary>
    private static readonly Dictionary<string, CableDesc> s_cableDescs = new Dictionary<string, CableDesc>();
    private static Dictionary<string, Color> s_colours;
    /// <summary>
    /// Rebuilt whole by GetAllPrograms when any of its holders has been destroyed.
    /// </summary>
    private static List<OSProgramDesc> s_programs;

    private static Dictionary<string, PartDesc> Parts
    {
        get
        {
            if (s_parts == null)
            {
                s_parts = new Dictionary<string, PartDesc>();
                // An id found in two tables keeps the row of the table loaded first, so this order
                // decides its PartDesc subclass, with Misc winning over every other table.
                Load<PartDesc>("Misc"); Load<PartDescCPU>("CPU"); Load<PartDescGPU>("GPU"); Load<PartDescRAM>("RAM");
                Load<PartDescStorage>("Storage"); Load<PartDescMotherboard>("Motherboard"); Load<PartDescCase>("Case");
                Load<PartDescCooler>("Cooling"); Load<PartDescReservoir>("Reservoir"); Load<PartDescPSU>("PSU");
                Load<PartDescCable>("Cable"); Load<PartDescPipe>("Pipe"); Load<PartDescCoolant>("Coolant");
                Load<PartDescCPUBlock>("CPU Block"); Load<PartDescDecoration>("Decoration");
                // Runs only after every table has loaded, so m_variantOf may name a part from any
                // table.
                foreach (PartDesc part in s_parts.Values)
                {
                    part.m_levelUpName = string.IsNullOrEmpty(part.m_levelUpName) ? part.m_uiName : part.m_levelUpName;
                    // A prefab given in the table is kept. Otherwise a variant takes its base's
                    // prefab name, or the base id, and any other part uses its own id. For
                    // example, part "B" with m_variantOf "A", where A's prefab is "Shell", gets
                    // "Shell"; a m_variantOf that names no part gives "B".
                    part.m_prefab ??= part.m_variantOf != null && s_parts.TryGetValue(part.m_variantOf, out PartDesc of) ? of.m_prefab ?? of.m_id : part.m_id;
                }
            }
            return s_parts;
        }
    }

    /// <summary>
    /// T is constructed for every row (hence new()), so all rows of one table share one PartDesc
    /// subclass.
    /// </summary>
    private static void Load<T>(string _table) where T : PartDesc, new()
    {
        string table = "Parts/Parts - " + _table;
        TextAsset asset = Resources.Load<TextAsset>(table);
        if (asset == null)
        {
            // A missing table is logged and skipped; the other tables still load.
            Debug.LogErrorFormat("Parts table {0} is missing", table);
            return;
        }
        foreach (KeyValuePair<string, T> row in HTMLTableReader.GetContents<T>(asset))
        {
            // The row key becomes the id, whatever the row itself holds.
            row.Value.m_id = row.Key;
            if (!s_parts.TryAdd(row.Key, row.Value))
            {
                Debug.LogErrorFormat("Part id '{0}' is in two tables", row.Key);
            }
        }
    }

    public static IEnumerable<PartDesc> GetAllParts() => Parts.Values;

    public static PartDesc GetPartFromID(string _id) => GetDesc(_id);

    // Also resolves "<caseId>/<partType>", a loose part of that case (a panel, a cover, ...).
    public static PartDesc GetDesc(string _id, GetString _errorStack = null)
    {
        // Null or empty gives null without looking anything up or logging.
        if (string.IsNullOrEmpty(_id))
        {
            return null;
        }
        // Table parts are tried before made-up sub-parts, so a table id containing a slash is
        // never split.
        if (Parts.TryGetValue(_id, out PartDesc desc) || s_subParts.TryGetValue(_id, out desc))
        {
            return desc;
        }
        int slash = _id.IndexOf('/');
        // Splits at the first slash, so "C/a/b" asks part C for sub-part "a/b". The part before
        // the slash is not checked to be a case, and an id starting with a slash (slash 0) is
        // never split.
        if (slash > 0 && Parts.TryGetValue(_id.Substring(0, slash), out PartDesc caseDesc))
        {
            string sub = _id.Substring(slash + 1);
            // The name falls back to the raw partType when the localized string is empty, so a
            // case named "Tower" and sub-part "Panel" give "Tower Panel".
            string subName = ("CaseParts/" + sub).Localized(false);
            // Keeps the case's id and prefab; m_subPart is what makes GetPrefab look inside the
            // case prefab instead.
            desc = new PartDesc
            {
                m_id = caseDesc.m_id, m_subPart = sub, m_type = PartDesc.Type.CASE_PART, m_shopCategory = PartDesc.ShopCategory.CaseParts,
                m_uiName = caseDesc.m_uiName + " " + (subName.Length > 0 ? subName : sub), m_manufacturer = caseDesc.m_manufacturer,
                m_inShop = false, m_excludeFromRandomJobs = true, m_isScaleV2 = caseDesc.m_isScaleV2, m_prefab = caseDesc.m_prefab
            };
            desc.m_levelUpName = desc.m_uiName;
            s_subParts[_id] = desc;
            return desc;
        }
        // With an error stack the miss is logged as an error naming its caller; without one it is
        // only a warning.
        if (_errorStack != null)
        {
            Debug.LogErrorFormat("Unknown part '{0}' at {1}", _id, _errorStack());
        }
        else
        {
            Debug.LogWarningFormat("Unknown part '{0}'", _id);
        }
        return null;
    }

    public static GameObject GetPrefab(string _id) => GetPrefab(GetDesc(_id));

    public static GameObject GetPrefab(PartDesc _desc) => GetPrefab(_desc, out MaterialSwap _);

    // A loose case part's prefab is the part fitted in the case prefab's slot of that partType.
    public static GameObject GetPrefab(PartDesc _desc, out MaterialSwap _swap)
    {
        _swap = null;
        if (_desc == null)
        {
            return null;
        }
        // m_prefab was filled in by Parts for table rows and copied from the case for sub-parts.
        GameObject prefab = Resources.Load<GameObject>("Parts/" + _desc.m_prefab);
        if (_desc.m_subPart != null)
        {
            // Takes the first slot, inactive ones included, whose partType matches and that holds
            // a child. The child returned lies inside the loaded prefab, and _swap stays null for
            // sub-parts.
            Slot slot = prefab == null ? null : prefab.GetComponentsInChildren<Slot>(true).FirstOrDefault(x => x.partType == _desc.m_subPart && x.transform.childCount > 0);
            return slot == null ? null : slot.transform.GetChild(0).gameObject;
        }
        // Swaps are found by the part's own id, not its prefab name, so variants sharing one
        // prefab can still look different.
        GameObject swap = Resources.Load<GameObject>("MaterialSwaps/" + _desc.m_id);
        _swap = swap == null ? null : swap.GetComponent<MaterialSwap>();
        if (prefab == null)
        {
            // A missing prefab is only warned about; the swap found is still handed out.
            Debug.LogWarningFormat("No prefab for part '{0}'", _desc.m_id);
        }
        return prefab;
    }

    // Spawns the part's prefab (with its material swaps) under the parent and gives it the instance.
    public static GameObject InstantiatePart(PartInstance _part, Transform _parent)
    {
        PartDesc desc = _part.GetPart();
        GameObject prefab = GetPrefab(desc, out MaterialSwap swap);
        if (prefab == null)
        {
            return null;
        }
        GameObject partObject = Object.Instantiate(prefab, _parent);
        if (swap)
        {
            if (desc.m_subPart == null)
            {
                swap.ApplyObjectSwaps(partObject);
            }
            swap.ApplyMaterialSwaps(partObject);
        }
        // Every spawned part carries a PartInstanceContainer holding its instance, added here when
        // the prefab has none.
        PartInstanceContainer holder = partObject.GetComponent<PartInstanceContainer>();
        if (!holder)
        {
            holder = partObject.AddComponent<PartInstanceContainer>();
        }
        holder.SetInstance(_part);
        ComponentPC component = partObject.GetComponent<ComponentPC>();
        if (component)
        {
            // PostSwap runs only after the swaps and the instance are in place.
            component.PostSwap();
        }
        // Activated last because Instantiate copies the source's active state, and a sub-part's
        // source is a slot child that may be inactive.
        partObject.SetActive(true);
        return partObject;
    }

    // A drawn icon if one is registered, else a rendered preview (when the scene has a previewer).
    public static Sprite GetProductIcon(PartDesc _desc)
    {
        // Not cached: a part with no icon searches the scene for a ComponentPreview on every call,
        // and gets null when there is none.
        Sprite icon = Resources.Load<Sprite>("Icons/" + _desc.m_id);
        return icon != null ? icon : Object.FindObjectOfType<ComponentPreview>() ? ComponentPreview.GetPreview(_desc) : null;
    }

    public static Sprite GetSprite(PartDesc.ShopCategory _category) => Resources.Load<Sprite>("ShopCategories/" + _category);

    // From the table "Parts/Shop Categories" (Category, Colour).
    public static Color GetColour(PartDesc.ShopCategory _category)
    {
        // Read only once; when the table is missing, the cache stays empty and every category is
        // white. Column 0 must match the enum name exactly.
        if (s_colours == null)
        {
            s_colours = new Dictionary<string, Color>();
            TextAsset asset = Resources.Load<TextAsset>("Parts/Shop Categories");
            HTMLTableReader reader = asset == null ? null : new HTMLTableReader(asset);
            while (reader != null && reader.NextRow())
            {
                s_colours[reader.GetColumn(0)] = HTMLTableReader.GetColorFromString(reader.Describe, reader.GetColumn(1));
            }
        }
        return s_colours.TryGetValue(_category.ToString(), out Color colour) ? colour : Color.white;
    }

    // The plainest cable: the cheapest cable part.
    public static PartDesc GetDefaultCables() => GetAllParts().Where(x => x.m_type == PartDesc.Type.CABLE).OrderBy(x => x.m_price).FirstOrDefault();

    public static CableVisuals GetCableVisuals(PartDesc _cable)
    {
        // A null cable means the cheapest cable part.
        _cable ??= GetDefaultCables();
        // One CableVisuals per cable id, built on first request.
        if (!s_cableVisuals.TryGetValue(_cable.m_id, out CableVisuals visuals))
        {
            s_cableVisuals[_cable.m_id] = visuals = new CableVisuals(_cable as PartDescCable);
        }
        return visuals;
    }

    // The cable desc registered for a pair of generic connector groups holding the two ids, the
    // most specific pair first ("Any" matches every id).
    public static CableDesc ChooseCableDesc(string _startId, string _endId)
    {
        // The key keeps the ids in order, so "A|B" and "B|A" are searched and cached apart, as the
        // directed prefab names require.
        string key = _startId + "|" + _endId;
        if (!s_cableDescs.TryGetValue(key, out CableDesc found))
        {
            // Tries every start group against every end group, each list ending in Any. With the
            // start in G1 and the end in G2, the prefabs tried are G1-G2, G1-Any, Any-G2 and
            // Any-Any, so a specific start outranks a specific end.
            found = (from a in Groups(_startId) from b in Groups(_endId) select Resources.Load<GameObject>("Cables/" + a + "-" + b))
                .Where(x => x != null).Select(x => x.GetComponent<CableDesc>()).FirstOrDefault(x => x != null);
            if (found == null)
            {
                Debug.LogErrorFormat("No cable desc joins '{0}' and '{1}'", _startId, _endId);
            }
            s_cableDescs[key] = found;
        }
        return found;
    }

    private static IEnumerable<Cable.GenericId> Groups(string _id)
    {
        // An id's groups are those whose Cable.genericIds entry, indexed by the enum value,
        // contains it, in enum order. None and Any are left out of the test and Any is always
        // appended, so every id has at least one group.
        return Enum.GetValues(typeof(Cable.GenericId)).Cast<Cable.GenericId>()
            .Where(g => g != Cable.GenericId.None && g != Cable.GenericId.Any && Cable.genericIds[(int)g].Contains(_id))
            .Append(Cable.GenericId.Any);
    }

    public static PowerConnector GetGPURiserConnectorPrefab() => Component<PowerConnector>("Parts/GPURiserConnector");

    public static PSUScrewSet GetScrewSet(PSUSize _size) => Component<PSUScrewSet>("Parts/PSUScrews_" + _size);

    // Two cards of one chipset that both take a bridge get the bridge spanning their slot gap.
    public static MGPUBridge ChooseBridge(ComponentPC _a, ComponentPC _b)
    {
        PartDescGPU a = _a.GetPartDesc() as PartDescGPU;
        PartDescGPU b = _b.GetPartDesc() as PartDescGPU;
        // Both cards must be GPUs with m_doubleGPU set and the same chipset; otherwise there is no
        // bridge.
        if (a == null || b == null || !a.m_doubleGPU || !b.m_doubleGPU || a.m_chipSet != b.m_chipSet)
        {
            return null;
        }
        // Picked by slot distance, so card order does not matter: slots 1 and 3 load
        // "Parts/MGPUBridge2".
        return Component<MGPUBridge>("Parts/MGPUBridge" + Mathf.Abs(_a.Slot.slotOrderNumber - _b.Slot.slotOrderNumber));
    }

    private static T Component<T>(string _path) where T : Component
    {
        GameObject prefab = Resources.Load<GameObject>(_path);
        // Null when the prefab is missing or has no T.
        return prefab == null ? null : prefab.GetComponent<T>();
    }

    // The programs of the table "Parts/Programs", in its order; each window is the prefab
    // "Programs/<id>" and each icon the sprite "Icons/<id>".
    public static List<OSProgramDesc> GetAllPrograms()
    {
        // The whole list is read again when any desc reads as destroyed to Unity's null check.
        if (s_programs == null || s_programs.Any(x => !x))
        {
            s_programs = new List<OSProgramDesc>();
            TextAsset asset = Resources.Load<TextAsset>("Parts/Programs");
            HTMLTableReader reader = asset == null ? null : new HTMLTableReader(asset);
            while (reader != null && reader.NextRow())
            {
                // Each desc lives on its own inactive holder that survives scene loads and only
                // carries the fields set below.
                GameObject holder = new GameObject("Program " + reader.GetColumn(0));
                holder.SetActive(false);
                Object.DontDestroyOnLoad(holder);
                OSProgramDesc desc = holder.AddComponent<OSProgramDesc>();
                desc.m_id = reader.GetColumn(0);
                desc.m_gbMem = HTMLTableReader.GetFloatFromString(reader.Describe, reader.GetColumn(1));
                desc.m_installTime = HTMLTableReader.GetIntFromString(reader.Describe, reader.GetColumn(2));
                desc.m_removeTime = HTMLTableReader.GetIntFromString(reader.Describe, reader.GetColumn(3));
                desc.m_canBeInstalled = HTMLTableReader.GetBoolFromString(reader.Describe, reader.GetColumn(4));
                desc.m_canBeUninstalled = HTMLTableReader.GetBoolFromString(reader.Describe, reader.GetColumn(5));
                desc.m_minSpecs = reader.GetColumn(6);
                desc.m_panel = Resources.Load<GameObject>("Programs/" + desc.m_id);
                desc.m_icon = Resources.Load<Sprite>("Icons/" + desc.m_id);
                s_programs.Add(desc);
            }
        }
        return s_programs;
    }

    /// <summary>
    /// Loads the programs if needed; a linear search that gives null for an unknown id.
    /// </summary>
    public static OSProgramDesc GetProgram(string _id) => GetAllPrograms().FirstOrDefault(x => x.m_id == _id);
}
