/// <summary>
/// Describes a reservoir row. Its only column is Height, read as a float; every other column goes
/// to the base reader.
/// </summary>
public class PartDescReservoir : PartDesc
{
    public float m_height;

    public PartDescReservoir()
    {
        m_type = Type.RESERVOIR;
        m_shopCategory = ShopCategory.Reservoir;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        if (name != "Height")
        {
            return base.ImportProp(name, value, errorStack);
        }
        m_height = HTMLTableReader.GetFloatFromString(errorStack, value);
        return true;
    }
}
