/*
 * Holds the columns every part shares, read from one row of a parts table, and the fit rules that
 * apply to any part. Each subclass presets its type and shop category in its constructor and reads
 * its own columns in an ImportProp override, handing any other header down to this one. Subclasses
 * also override GetQuality to rank parts of one type and GetCompatiblity to add their own checks,
 * ending with the base power and case-part checks. s_typeNames maps each Type to the name used in
 * tables and localization keys.
 */
using System;
using System.Linq;
using I2.Loc;

// One row of a parts table; subclasses add the columns of their part type.
public class PartDesc : HTMLTableReadable
{
    // The order of Type is the order of s_typeNames, which the tables and objective params use.
    public enum Type
    {
        CPU, PSU, GPU, RAM, HDD, SSD, M2, CASE, MOTHERBOARD, AIR_COOLER, LIQUID_COOLER, CASE_FAN, RADIATOR,
        RESERVOIR, CPU_BLOCK, WATER_COOLED_GPU, PIPES, PIPE_CONNECTORS, PIPE_COOLANT, CABLE, CASE_PART, DECORATION,
        LIGHTING, TOOL, TOOL_UPGRADE, USB_DRIVE, PROGRAM, NONE, COUNT, Monitors, Keyboards, Mice, MousePads
    }

    public enum ShopCategory
    {
        All, None, Misc, CPU, Cooling, Motherboard, Memory, GPU, Storage, PSU, Cables, Case, CaseCooling, CaseParts,
        Radiators, Reservoir, CPUBlock, WaterCooledGPU, Pipes, PipeConnectors, Coolant, Monitors, Keyboards, Mice,
        MousePads, Headsets
    }

    public enum ShopID { None, PartsShop, WaterShop, PeripheralShop }

    // How a flipped part turns: half a turn about Y, or about Z.
    public enum OrientationOption { Y_180, Z_180, SLOT_SPECIFIC_Z_180 }

    /// <summary>
    /// Enum.GetNames sorts by value, so with default numbering s_typeNames[(int)t] is t's name; the
    /// Type and For Type columns are matched against these strings.
    /// </summary>
    public static readonly string[] s_typeNames = Enum.GetNames(typeof(Type));
    public static readonly Type[] s_storageTypes = { Type.HDD, Type.SSD, Type.M2 };
    public static readonly Type[] s_waterCoolingTypes = { Type.RADIATOR, Type.RESERVOIR, Type.CPU_BLOCK, Type.WATER_COOLED_GPU, Type.PIPES, Type.PIPE_CONNECTORS, Type.PIPE_COOLANT };
    public static readonly Type[] s_peripheralTypes = { Type.Monitors, Type.Keyboards, Type.Mice, Type.MousePads };

    public string m_id;
    public Type m_type = Type.NONE;
    public string m_uiName;
    public string m_uiLongSpec = string.Empty;
    public string m_levelUpName;
    public ShopCategory m_shopCategory = ShopCategory.Misc;
    public int m_price;
    public string m_manufacturer = string.Empty;
    public int m_kudosUnlock;
    // Power drawn by the part; for a PSU, the power it supplies.
    public int m_wattage;
    public bool m_inShop = true;
    public bool m_isPlatformLocked;
    public bool m_isDLC;
    public bool m_isDLCInstalled = true;
    public bool m_excludeFromRandomJobs;
    public bool m_useForWCJobs;
    public bool m_isScaleV2;
    public string m_variantOf;
    public string m_componentLighting = string.Empty;
    public string m_prefab;
    // Set on the desc of a case's loose part ("<caseId>/<partType>"): the slot's partType.
    public string m_subPart;
    public OrientationOption m_orientable;
    public bool IncludeInDLC2RandomPCGeneration { get; set; } = true;

    /// <summary>
    /// Both read a localization key built from the type name, e.g. "PartTypes/CPU" and
    /// "PartTypes/CPU_Function".
    /// </summary>
    public string m_uiTypeName => ("PartTypes/" + s_typeNames[(int)m_type]).Localized();
    public string m_uiTypeFunction => ("PartTypes/" + s_typeNames[(int)m_type] + "_Function").Localized();

