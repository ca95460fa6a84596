/*
 * Describes a water-cooling pipe row. Material and Colour are stored as raw text and read back as
 * localization keys under "Cables/", colour first, to build the pipe's display description.
 */
using I2.Loc;

public class PartDescPipe : PartDesc
{
    public string m_material = string.Empty;
    public string m_colour = string.Empty;

    public PartDescPipe()
    {
        m_type = Type.PIPES;
        m_shopCategory = ShopCategory.Pipes;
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

    // E.g. "Red Flexible": the colour and material terms of the cable sheet.
    public string GetUIDescription()
    {
        return ("Cables/" + m_colour).Localized() + " " + ("Cables/" + m_material).Localized();
    }
}
