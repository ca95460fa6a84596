/// <summary>
/// Describes a cable row. The constructor presets the cable type and category, and Material and
/// Colour are stored as raw text; other columns, including any Type or Category override, go to the
/// base reader.
/// </summary>
public class PartDescCable : PartDesc
{
    public string m_material = string.Empty;
    // One colour, or several joined with '/'.
    public string m_colour = string.Empty;

    public PartDescCable()
    {
        m_type = Type.CABLE;
        m_shopCategory = ShopCategory.Cables;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Material": m_material = value; break;
            case "Colour": m_colour = value; break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }
}
