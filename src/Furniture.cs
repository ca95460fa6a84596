// One row of the furniture table: what a piece of workshop furniture costs to build and the level it needs.
public class Furniture : HTMLTableReadable
{
    public string m_id;
    public int m_minLevel;
    public int m_cost;

    public bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Id": m_id = value; break;
            case "Min Level": m_minLevel = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Cost": m_cost = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return false;
        }
        return true;
    }
}
