/*
 * Describes a case: which motherboard sizes it takes and the longest PSU it holds. Its
 * compatibility check mirrors the size and length checks in PartDescMotherboard and PartDescPSU,
 * so a conflict is found whichever part is added last. A failing check gives WONT_FIT rather than
 * INCOMPATIBLE.
 */
using System.Linq;

public class PartDescCase : PartDesc
{
    public MotherboardType[] m_motherboardTypes = new MotherboardType[0];
    public int m_maxPSULength;

    public PartDescCase()
    {
        m_type = Type.CASE;
        m_shopCategory = ShopCategory.Case;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            // E.g. "A, B" becomes two MotherboardType values; an empty cell gives an empty array,
            // so no motherboard fits.
            case "Motherboards": m_motherboardTypes = GetList(value).Select(x => GetEnum<MotherboardType>(errorStack, x)).ToArray(); break;
            case "Max PSU Length": m_maxPSULength = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        PartDescMotherboard mb = save.motherboardID?.GetPart() as PartDescMotherboard;
        if (mb != null && !m_motherboardTypes.Contains(mb.m_size))
        {
            reason = string.Format("{0} does not take a {1} motherboard", m_uiName, mb.m_size);
            return Compatibility.WONT_FIT;
        }
        PartDescPSU psu = save.psuID?.GetPart() as PartDescPSU;
        // A PSU exactly as long as m_maxPSULength fits; only a longer one fails.
        if (psu != null && psu.m_length > m_maxPSULength)
        {
            reason = string.Format("{0} is too long for {1}", psu.m_uiName, m_uiName);
            return Compatibility.WONT_FIT;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
