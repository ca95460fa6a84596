/*
 * Describes a RAM row: size, speed and voltage.
 */
using System.Linq;

public class PartDescRAM : PartDesc
{
    public int m_sizeGb;
    public int m_speedMhz;
    public float m_voltage;

    public PartDescRAM()
    {
        m_type = Type.RAM;
        m_shopCategory = ShopCategory.Memory;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Size": m_sizeGb = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Speed": m_speedMhz = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Voltage": m_voltage = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    public override float GetQuality()
    {
        // E.g. 16 GB at 3200 MHz scores 51200, tying with 32 GB at 1600 MHz.
        return m_sizeGb * m_speedMhz;
    }

    // Sticks of different speeds do not run together.
    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        // The stick is compared only with the first one found in ramSlots; null slots are skipped,
        // and with no memory installed only the base checks apply.
        PartDescRAM other = save.ramSlots?.Where(x => x != null).Select(x => x.GetPart() as PartDescRAM).FirstOrDefault(x => x != null);
        if (other != null && other.m_speedMhz != m_speedMhz)
        {
            reason = string.Format("{0} runs at {1}MHz; the installed memory at {2}MHz", m_uiName, m_speedMhz, other.m_speedMhz);
            return Compatibility.INCOMPATIBLE;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
