/*
 * Reads one prebuilt PC row through ImportProp, one column at a time, into fields that
 * GenerateComputer turns into a ComputerSave. Part ids are resolved while reading, and entries for
 * which PartsDatabase gives no PartDesc are skipped. GenerateComputer lays out the save from the
 * case and motherboard before placing the other parts. It adds software through SetSoftware only
 * when the OS column was yes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A prebuilt PC from the prebuilds table, and the software it comes with. Columns: "Id", "Parts"
// (part ids split by commas or repeated columns; "id@2" puts the part in slot 2), "OS" (yes when
// the drive has an operating system), "Programs" (ids split by commas), "Wallpaper",
// "Cable" (default cable id), "Thermal Paste" (yes unless no).
public class ComputerSpec : HTMLTableReadable
{
    public class PartDescWithSlot
    {
        public PartDesc m_desc;
        /// <summary>
        /// -1 means no slot was asked for, and PutPart receives it unchanged.
        /// </summary>
        public int m_slot = -1;
    }

    public string m_id;
    public List<PartDescWithSlot> m_parts = new List<PartDescWithSlot>();
    public bool m_os;
    public string[] m_programs = new string[0];
    public string m_wallpaper;
    public string m_cableId;
    public bool m_thermalPaste = true;

    /// <summary>
    /// Returns true for a known column and false otherwise; Parts and Programs append, so repeated
    /// columns add up, while the other columns overwrite.
    /// </summary>
    public bool ImportProp(string _name, string _value, GetString _errorStack)
    {
        switch (_name)
        {
            case "Id":
                m_id = _value;
                return true;
            case "Parts":
                foreach (string entry in Split(_value))
                {
                    // "id@2" gives the id and slot 2; without an @ the slot stays -1, and text
                    // after a second @ is ignored.
                    string[] idSlot = entry.Split('@');
                    PartDesc desc = PartsDatabase.GetDesc(idSlot[0].Trim(), _errorStack);
                    if (desc != null)
                    {
                        m_parts.Add(new PartDescWithSlot { m_desc = desc, m_slot = idSlot.Length > 1 ? HTMLTableReader.GetIntFromString(_errorStack, idSlot[1]) : -1 });
                    }
                }
                return true;
            case "OS":
                m_os = HTMLTableReader.GetBoolFromString(_errorStack, _value);
                return true;
            case "Programs":
                m_programs = m_programs.Concat(Split(_value)).ToArray();
                return true;
            case "Wallpaper":
                m_wallpaper = _value;
                return true;
            case "Cable":
                m_cableId = _value;
                return true;
            case "Thermal Paste":
                // An empty cell keeps paste applied; any other text is parsed as a boolean.
                m_thermalPaste = _value.Length == 0 || HTMLTableReader.GetBoolFromString(_errorStack, _value);
                return true;
        }
        return false;
    }

    private static IEnumerable<string> Split(string _value)
    {
        // "a, ,b" yields a and b, because entries are trimmed and blank ones are dropped.
        return _value.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0);
    }

    private static T Prefab<T>(PartDesc _desc) where T : Component
    {
        GameObject prefab = PartsDatabase.GetPrefab(_desc);
        return prefab ? prefab.GetComponent<T>() : null;
    }

    // The case sizes the case slots and the motherboard its own, so they go in first; a part
    // without a free slot is reported and left out.
    public ComputerSave GenerateComputer()
    {
        ComputerSave save = new ComputerSave();
        save.thermalPasteApplied = m_thermalPaste;
        save.defaultCableId = m_cableId;
        Case casePrefab = null;
        // The case ranks 0, the motherboard 1 and everything else 2; OrderBy is stable, so parts
        // of the same rank keep table order.
        foreach (PartDescWithSlot part in m_parts.OrderBy(x => x.m_desc.m_type == PartDesc.Type.CASE ? 0 : x.m_desc.m_type == PartDesc.Type.MOTHERBOARD ? 1 : 2))
        {
            PartInstance instance = new PartInstance(part.m_desc.m_id);
            if (part.m_desc.m_type == PartDesc.Type.CASE)
            {
                save.caseID = instance;
                casePrefab = Prefab<Case>(part.m_desc);
                if (casePrefab)
                {
                    save.gpuSlotsInCase = casePrefab.m_disallowMotherboardGPUSlots;
                    save.InitForCase(casePrefab);
                }
            }
            else if (part.m_desc.m_type == PartDesc.Type.MOTHERBOARD)
            {
                save.motherboardID = instance;
                Motherboard mb = Prefab<Motherboard>(part.m_desc);
                // If no case prefab came first, the motherboard is recorded but its slots are not
                // set up.
                if (casePrefab && mb)
                {
                    save.InitForMB(casePrefab, mb);
                }
            }
            else if (!save.PutPart(part.m_desc.m_type, instance, part.m_slot, false))
            {
                Debug.LogWarningFormat("ComputerSpec {0}: no slot for {1}", m_id, part.m_desc.m_id);
            }
        }
        if (m_os)
        {
            SetSoftware(save);
        }
        return save;
    }

    public void SetSoftware(ComputerSave _save)
    {
        // Programs are cloned so that later changes to the save's list leave this spec unchanged;
        // the LED config is built from the given save, which in GenerateComputer already holds its
        // parts.
        _save.m_software = new ComputerSoftware { m_programs = (string[])m_programs.Clone(), m_wallpaper = m_wallpaper, m_LEDConfig = LEDDriverConfig.CreateForComputer(_save) };
    }
}