    /// <summary>
    /// Takes one cell by its column header. It returns false for a header that no level knows and
    /// true once a field is set; subclass overrides test their own headers first and pass the rest
    /// here.
    /// </summary>
    public virtual bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Id": m_id = value; break;
            // An empty Type or Category cell keeps the value that the subclass constructor chose.
            case "Type": m_type = value.Length == 0 ? m_type : (Type)HTMLTableReader.GetEnumFromString(errorStack, s_typeNames, value); break;
            case "Name": m_uiName = value; break;
            case "Spec": m_uiLongSpec = value; break;
            case "Level Up Name": m_levelUpName = value; break;
            case "Category": m_shopCategory = value.Length == 0 ? m_shopCategory : GetEnum<ShopCategory>(errorStack, value); break;
            case "Price": m_price = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Manufacturer": m_manufacturer = value; break;
            case "Kudos": m_kudosUnlock = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Wattage": m_wattage = HTMLTableReader.GetIntFromString(errorStack, value); break;
            // Empty In Shop and DLC2 Random cells mean true, matching the defaults of those
            // fields.
            case "In Shop": m_inShop = value.Length == 0 || HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "Platform Locked": m_isPlatformLocked = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "DLC": m_isDLC = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "Exclude Random": m_excludeFromRandomJobs = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "DLC2 Random": IncludeInDLC2RandomPCGeneration = value.Length == 0 || HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "WC Jobs": m_useForWCJobs = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "Scale V2": m_isScaleV2 = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            // Empty Variant Of and Prefab cells become null, not empty strings.
            case "Variant Of": m_variantOf = value.Length == 0 ? null : value; break;
            case "Lighting": m_componentLighting = value; break;
            case "Prefab": m_prefab = value.Length == 0 ? null : value; break;
            case "Orientation": m_orientable = GetEnum<OrientationOption>(errorStack, value); break;
            default: return false;
        }
        return true;
    }

    // Parts of one type are ranked by this; subclasses rank by performance, the rest by price.
    public virtual float GetQuality()
    {
        return m_price;
    }

    /// <summary>
    /// The power check runs only for a part that draws power, is not a PSU and has a PSU installed.
    /// The draw of every other non-PSU part plus this one must not exceed the PSU's supply. E.g. a
    /// 500W PSU with 350W already drawn rejects a 200W part ("550W needed"), while a 150W part
    /// reaches exactly 500W and passes.
    /// </summary>
    public virtual Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        reason = string.Empty;
        PartInstance psu = save.psuID;
        if (m_wattage > 0 && m_type != Type.PSU && psu != null)
        {
            int load = save.GetAllParts().Where(x => x != null && x != psu && x.GetPart().m_type != Type.PSU).Sum(x => x.GetPart().m_wattage);
            if (load + m_wattage > psu.GetPart().m_wattage)
            {
                reason = string.Format("{0} cannot power {1} ({2}W needed)", psu.GetPart().m_uiName, m_uiName, load + m_wattage);
                return Compatibility.INCOMPATIBLE;
            }
        }
        // A case's loose part fits only when a case is installed and that case's part id equals
        // this desc's m_id; with no case it is incompatible.
        if (m_subPart != null && (save.caseID == null || save.caseID.GetPartId() != m_id))
        {
            reason = string.Format("{0} belongs to another case", m_uiName);
            return Compatibility.INCOMPATIBLE;
        }
        return Compatibility.COMPATIBLE;
    }

    // True when this part can stand in for a part of the given type (same job, other cooling).
    public bool MatchForUpgrade(Type type)
    {
        // E.g. a WATER_COOLED_GPU answers a GPU request and a LIQUID_COOLER an AIR_COOLER request,
        // in both directions; every other type matches only itself.
        return type == m_type || Pair(type, Type.GPU, Type.WATER_COOLED_GPU) || Pair(type, Type.AIR_COOLER, Type.LIQUID_COOLER);
    }

    private bool Pair(Type type, Type a, Type b)
    {
        // True only when the requested type and this part's type both lie in {a, b}, in either
        // order.
        return (type == a || type == b) && (m_type == a || m_type == b);
    }

    public bool MatchSearch(string term)
    {
        // Searches name, manufacturer, spec and the unlocalized type name for a case-insensitive
        // substring, skipping null fields. An empty term matches any part.
        return new[] { m_uiName, m_manufacturer, m_uiLongSpec, s_typeNames[(int)m_type] }.Any(x => x != null && x.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    public bool IsOfficialManufacturer()
    {
        return !string.IsNullOrEmpty(m_manufacturer);
    }

    // Tools, tool upgrades and programs are owned once, never stocked in numbers.
    public bool IsOneTimePurchase()
    {
        return m_type == Type.TOOL || m_type == Type.TOOL_UPGRADE || m_type == Type.PROGRAM;
    }

    public OrientationOption GetOrientable()
    {
        return m_orientable;
    }

    // Small items (cables, pipes, fittings, coolant) get shorter rows in the inventory.
    public static bool ReducedHeightInInventory(ShopCategory category)
    {
        return category == ShopCategory.Cables || category == ShopCategory.Pipes || category == ShopCategory.PipeConnectors || category == ShopCategory.Coolant;
    }

    protected static T GetEnum<T>(GetString errorStack, string value) where T : struct, Enum
    {
        // The index from GetEnumFromString is cast straight to T, which names the right member
        // only while T is numbered 0, 1, 2… in declaration order.
        return (T)(object)HTMLTableReader.GetEnumFromString(errorStack, Enum.GetNames(typeof(T)), value);
    }

    protected static string[] GetList(string value)
    {
        // Splits on commas and semicolons, drops empty pieces and trims the rest: "a, b;;c" gives
        // [a, b, c] and an empty cell gives an empty array, but a piece of only spaces survives as
        // "".
        return value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
    }
}
