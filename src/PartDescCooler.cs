// Air and liquid CPU coolers, case fans and radiators.
public class PartDescCooler : PartDesc
{
    public float m_thickness;
    // Fan size in mm (Slot.MAGIC_MIXED_CONSTANT for mixed sizes).
    public int m_size;
    // Fan places on a radiator.
    public int m_slots;

    public PartDescCooler()
    {
        m_type = Type.AIR_COOLER;
        m_shopCategory = ShopCategory.Cooling;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Thickness": m_thickness = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Size": m_size = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Slots": m_slots = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }
}
