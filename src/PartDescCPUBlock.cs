/// <summary>
/// Describes a water-cooling CPU block row. Its only column is Large, a flag; every other column
/// goes to the base reader.
/// </summary>
public class PartDescCPUBlock : PartDesc
{
    public bool m_isLarge;

    public PartDescCPUBlock()
    {
        m_type = Type.CPU_BLOCK;
        m_shopCategory = ShopCategory.CPUBlock;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        if (name != "Large")
        {
            return base.ImportProp(name, value, errorStack);
        }
        m_isLarge = HTMLTableReader.GetBoolFromString(errorStack, value);
        return true;
    }
}
