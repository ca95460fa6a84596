/*
 * Lists the parts of the computer owning this window. Each part gets a header row with its type
 * and name, and child rows linked under it, each holding a localized label and a function that
 * produces its value. Every enable destroys the previous rows and rebuilds them a frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The hardware info program of the in-game PC: a row for each part with its name, expanding to its figures (clocks and temperature kept current).
public class HWInfoApp : MonoBehaviour
{
    /// <summary>
    /// One prefab serves both headers and children, all created flat under m_content; nesting comes
    /// from AddChild, not the transform tree.
    /// </summary>
    public HWInfoRow m_rowPrefab;
    public Transform m_content;

    /// <summary>
    /// Holds headers and children alike, so a rebuild destroys every row made before.
    /// </summary>
    private readonly List<HWInfoRow> m_rows = new List<HWInfoRow>();

    // The window is parented under the OS after it is enabled, so the tree is built a frame later.
    private void OnEnable()
    {
        StartCoroutine(Build());
    }

    private IEnumerator Build()
    {
        yield return null;
        // Cleared before the computer check, so a computer without a save still ends with no rows.
        m_rows.ForEach(x => Destroy(x.gameObject));
        m_rows.Clear();
        ComputerSave pc = GetComponentInParent<VirtualComputer>().GetComputer();
        if (pc == null)
        {
            yield break;
        }
        foreach (PartInstance part in pc.GetAllParts())
        {
            PartDesc desc = part.GetPart();
            HWInfoRow row = Row(desc.m_uiTypeName, desc.m_uiName);
            // A part of any other type gets a header with no children.
            switch (desc)
            {
                case PartDescCPU:
                    // Clock and temperature read through pc at each call, so they follow the
                    // current BIOS settings; sizes and RAM speed come from the part description.
                    Child(row, "HWInfo/CLOCK", () => pc.GetBiosConfig().GetCPUSpeed() + " MHz");
                    Child(row, "HWInfo/LOAD_TEMP", () => (int)pc.GetCPULoadInternalTemp() + "°C");
                    break;
                case PartDescGPU gpu:
                    Child(row, "HWInfo/CORE_CLOCK", () => pc.GetBiosConfig().m_gpuClock + " MHz");
                    Child(row, "HWInfo/MEM_CLOCK", () => pc.GetBiosConfig().m_gpuMemClock + " MHz");
                    Child(row, "HWInfo/SIZE", () => gpu.m_vramGb + " GB");
                    break;
                case PartDescRAM ram:
                    Child(row, "HWInfo/SIZE", () => ram.m_sizeGb + " GB");
                    Child(row, "HWInfo/CLOCK", () => ram.m_speedMhz + " MHz");
                    break;
                case PartDescStorage storage:
                    Child(row, "HWInfo/SIZE", () => storage.m_sizeGb + " GB");
                    break;
                case PartDescPSU:
                    Child(row, "HWInfo/POWER", () => desc.m_wattage + " W");
                    break;
            }
        }
    }

    private HWInfoRow Row(string _key, string _value)
    {
        HWInfoRow row = Instantiate(m_rowPrefab, m_content);
        row.Init(_key, _value);
        m_rows.Add(row);
        return row;
    }

    private void Child(HWInfoRow _parent, string _key, Func<string> _value)
    {
        HWInfoRow row = Instantiate(m_rowPrefab, m_content);
        // The label is localized once, when the row is built; header rows in Row take their text
        // as given.
        row.Init(_key.Localized(), _value);
        m_rows.Add(row);
        _parent.AddChild(row);
    }
}
