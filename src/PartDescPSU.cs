/*
 * Describes a PSU: its size, modularity and length. The quality of a PSU is the wattage it
 * supplies.
 */
using System.Linq;

public class PartDescPSU : PartDesc
{
    public PSUSize m_size = PSUSize.ATX;
    public string m_modularity = string.Empty;
    public int m_length;

    public PartDescPSU()
    {
        m_type = Type.PSU;
        m_shopCategory = ShopCategory.PSU;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Size": m_size = GetEnum<PSUSize>(errorStack, value); break;
            case "Modularity": m_modularity = value; break;
            case "Length": m_length = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    public override float GetQuality()
    {
        return m_wattage;
    }

    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        PartDescCase caseDesc = save.caseID?.GetPart() as PartDescCase;
        // A case whose Max PSU Length was never read holds 0 and rejects any PSU with a positive
        // length.
        if (caseDesc != null && m_length > caseDesc.m_maxPSULength)
        {
            reason = string.Format("{0} is too long for {1}", m_uiName, caseDesc.m_uiName);
            return Compatibility.WONT_FIT;
        }
        // Sums every installed non-PSU part, so a load equal to m_wattage passes: 500W on a 500W
        // supply fits. The base check that follows skips its power test for a PSU and only applies
        // the case-part rule.
        int load = save.GetAllParts().Where(x => x != null && x.GetPart().m_type != Type.PSU).Sum(x => x.GetPart().m_wattage);
        if (load > m_wattage)
        {
            reason = string.Format("{0} cannot supply {1}W", m_uiName, load);
            return Compatibility.INCOMPATIBLE;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
