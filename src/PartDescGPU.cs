/*
 * Describes a GPU row: memory, stock and maximum clocks, voltage headroom, length, chipset and
 * test score. Quality is the test score. The tuner bounds are built from the stock and maximum
 * clocks and rounded outward to multiples of k_tunerStep. The compatibility check compares the
 * card's chipset with the first card already in a PCI slot before the base checks run.
 */
using System.Linq;
using UnityEngine;

public class PartDescGPU : PartDesc
{
    // Tuner sliders move in whole steps of this many MHz.
    private const int k_tunerStep = 10;

    public int m_vramGb;
    public int m_coreClockFreq;
    public int m_maxCoreClockFreq;
    public int m_memClockFreq;
    public int m_maxMemClockFreq;
    public int m_maxVoltageIncrease;
    public int m_length;
    public string m_chipSet = string.Empty;
    public bool m_doubleGPU;
    public int m_score;

    public PartDescGPU()
    {
        m_type = Type.GPU;
        m_shopCategory = ShopCategory.GPU;
    }

    public override bool ImportProp(string name, string value, GetString errorStack)
    {
        switch (name)
        {
            case "VRAM": m_vramGb = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Core Clock": m_coreClockFreq = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Core Clock": m_maxCoreClockFreq = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Mem Clock": m_memClockFreq = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Mem Clock": m_maxMemClockFreq = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Max Voltage Increase": m_maxVoltageIncrease = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Length": m_length = HTMLTableReader.GetIntFromString(errorStack, value); break;
            case "Chipset": m_chipSet = value; break;
            case "Double GPU": m_doubleGPU = HTMLTableReader.GetBoolFromString(errorStack, value); break;
            case "Score": m_score = HTMLTableReader.GetIntFromString(errorStack, value); break;
            default: return base.ImportProp(name, value, errorStack);
        }
        return true;
    }

    // The GPU test score at stock clocks.
    public int Test()
    {
        return m_score;
    }

    public override float GetQuality()
    {
        return Test();
    }

    // The tuner offers as much below stock as the maximum is above it, widened to whole steps.
    public int CoreClockMaxTunerFreq => TunerMax(m_coreClockFreq, m_maxCoreClockFreq);
    public int MemClockMaxTunerFreq => TunerMax(m_memClockFreq, m_maxMemClockFreq);

    /// <summary>
    /// E.g. stock 1500 with max 1805: the lower bound is 2×1500−1805 = 1195, and the top rounds up
    /// from 1805 to 1810. Only the top is returned.
    /// </summary>
    private static int TunerMax(int stock, int max)
    {
        GetTunerRange(2 * stock - max, max, out int _, out int top);
        return top;
    }

    /// <summary>
    /// Floors min down and ceils max up to multiples of 10, so the range only widens: 1195 gives
    /// 1190 and −15 gives −20.
    /// </summary>
    public static void GetTunerRange(int min, int max, out int tunerMin, out int tunerMax)
    {
        tunerMin = Mathf.FloorToInt((float)min / k_tunerStep) * k_tunerStep;
        tunerMax = Mathf.CeilToInt((float)max / k_tunerStep) * k_tunerStep;
    }

    // Two cards in one PC run as a pair, so they must share a chipset.
    public override Compatibility GetCompatiblity(ComputerSave save, out string reason)
    {
        // Only the first GPU found in pciSlots is compared, and null slots are skipped. With no
        // pciSlots array, or no card installed, only the base checks apply. Chipset names must
        // match exactly, case included.
        PartDescGPU other = save.pciSlots?.Where(x => x != null).Select(x => x.GetPart() as PartDescGPU).FirstOrDefault(x => x != null);
        if (other != null && other.m_chipSet != m_chipSet)
        {
            reason = string.Format("{0} cannot pair with {1}", m_uiName, other.m_uiName);
            return Compatibility.INCOMPATIBLE;
        }
        return base.GetCompatiblity(save, out reason);
    }
}
