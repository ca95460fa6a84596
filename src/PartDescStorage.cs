/// <summary>
/// Describes one row for HDDs, SSDs and M.2 drives. The constructor presets HDD, and the Type
/// column of a row selects SSD or M2. Size, speed and heatsink thickness are read as numbers.
/// </summary>
public class PartDescStorage : PartDesc
{
    public int m_sizeGb;
    public int m_speedMbs;
    public float m_heatsinkThickness;

    public PartDescStorage()
    {
        m_type = Type.HDD;
        m_shopCategory = ShopCategory.Storage;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Size": m_sizeGb = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Speed": m_speedMbs = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Heatsink": m_heatsinkThickness = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        // Only an M.2 drive is checked. It is rejected when a motherboard is installed but m2Slots
        // is null or empty. With no board installed, only the base checks apply.
        if (m_type == Type.M2 && save.motherboardID != null && (save.m2Slots == null || save.m2Slots.Length == 0))
        {
            reason = string.Format("{0} has no M.2 slot", save.motherboardID.GetPart().m_uiName);
            return Compatibility.INCOMPATIBLE;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
