/*
 * Describes a motherboard: socket, form factor, overclocking flag and the memory speeds its BIOS
 * offers. The compatibility check checks the installed case first, returning WONT_FIT if the case
 * lacks this size. It then checks the installed CPU, returning INCOMPATIBLE on a socket mismatch.
 * These mirror the checks in PartDescCase and PartDescCPU, so either install order finds the
 * conflict.
 */
using System.Collections.Generic;
using System.Linq;

public class PartDescMotherboard : PartDesc
{
    public CpuSocket m_socket;
    public MotherboardType m_size;
    public bool m_canOverclock;
    public int m_defaultMemorySpeed;
    // Ascending; the BIOS snaps the memory clock to these.
    public List<int> m_memorySpeeds = new List<int>();

    public PartDescMotherboard()
    {
        m_type = Type.MOTHERBOARD;
        m_shopCategory = ShopCategory.Motherboard;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "Socket": m_socket = GetEnum<CpuSocket>(errorStack, value); break;
            case "Size": m_size = GetEnum<MotherboardType>(errorStack, value); break;
            case "Overclock": m_canOverclock = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "Memory Speed": m_defaultMemorySpeed = HTMLTableReader.GetIntFromString(errorStack, value); break;
            // E.g. "3200, 2400;2666" becomes [2400, 2666, 3200]; sorting here keeps the list
            // ascending whatever order the cell uses.
            case "Memory Speeds": m_memorySpeeds = GetList(value).Select(x => HTMLTableReader.GetIntFromString(errorStack, x)).OrderBy(x => x).ToList(); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        PartDescCase caseDesc = save.caseID?.GetPart() as PartDescCase;
        // The size check comes first, so a board that fails both the size and socket checks
        // reports only the size.
        if (caseDesc != null && !caseDesc.m_motherboardTypes.Contains(m_size))
        {
            reason = string.Format("{0} does not take a {1} motherboard", caseDesc.m_uiName, m_size);
            return Compatibility.WONT_FIT;
        }
        PartDescCPU cpu = save.cpuID?.GetPart() as PartDescCPU;
        if (cpu != null && cpu.m_socket != m_socket)
        {
            reason = string.Format("{0} needs a {1} socket; {2} has {3}", cpu.m_uiName, cpu.m_socket, m_uiName, m_socket);
            return Compatibility.INCOMPATIBLE;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
