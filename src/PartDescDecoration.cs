// A decoration (fan grill, GPU backplate, ...) fitted on a part of type m_forType.
public class PartDescDecoration : PartDesc
{
    public Type m_forType = Type.NONE;

    public PartDescDecoration()
    {
        m_type = Type.DECORATION;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        if (name != "For Type")
        {
            return base.ImportProp(name, value, errorStack);
        }
        m_forType = (Type)HTMLTableReader.GetEnumFromString(errorStack, s_typeNames, value);
        return true;
    }
}
