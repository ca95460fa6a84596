/// <summary>
/// Describes a coolant row. Only Colour is its own column, kept as raw text; the base reader
/// handles the rest.
/// </summary>
public class PartDescCoolant : PartDesc
{
    public string m_colour = string.Empty;

    public PartDescCoolant()
    {
        m_type = Type.PIPE_COOLANT;
        m_shopCategory = ShopCategory.Coolant;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        if (name != "Colour")
        {
            return base.ImportProp(name, value, errorStack);
        }
        m_colour = value;
        return true;
    }
}
