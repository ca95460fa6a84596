/// <summary>
/// Describes a CPU row. The constructor presets its type and category, and ImportProp reads socket,
/// clocks, voltage, multiplier step, memory speed and score, passing any other column to the base
/// reader. Quality is the stored test score, not the price, so faster CPUs rank above dearer ones.
/// The compatibility check first rejects a CPU whose socket differs from the installed
/// motherboard's, with a reason naming both sockets. It then falls back to the base power and
/// case-part checks; with no motherboard installed, only those base checks apply.
/// </summary>
public class PartDescCPU : PartDesc
{
    public CpuSocket m_socket;
    public int m_freqMhz;
    public int m_maxFreqMhz;
    public float m_voltage;
    public float m_multiplierStep;
    public int m_defaultMemorySpeed;
    public int m_score;

    public PartDescCPU()
    {
        m_type = Type.CPU;
        m_shopCategory = ShopCategory.CPU;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Socket": m_socket = GetEnum<CpuSocket>(errorStack, value); break;
            case "Frequency": m_freqMhz = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Frequency": m_maxFreqMhz = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Voltage": m_voltage = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Multiplier Step": m_multiplierStep = HTMLTableReader.GetFloatFromString(errorStack, value); break;
            case "Memory Speed": m_defaultMemorySpeed = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Score": m_score = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    // The CPU test score at stock settings.
    public int Test()
    {
        return m_score;
    }

    public override float GetQuality()
    {
        return Test();
    }

    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        PartDescMotherboard mb = save.motherboardID?.GetPart() as PartDescMotherboard;
        if (mb != null && mb.m_socket != m_socket)
        {
            reason = string.Format("{0} needs a {1} socket; {2} has {3}", m_uiName, m_socket, mb.m_uiName, mb.m_socket);
            return Compatibility.INCOMPATIBLE;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
