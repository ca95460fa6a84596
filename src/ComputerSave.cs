/*
 * Holds a saved PC as single-part fields plus per-slot arrays of PartInstance, where a null entry
 * is an empty slot, and derives every figure from them on demand. Parts go in through PutPart and
 * Put, which check compatibility against this save, or through ReplacePart and the setters
 * SlotPairs hands out. Power comes from the CPU, GPUs and other parts at the BIOS settings, and
 * feeds case temperature, then chip temperatures, then failure times and benchmark scores.
 * GetBiosConfig creates the BIOS config when absent and updates it from the parts on each call, so
 * many reads change state. OnAfterDeserialize turns null collections into empty ones, and Clone,
 * Finish and FixOldVersions run it before reading the arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A PC as saved: the parts in each slot, case state, cables, pipes, loops, BIOS and job status,
// and the figures the game reads from them (scores, temperatures, power, voltages).
[Serializable]
public class ComputerSave
{
    /// <summary>
    /// One installed cable record. Clone copies the array but not these objects, so a clone and its
    /// source share each CableSave.
    /// </summary>
    [Serializable]
    public class CableSave
    {
        public string m_desc;
        public string m_from;
        public string m_to;
        public bool m_playerChoice;
    }

    /// <summary>
    /// Chips at or above these temperatures under load fail (HeatFailure) and lose speed
    /// (Throttle).
    /// </summary>
    const float k_cpuShutdownTemp = 100f;
    const float k_gpuShutdownTemp = 95f;
    /// <summary>
    /// Degrees per watt when there is no CPU cooler, or a water part sits on a loop that is not
    /// ready. Against 0.35 for an air cooler, a 100 W CPU runs 150 degrees over the case air.
    /// </summary>
    const float k_noCooler = 1.5f;

    /// <summary>
    /// Single-part slots; null means nothing is installed there.
    /// </summary>
    public PartInstance caseID;
    public PartInstance motherboardID;
    public PartInstance cpuID;
    public PartInstance cpuCoolerID;
    public PartInstance psuID;
    /// <summary>
    /// These start empty. InitForCase and InitForMB size them to the prefabs, and an unchecked
    /// PutPart can grow one past its end.
    /// </summary>
    public PartInstance[] pciSlots = new PartInstance[0];
    public PartInstance[] ramSlots = new PartInstance[0];
    public PartInstance[] storageSlots = new PartInstance[0];
    public PartInstance[] m2Slots = new PartInstance[0];
    public PartInstance[] usbSlots = new PartInstance[0];
    public PartInstance[] caseFanSlots = new PartInstance[0];
    public PartInstance[] radiatorSlots = new PartInstance[0];
    public PartInstance[] reservoirSlots = new PartInstance[0];
    /// <summary>
    /// InitForCase fills the misc and PCI cover flags with true, and fills the optional flags from
    /// whether each optional case slot holds a component.
    /// </summary>
    public bool[] miscCaseSlots = new bool[0];
    public bool[] casePciCovers = new bool[0];
    public bool[] optionalCaseSlots = new bool[0];
    /// <summary>
    /// Decides whether pciSlots pairs with the case's GPU slots or the motherboard's, both in
    /// InitForMB and in SlotPairs.
    /// </summary>
    public bool gpuSlotsInCase;
    public bool thermalPasteApplied;
    public bool cpuCoolerChangedByPlayer;
    public string defaultCableId;
    public string defaultPipeId;
    public string defaultPipeConnectorId;
    public string defaultCoolantId;
    public CableSave[] cablesInstalled = new CableSave[0];
    public WaterPipeSave[] pipesInstalled = new WaterPipeSave[0];
    /// <summary>
    /// InstallCustomWaterCooling adds loops here and FixLoops prunes them. CheckStatus reports any
    /// loop that is incomplete or has no coolant.
    /// </summary>
    public List<WaterLoopSave> m_loops = new List<WaterLoopSave>();
    public List<GameObjectRelativePath> m_openPins;
    public ComputerCareerStatus m_status = new ComputerCareerStatus();
    public BiosConfig m_biosConfig;
    /// <summary>
    /// Not serialized, so it is lost on save. MemberwiseClone in Clone still copies it to the
    /// clone.
    /// </summary>
    [NonSerialized] private string m_invalidReason;

    public List<PartInstance> allStorageSlots
    {
        // A new list on each call, with SATA drives before M.2 drives. Writing to it does not
        // change the save.
        get { return storageSlots.Concat(m2Slots).ToList(); }
    }

    // The software lives on the boot drive, so it moves with the drive.
    public ComputerSoftware m_software
    {
        get { PartInstance drive = GetSoftwareDrive(); return drive == null ? null : drive.m_software; }
        set { PartInstance drive = GetSoftwareDrive(); if (drive != null) drive.m_software = value; }
    }

    private PartInstance GetSoftwareDrive()
    {
        // With a motherboard the BIOS names the boot drive, and GetBiosConfig updates the BIOS on
        // the way.
        PartInstance boot = motherboardID == null ? null : GetBiosConfig().GetBootDrive();
        // With no boot drive, the first filled storage slot is used, SATA before M.2. With no
        // drive at all, m_software reads null and its setter does nothing.
        return boot ?? allStorageSlots.FirstOrDefault(x => x != null);
    }

    private static bool Works(PartInstance _part)
    {
        // Empty and broken parts add nothing to any figure that goes through this check.
        return _part != null && !_part.IsBroken();
    }

    private IEnumerable<PartInstance[]> SlotArrays()
    {
        // The array is built on each call from the current fields, so an array swapped in by
        // ReplaceArray or InitForCase is seen. The order here sets the order of GetAllParts.
        return new[] { pciSlots, ramSlots, storageSlots, m2Slots, usbSlots, caseFanSlots, radiatorSlots, reservoirSlots };
    }

    public List<PartInstance> GetAllParts()
    {
        // Single parts come first, then each slot array in SlotArrays order. Broken parts are
        // kept.
        return new[] { caseID, motherboardID, cpuID, cpuCoolerID, psuID }.Concat(SlotArrays().SelectMany(x => x)).Where(x => x != null).ToList();
    }

    public PartInstance GetPart(PartDesc.Type _type)
    {
        // The first part of exactly that type, in GetAllParts order, so asking for GPU does not
        // find a WATER_COOLED_GPU.
        return GetAllParts().FirstOrDefault(x => x.GetPart().m_type == _type);
    }

    /// <summary>
    /// Returns the field's own array, so a write into it changes the save. It returns null for
    /// single-slot types and for types it does not list.
    /// </summary>
    private PartInstance[] SlotsFor(PartDesc.Type _type)
    {
        switch (_type)
        {
            case PartDesc.Type.GPU: case PartDesc.Type.WATER_COOLED_GPU: return pciSlots;
            case PartDesc.Type.RAM: return ramSlots;
            case PartDesc.Type.HDD: case PartDesc.Type.SSD: return storageSlots;
            case PartDesc.Type.M2: return m2Slots;
            case PartDesc.Type.USB_DRIVE: return usbSlots;
            case PartDesc.Type.CASE_FAN: return caseFanSlots;
            case PartDesc.Type.RADIATOR: case PartDesc.Type.LIQUID_COOLER: return radiatorSlots;
            case PartDesc.Type.RESERVOIR: return reservoirSlots;
        }
        return null;
    }

    public bool SetPart(PartDesc.Type _type, PartInstance _part, int _index = 0)
    {
        // Always a checked put, so an incompatible part leaves the slot as it was and the call
        // returns false.
        return PutPart(_type, _part, _index, true);
    }

    // Checked puts keep the old part when the new one is not compatible. Unchecked puts (prebuilds)
    // take the first free slot for index -1 and grow the slot list when needed.
    internal bool PutPart(PartDesc.Type _type, PartInstance _part, int _index, bool _check)
    {
        // Single-slot types ignore the index.
        switch (_type)
        {
            case PartDesc.Type.CASE: return Put(ref caseID, _part, _check);
            case PartDesc.Type.MOTHERBOARD: return Put(ref motherboardID, _part, _check);
            case PartDesc.Type.CPU: return Put(ref cpuID, _part, _check);
            case PartDesc.Type.PSU: return Put(ref psuID, _part, _check);
            case PartDesc.Type.AIR_COOLER: case PartDesc.Type.CPU_BLOCK: return Put(ref cpuCoolerID, _part, _check);
        }
        PartInstance[] slots = SlotsFor(_type);
        // A type with no slot array cannot be placed and returns false.
        if (slots == null)
        {
            return false;
        }
        // Example: slots [A, null, B] and index -1 give index 1; slots [A, B] give index 2, which
        // the resize below then makes room for.
        if (!_check && _index < 0)
        {
            _index = Array.IndexOf(slots, null);
            _index = _index < 0 ? slots.Length : _index;
        }
        if (!_check && _index >= slots.Length)
        {
            // Array.Resize allocates a new array, so the field must be pointed at it. ReplaceArray
            // finds the field by comparing references with the old array that SlotsFor still
            // returns. Example: length 2 and index 4 give length 5, with entries 2 and 3 null.
            Array.Resize(ref slots, _index + 1);
            ReplaceArray(SlotsFor(_type), slots);
        }
        // A checked put with an index out of range returns false and changes nothing.
        return _index >= 0 && _index < slots.Length && Put(ref slots[_index], _part, _check);
    }

    private void ReplaceArray(PartInstance[] _old, PartInstance[] _new)
    {
        if (_old == pciSlots) pciSlots = _new;
        else if (_old == ramSlots) ramSlots = _new;
        else if (_old == storageSlots) storageSlots = _new;
        else if (_old == m2Slots) m2Slots = _new;
        else if (_old == usbSlots) usbSlots = _new;
        else if (_old == caseFanSlots) caseFanSlots = _new;
        else if (_old == radiatorSlots) radiatorSlots = _new;
        else if (_old == reservoirSlots) reservoirSlots = _new;
    }

    private bool Put(ref PartInstance _slot, PartInstance _part, bool _check)
    {
        PartInstance old = _slot;
        // The slot is emptied before the check, so GetCompatiblity sees this save without the part
        // being replaced. If the check fails, the old part is put back.
        _slot = null;
        string reason;
        // A null part always succeeds and empties the slot.
        if (!_check || _part == null || _part.GetPart().GetCompatiblity(this, out reason) == Compatibility.COMPATIBLE)
        {
            _slot = _part;
            return true;
        }
        _slot = old;
        return false;
    }

    /// <summary>
    /// Every single-part field holding _old changes. In each slot array and each loop's part list,
    /// only the first match changes.
    /// </summary>
    public void ReplacePart(PartInstance _old, PartInstance _new)
    {
        if (caseID == _old) caseID = _new;
        if (motherboardID == _old) motherboardID = _new;
        if (cpuID == _old) cpuID = _new;
        if (cpuCoolerID == _old) cpuCoolerID = _new;
        if (psuID == _old) psuID = _new;
        // Loops are updated too, so LoopOf still finds the new part in the same loop.
        foreach (PartInstance[] slots in SlotArrays())
        {
            int i = Array.IndexOf(slots, _old);
            if (i >= 0) slots[i] = _new;
        }
        foreach (WaterLoopSave loop in m_loops)
        {
            int i = loop.m_parts.IndexOf(_old);
            if (i >= 0) loop.m_parts[i] = _new;
        }
    }

    public static IEnumerable<PartInstance> GetNewParts(ComputerSave _start, ComputerSave _finish)
    {
        // A null start counts every part of _finish as new. The check uses List.Contains.
        List<PartInstance> old = _start == null ? new List<PartInstance>() : _start.GetAllParts();
        return _finish.GetAllParts().Where(x => !old.Contains(x));
    }

    public static PartInstance FindPartWithLowestQuality(PartInstance[] _parts)
    {
        // OrderBy is stable, so among equal qualities the first in slot order wins. A null or
        // all-empty array gives null.
        return _parts == null ? null : _parts.Where(x => x != null).OrderBy(x => x.GetPart().GetQuality()).FirstOrDefault();
    }

    public ComputerSave Clone()
    {
        // Run first so no array is null when it is cloned below; this also normalizes the source.
        OnAfterDeserialize();
        // MemberwiseClone shares each PartInstance. The arrays below are copied shallowly, so both
        // saves hold the same part, cable and pipe objects but can fill their slots independently.
        ComputerSave c = (ComputerSave)MemberwiseClone();
        c.pciSlots = (PartInstance[])pciSlots.Clone();
        c.ramSlots = (PartInstance[])ramSlots.Clone();
        c.storageSlots = (PartInstance[])storageSlots.Clone();
        c.m2Slots = (PartInstance[])m2Slots.Clone();
        c.usbSlots = (PartInstance[])usbSlots.Clone();
        c.caseFanSlots = (PartInstance[])caseFanSlots.Clone();
        c.radiatorSlots = (PartInstance[])radiatorSlots.Clone();
        c.reservoirSlots = (PartInstance[])reservoirSlots.Clone();
        c.miscCaseSlots = (bool[])miscCaseSlots.Clone();
        c.casePciCovers = (bool[])casePciCovers.Clone();
        c.optionalCaseSlots = (bool[])optionalCaseSlots.Clone();
        c.cablesInstalled = (CableSave[])cablesInstalled.Clone();
        c.pipesInstalled = (WaterPipeSave[])pipesInstalled.Clone();
        // Each loop is cloned, so editing a loop's members or coolant on the clone leaves the
        // source alone.
        c.m_loops = m_loops.Select(x => x.Clone()).ToList();
        c.m_openPins = m_openPins == null ? null : new List<GameObjectRelativePath>(m_openPins);
        // The status is copied field by field, so job progress recorded on the clone does not
        // reach the original.
        c.m_status = new ComputerCareerStatus
        {
            jobID = m_status.jobID, bootedToOS = m_status.bootedToOS, lastBenchMark = m_status.lastBenchMark,
            benchMarkIsCurrent = m_status.benchMarkIsCurrent, ranBenchMark = m_status.ranBenchMark,
            ranOCCT = m_status.ranOCCT, needsScan = m_status.needsScan, inDelivery = m_status.inDelivery
        };
        c.m_biosConfig = m_biosConfig == null ? null : m_biosConfig.Clone();
        return c;
    }

    public BiosConfig GetBiosConfig()
    {
        // Created when first asked for and updated from the current parts on every call. Callers
        // therefore always see settings that fit the installed parts.
        if (m_biosConfig == null)
        {
            m_biosConfig = new BiosConfig();
        }
        m_biosConfig.Update(this);
        return m_biosConfig;
    }

    public PartInstance GetGPU()
    {
        // A working GPU is preferred, then a broken one. A broken card still counts as present for
        // HasAllParts, and CheckStatus then reports BROKEN_PART.
        return pciSlots.FirstOrDefault(x => Works(x) && x.GetPart() is PartDescGPU) ?? pciSlots.FirstOrDefault(x => x != null && x.GetPart() is PartDescGPU);
    }

    private IEnumerable<PartInstance> WorkingGPUs()
    {
        // Lazily evaluated, so each enumeration reflects the slots as they are at that moment.
        return pciSlots.Where(x => Works(x) && x.GetPart() is PartDescGPU);
    }

    private IEnumerable<PartDescRAM> WorkingRAM()
    {
        // Empty, broken and non-RAM entries are skipped.
        return ramSlots.Where(Works).Select(x => x.GetPart() as PartDescRAM).Where(x => x != null);
    }

    public int GetRAM()
    {
        return WorkingRAM().Sum(x => x.m_sizeGb);
    }

    public int GetMinRAMRating()
    {
        // 0 when no working RAM is installed.
        return WorkingRAM().Select(x => x.m_speedMhz).DefaultIfEmpty(0).Min();
    }

    public PartInstance GetBaseRAMInstance()
    {
        // The slowest working stick; among equal speeds, the first in slot order.
        return ramSlots.Where(x => Works(x) && x.GetPart() is PartDescRAM).OrderBy(x => ((PartDescRAM)x.GetPart()).m_speedMhz).FirstOrDefault();
    }

    public PartDescRAM GetBaseRAM()
    {
        PartInstance ram = GetBaseRAMInstance();
        return ram == null ? null : ram.GetPart() as PartDescRAM;
    }

    public int GetStorage()
    {
        // Sizes of working drives in both SATA and M.2 slots.
        return allStorageSlots.Where(Works).Select(x => x.GetPart() as PartDescStorage).Where(x => x != null).Sum(x => x.m_sizeGb);
    }

    public int GetVRAM()
    {
        PartInstance gpu = GetGPU();
        // GetGPU only returns parts whose description is PartDescGPU, so the cast holds. The card
        // may be broken.
        return gpu == null ? 0 : ((PartDescGPU)gpu.GetPart()).m_vramGb;
    }

    public bool ContainsPartInAnyStorageSlot(PartInstance _part)
    {
        return allStorageSlots.Contains(_part);
    }

    public bool IsUSBDriveInserted()
    {
        return usbSlots.Any(x => x != null);
    }

    public bool IsEmptyCase()
    {
        // True only with a case and no motherboard, PSU, drive or PCI card. CPU, RAM and fan slots
        // are not looked at.
        return caseID != null && motherboardID == null && psuID == null && !allStorageSlots.Any(x => x != null) && !pciSlots.Any(x => x != null);
    }

    public int GetNumberInstalled(string _id)
    {
        // Broken parts count.
        return GetAllParts().Count(x => x.GetPartId() == _id);
    }

    public int GetNumberInstalledOrBetterQuality(string _id)
    {
        PartDesc desc = PartsDatabase.GetDesc(_id);
        // Counts working parts of exactly the reference's type at or above its quality; an unknown
        // id gives 0. Example: reference RAM of quality 5 and sticks of quality 5, 7 and 3 give 2.
        return desc == null ? 0 : GetAllParts().Count(x => Works(x) && x.GetPart().m_type == desc.m_type && x.GetPart().GetQuality() >= desc.GetQuality());
    }

    // Upgraded: a working part of the reference's type that beats it, or is the best there is.
    public bool IsUpgraded(string _refId, PartDesc _best)
    {
        PartDesc reference = _refId == null ? null : PartsDatabase.GetDesc(_refId);
        if (reference == null)
        {
            return false;
        }
        // The reference part itself never counts. The given best part counts even when its quality
        // does not beat the reference.
        return GetAllParts().Any(x => Works(x) && x.GetPartId() != _refId && SameKind(x.GetPart().m_type, reference.m_type)
            && (x.GetPart().GetQuality() > reference.GetQuality() || (_best != null && x.GetPartId() == _best.m_id)));
    }

    private static bool SameKind(PartDesc.Type _a, PartDesc.Type _b)
    {
        // Air-cooled and water-cooled GPUs count as one kind, so either can upgrade the other.
        bool gpuA = _a == PartDesc.Type.GPU || _a == PartDesc.Type.WATER_COOLED_GPU;
        bool gpuB = _b == PartDesc.Type.GPU || _b == PartDesc.Type.WATER_COOLED_GPU;
        return _a == _b || (gpuA && gpuB);
    }

    public string GetUIName()
    {
        return caseID == null ? string.Empty : caseID.GetPart().m_uiName;
    }

    public PartInstance GetActiveAIOWaterCooler()
    {
        // All-in-one coolers live in radiator slots.
        return radiatorSlots.FirstOrDefault(x => Works(x) && x.GetPart().m_type == PartDesc.Type.LIQUID_COOLER);
    }

    public PartInstance GetActiveCPUCooler()
    {
        // A working cooler in the CPU cooler slot wins, otherwise the first working all-in-one.
        // InstallWaterCooler empties the CPU cooler slot so the all-in-one takes over.
        return Works(cpuCoolerID) ? cpuCoolerID : GetActiveAIOWaterCooler();
    }

    public bool IsCPUCooled()
    {
        PartInstance cooler = GetActiveCPUCooler();
        // A CPU block only cools when its loop is complete and filled.
        return cooler != null && (cooler.GetPart().m_type != PartDesc.Type.CPU_BLOCK || LoopWorks(cooler));
    }

    // The loop a part is on. Loops saved without their part list stand for every water part.
    private WaterLoopSave LoopOf(PartInstance _part)
    {
        // Example: with loops L1 holding {GPU} and L2 with an empty list, a CPU block not in L1
        // resolves to L2.
        return m_loops.FirstOrDefault(x => x.m_parts.Contains(_part)) ?? m_loops.FirstOrDefault(x => x.m_parts.Count == 0);
    }

    private bool LoopWorks(PartInstance _part)
    {
        WaterLoopSave loop = LoopOf(_part);
        return loop != null && loop.m_complete && !string.IsNullOrEmpty(loop.m_coolant);
    }

    private int RadiatorFans(PartInstance _part)
    {
        PartDescCooler cooler = _part.GetPart() as PartDescCooler;
        // An all-in-one or radiator counts its fan slots, at least 1. A description that is not a
        // PartDescCooler counts as 1.
        return cooler == null ? 1 : Mathf.Max(1, cooler.m_slots);
    }

    private int LoopRadiatorFans(PartInstance _part)
    {
        WaterLoopSave loop = LoopOf(_part);
        // With no loop, or a loop that has an empty part list, every radiator slot counts.
        // Example: working radiators with 3 and 2 fan slots give 5.
        IEnumerable<PartInstance> parts = loop != null && loop.m_parts.Count > 0 ? loop.m_parts : radiatorSlots.AsEnumerable();
        return parts.Where(x => Works(x) && x.GetPart().m_type == PartDesc.Type.RADIATOR).Sum(RadiatorFans);
    }

    // HeatConstants are set from data; a figure left at zero takes the default given here.
    private static float Heat(float _value, float _default)
    {
        // A constant deliberately set to zero cannot be kept; zero always takes the default.
        return _value != 0f ? _value : _default;
    }

    // Degrees per watt from the CPU to the case air: an air cooler s_cpuWattToCelsius (0.35), an
    // all-in-one that over s_waterCoolingBonus (1) times sqrt(its fans), a loop block over
    // s_customWaterCoolingBonus (1.5) times sqrt(the loop's radiator fans); dust (0-1) scales it
    // up, and no paste multiplies it by s_noThermalPasteFactor (1.9).
    private float GetCPUThermalResistance()
    {
        // Example: an air cooler with filth 0.2 and paste applied gives 0.35 × 1.2 = 0.42. An
        // all-in-one with 2 fans and no filth gives 0.35 / 1 / 1.414 ≈ 0.25.
        PartInstance cooler = GetActiveCPUCooler();
        float air = Heat(HeatConstants.s_cpuWattToCelsius, 0.35f);
        float r = k_noCooler;
        if (cooler != null)
        {
            switch (cooler.GetPart().m_type)
            {
                case PartDesc.Type.LIQUID_COOLER: r = air / Heat(HeatConstants.s_waterCoolingBonus, 1f) / Mathf.Sqrt(RadiatorFans(cooler)); break;
                // A loop that is not complete and filled falls back to k_noCooler, which filth
                // then raises further.
                case PartDesc.Type.CPU_BLOCK: r = LoopWorks(cooler) ? air / Heat(HeatConstants.s_customWaterCoolingBonus, 1.5f) / Mathf.Sqrt(Mathf.Max(1, LoopRadiatorFans(cooler))) : k_noCooler; break;
                default: r = air; break;
            }
            r *= 1f + cooler.GetFilth();
        }
        // The paste factor applies even with no cooler: 1.5 × 1.9 = 2.85 degrees per watt.
        return thermalPasteApplied ? r : r * Heat(HeatConstants.s_noThermalPasteFactor, 1.9f);
    }

    // A GPU's own cooler: s_gpuWattToCelsius (0.15) degrees per watt, a water-cooled GPU that over
    // the custom loop bonus and sqrt(the loop's radiator fans).
    private float GetGPUThermalResistance(PartInstance _gpu)
    {
        // Example: 0.15 for an air-cooled card. A water-cooled card on a ready loop with 4
        // radiator fans gets 0.15 / 1.5 / 2 = 0.05, and filth then scales either.
        float r = Heat(HeatConstants.s_gpuWattToCelsius, 0.15f);
        if (_gpu.GetPart().m_type == PartDesc.Type.WATER_COOLED_GPU)
        {
            r = LoopWorks(_gpu) ? r / Heat(HeatConstants.s_customWaterCoolingBonus, 1.5f) / Mathf.Sqrt(Mathf.Max(1, LoopRadiatorFans(_gpu))) : k_noCooler;
        }
        return r * (1f + _gpu.GetFilth());
    }

    private bool IsWaterCooled(PartInstance _part)
    {
        PartDesc.Type type = _part.GetPart().m_type;
        // Water-cooled parts carry their heat to the radiators, so GetCaseLoadTemp leaves their
        // power out of the case air.
        return type == PartDesc.Type.WATER_COOLED_GPU || type == PartDesc.Type.LIQUID_COOLER || type == PartDesc.Type.CPU_BLOCK;
    }

    // A part's rated watts at stock (the Wattage column); a CPU or GPU without one takes 0.02 or
    // 0.1 W per MHz of its stock clock.
    private static float RatedWatts(PartDesc _desc, float _stockMhz, float _perMhz)
    {
        // Example: a GPU with no Wattage value and a 1500 MHz stock core is rated 0.1 × 1500 = 150
        // W.
        return _desc.m_wattage > 0 ? _desc.m_wattage : _perMhz * _stockMhz;
    }

    // Dynamic power grows with the clock and the square of the voltage.
    private float GetCPUPower()
    {
        PartDescCPU cpu = Works(cpuID) ? cpuID.GetPart() as PartDescCPU : null;
        // No power without a working CPU and a motherboard. A stock clock of 0 would divide by
        // zero below.
        if (cpu == null || motherboardID == null || cpu.m_freqMhz <= 0)
        {
            return 0f;
        }
        BiosConfig bios = GetBiosConfig();
        // Example: a 65 W CPU at stock 3600 MHz and 1.2 V, run at 4000 MHz and 1.3 V, draws 65 ×
        // 1.111 × 1.083² ≈ 84.8 W.
        float v = cpu.m_voltage > 0f ? bios.m_cpuVoltage / cpu.m_voltage : 1f;
        return RatedWatts(cpu, cpu.m_freqMhz, 0.02f) * bios.GetCPUSpeed() / cpu.m_freqMhz * v * v;
    }

    private float GetGPUClockRatio(bool _memory)
    {
        // One ratio comes from the lowest-quality card in the PCI slots, broken or not, and
        // applies to every card. If that part is not a GPU, or no motherboard is installed, the
        // ratio is 0.
        PartInstance baseGPU = FindPartWithLowestQuality(pciSlots);
        PartDescGPU desc = baseGPU == null ? null : baseGPU.GetPart() as PartDescGPU;
        if (desc == null || motherboardID == null)
        {
            return 0f;
        }
        BiosConfig bios = GetBiosConfig();
        // A stock clock of 0 gives a ratio of 1. Example: BIOS core 1800 against stock 1500 gives
        // 1.2.
        return _memory ? (desc.m_memClockFreq > 0 ? (float)bios.m_gpuMemClock / desc.m_memClockFreq : 1f)
            : (desc.m_coreClockFreq > 0 ? (float)bios.m_gpuClock / desc.m_coreClockFreq : 1f);
    }

    private float GetGPUPower(PartInstance _gpu)
    {
        PartDescGPU desc = (PartDescGPU)_gpu.GetPart();
        // The BIOS voltage percent squared. Example: 110 percent gives 1.21 times the power.
        float v = GetBiosConfig().m_gpuVoltagePercent / 100f;
        return RatedWatts(desc, desc.m_coreClockFreq, 0.1f) * GetGPUClockRatio(false) * v * v;
    }

    // Everything but the CPU, GPUs and PSU at their rated watts, plus s_systemWattage.
    private float GetOtherPower()
    {
        // s_systemWattage does not go through Heat, so it has no default. The PSU is left out
        // because it supplies the power rather than drawing it.
        return HeatConstants.s_systemWattage + GetAllParts().Where(x => Works(x) && !(x.GetPart() is PartDescCPU) && !(x.GetPart() is PartDescGPU) && x.GetPart().m_type != PartDesc.Type.PSU).Sum(x => x.GetPart().m_wattage);
    }

    private float GetSystemPower()
    {
        // The total load that HasEnoughPower holds against the PSU.
        return GetOtherPower() + GetCPUPower() + WorkingGPUs().Sum(GetGPUPower);
    }

    private bool HasEnoughPower()
    {
        PartDescPSU psu = Works(psuID) ? psuID.GetPart() as PartDescPSU : null;
        // A missing or broken PSU is never enough.
        return psu != null && psu.m_wattage >= GetSystemPower();
    }

    // Case air: room temperature (22) plus the heat of the air-cooled parts and the rest (water
    // carries its heat out through the radiators) at s_componentHeatToCaseHeat (0.1) degrees per
    // watt, over 1 + s_fanAirFlowToCaseCoolingFactor (0.5) per fan (a 140 mm fan counts 140/120).
    public float GetCaseLoadTemp()
    {
        PartInstance cooler = GetActiveCPUCooler();
        // Example: 50 W other parts, a 100 W CPU under an air cooler, a 200 W air-cooled GPU and
        // three 120 mm fans give 22 + 350 × 0.1 / (1 + 0.5 × 3) = 36 degrees.
        float heat = GetOtherPower() + (cooler != null && IsWaterCooled(cooler) ? 0f : GetCPUPower());
        heat += WorkingGPUs().Where(x => !IsWaterCooled(x)).Sum(GetGPUPower);
        // A fan under 80 mm, or one whose description is not a cooler, counts as 120 mm. Every
        // working part in a radiator slot adds its fan count, all-in-ones included.
        float fans = caseFanSlots.Where(Works).Sum(x => FanSize(x) / 120f) + radiatorSlots.Where(Works).Sum(RadiatorFans);
        return Heat(HeatConstants.s_roomTemperature, 22f) + heat * Heat(HeatConstants.s_componentHeatToCaseHeat, 0.1f) / (1f + Heat(HeatConstants.s_fanAirFlowToCaseCoolingFactor, 0.5f) * fans);
    }

    private static float FanSize(PartInstance _fan)
    {
        PartDescCooler fan = _fan.GetPart() as PartDescCooler;
        return fan == null || fan.m_size < 80 ? 120f : fan.m_size;
    }

    public float GetCPULoadInternalTemp()
    {
        // Continuing the case example: 36 + 100 W × 0.42 = 78 degrees.
        return GetCaseLoadTemp() + GetCPUPower() * GetCPUThermalResistance();
    }

    public float GetCPUShutdownTemp()
    {
        return k_cpuShutdownTemp;
    }

    private float GetGPULoadTemp(PartInstance _gpu)
    {
        return GetCaseLoadTemp() + GetGPUPower(_gpu) * GetGPUThermalResistance(_gpu);
    }

    // Past the shutdown temperature the chip throttles: its speed falls to what the cooling can take.
    private float Throttle(float _temp, float _shutdown)
    {
        float caseTemp = GetCaseLoadTemp();
        // Example: chip at 120, shutdown at 100 and case at 40 give 60 / 80 = 0.75 of full speed.
        return _temp <= _shutdown ? 1f : Mathf.Clamp01((_shutdown - caseTemp) / (_temp - caseTemp));
    }

    private static float Lottery(PartInstance _part)
    {
        // Silicon lottery 0 to 100 maps to 0 to 1, clamped.
        return Mathf.Clamp01(_part.GetSiliconLottery() / 100f);
    }

    // Stock voltage at stock clock, 0.25 V more at the CPU's top clock; a good sample needs up to
    // 40% less of the extra.
    public float GetCPUVoltageRequirement()
    {
        // A broken CPU still sets the requirement; only an empty slot or a non-CPU description
        // gives the minimum.
        PartDescCPU cpu = cpuID == null ? null : cpuID.GetPart() as PartDescCPU;
        if (cpu == null)
        {
            return OverclockConstants.s_cpuMinVoltage;
        }
        // Example: stock 3600 MHz, top 4600 MHz and lottery 50 give 0.25 / 1000 × 0.8 = 0.0002 V
        // per MHz, so 4100 MHz needs 0.1 V over stock.
        float slope = 0.25f / Mathf.Max(1f, cpu.m_maxFreqMhz - (float)cpu.m_freqMhz) * (1f - 0.4f * Lottery(cpuID));
        // Below stock clock the requirement drops, but never under s_cpuMinVoltage.
        return Mathf.Max(OverclockConstants.s_cpuMinVoltage, cpu.m_voltage + (GetBiosConfig().GetCPUSpeed() - (float)cpu.m_freqMhz) * slope);
    }

    // The RAM's rated voltage at its rated speed, 0.05 V per 200 MHz away from it. Clock 0 means
    // the BIOS's current RAM speed.
    public float GetRAMVoltageRequirement(int _clock)
    {
        PartInstance ram = GetBaseRAMInstance();
        if (ram == null)
        {
            return OverclockConstants.s_ramMinVoltage;
        }
        PartDescRAM desc = (PartDescRAM)ram.GetPart();
        if (_clock == 0)
        {
            // An existing BIOS config is read as it stands, without the update that GetBiosConfig
            // would run.
            _clock = (m_biosConfig ?? GetBiosConfig()).GetRAMSpeed();
        }
        // Example: a 1.35 V stick rated at 3200 MHz, run at 3600 MHz with lottery 0, needs 1.45 V.
        // A good sample cuts the extra by up to 40 percent.
        float required = desc.m_voltage + (_clock - desc.m_speedMhz) * 0.00025f * (1f - 0.4f * Lottery(ram));
        return Mathf.Max(OverclockConstants.s_ramMinVoltage, required);
    }

    // Voltage percent a GPU needs at the BIOS clocks: 100 at stock, 100 + its maximum increase at
    // its top core or memory clock.
    public float GetGPUVoltageBoostRequired(PartInstance _gpu)
    {
        PartDescGPU desc = _gpu.GetPart() as PartDescGPU;
        if (desc == null)
        {
            return 100f;
        }
        // How far the core clock sits from stock toward its top, as a fraction. Example: stock
        // 1500, top 2000 and ratio 1.2 (1800 MHz) give 0.6.
        float core = (desc.m_coreClockFreq * GetGPUClockRatio(false) - desc.m_coreClockFreq) / Mathf.Max(1f, desc.m_maxCoreClockFreq - desc.m_coreClockFreq);
        float mem = (desc.m_memClockFreq * GetGPUClockRatio(true) - desc.m_memClockFreq) / Mathf.Max(1f, desc.m_maxMemClockFreq - desc.m_memClockFreq);
        // Worked in hundredths so the result keeps two decimals. Example: 0.6 with lottery 0 and a
        // 20 percent maximum increase needs 112; with lottery 100 it needs 100 + 0.6 × 0.7 × 20 =
        // 108.4.
        return (float)Math.Round(10000f + Mathf.Max(0f, Mathf.Max(core, mem)) * (1f - 0.3f * Lottery(_gpu)) * desc.m_maxVoltageIncrease * 100f) / 100f;
    }

    public float GetTimeToFailureUnderCPULoad(out EmergencyShutdownReason _reason)
    {
        // Checks run in order (power, then parts present, then CPU voltage, RAM voltage and heat),
        // and the first failure decides the reason.
        _reason = EmergencyShutdownReason.NO_SHUTDOWN;
        if (!HasEnoughPower())
        {
            _reason = EmergencyShutdownReason.WATTAGE;
            // A short fixed time for a PSU that cannot carry the load.
            return 1f;
        }
        if (cpuID == null || motherboardID == null)
        {
            // With no CPU or motherboard there is no CPU load, so nothing fails.
            return float.PositiveInfinity;
        }
        BiosConfig bios = GetBiosConfig();
        float cpuShort = GetCPUVoltageRequirement() - bios.m_cpuVoltage;
        // RAM voltage counts only when a working stick is installed.
        float ramShort = GetBaseRAM() == null ? 0f : GetRAMVoltageRequirement(0) - bios.m_RAMVoltage;
        if (cpuShort > 0.001f)
        {
            _reason = EmergencyShutdownReason.CPU_UNDER_VOLTAGE;
            // Example: a shortfall of 0.05 V gives 5 + 55 × 0.5 = 32.5. A shortfall of 0.1 V or
            // more gives 5, and a tiny one nearly 60.
            return 5f + 55f * Mathf.Clamp01(1f - cpuShort / 0.1f);
        }
        if (ramShort > 0.001f)
        {
            _reason = EmergencyShutdownReason.RAM_UNDER_VOLTAGE;
            return 5f + 55f * Mathf.Clamp01(1f - ramShort / 0.1f);
        }
        return HeatFailure(GetCPULoadInternalTemp(), k_cpuShutdownTemp, EmergencyShutdownReason.CPU_HEAT, ref _reason);
    }

    public float GetTimeToFailureUnderGPULoad(out EmergencyShutdownReason _reason)
    {
        _reason = EmergencyShutdownReason.NO_SHUTDOWN;
        if (!HasEnoughPower())
        {
            _reason = EmergencyShutdownReason.WATTAGE;
            return 1f;
        }
        // Infinity when no working GPU is installed.
        float time = float.PositiveInfinity;
        foreach (PartInstance gpu in WorkingGPUs())
        {
            float boostShort = GetGPUVoltageBoostRequired(gpu) - GetBiosConfig().m_gpuVoltagePercent;
            if (boostShort > 0.001f)
            {
                _reason = EmergencyShutdownReason.GPU_UNDER_VOLTAGE;
                // Under-voltage on any card returns at once. Example: 5 percent short gives 32.5.
                return 5f + 55f * Mathf.Clamp01(1f - boostShort / 10f);
            }
            // The earliest heat failure among the cards wins. The reason becomes GPU_HEAT if any
            // card reaches shutdown.
            time = Mathf.Min(time, HeatFailure(GetGPULoadTemp(gpu), k_gpuShutdownTemp, EmergencyShutdownReason.GPU_HEAT, ref _reason));
        }
        return time;
    }

    // Past shutdown the chip heats up from the case temperature; the further past, the sooner it trips.
    private float HeatFailure(float _temp, float _shutdown, EmergencyShutdownReason _heat, ref EmergencyShutdownReason _reason)
    {
        if (_temp < _shutdown)
        {
            // Below shutdown the chip never fails.
            return float.PositiveInfinity;
        }
        _reason = _heat;
        float caseTemp = GetCaseLoadTemp();
        // Example: shutdown 100, case 40 and chip 160 give 120 × 60 / 120 = 60. A chip exactly at
        // shutdown gives 120. The Max guards the division.
        return 120f * (_shutdown - caseTemp) / Mathf.Max(1f, _temp - caseTemp);
    }

    public bool HasAllParts(List<string> _missing)
    {
        // The caller's list may be null or already hold entries. Only entries added here decide
        // the result.
        List<string> missing = _missing ?? new List<string>();
        int before = missing.Count;
        Need(missing, caseID != null, PartDesc.Type.CASE);
        Need(missing, motherboardID != null, PartDesc.Type.MOTHERBOARD);
        Need(missing, cpuID != null, PartDesc.Type.CPU);
        // The cooler is reported as an air cooler, but a working CPU-slot cooler or a working
        // all-in-one satisfies it. A broken cooler in the slot counts as missing.
        Need(missing, GetActiveCPUCooler() != null, PartDesc.Type.AIR_COOLER);
        Need(missing, ramSlots.Any(x => x != null), PartDesc.Type.RAM);
        // Any drive, SATA or M.2, satisfies storage, which is reported under the HDD name.
        Need(missing, allStorageSlots.Any(x => x != null), PartDesc.Type.HDD);
        Need(missing, GetGPU() != null, PartDesc.Type.GPU);
        Need(missing, psuID != null, PartDesc.Type.PSU);
        return missing.Count == before;
    }

    private static void Need(List<string> _missing, bool _has, PartDesc.Type _type)
    {
        if (!_has)
        {
            // The part type's name is looked up in s_typeNames by the enum's index and put into
            // the localized MISSING_PART text.
            _missing.Add(string.Format("PCStatus/MISSING_PART".Localized(), ("PartTypes/" + PartDesc.s_typeNames[(int)_type]).Localized()));
        }
    }

    public bool IsWithinLimits(List<string> _problems)
    {
        // A null list is allowed. Only problems added here decide the result.
        List<string> problems = _problems ?? new List<string>();
        int before = problems.Count;
        EmergencyShutdownReason reason;
        GetTimeToFailureUnderCPULoad(out reason);
        if (reason != EmergencyShutdownReason.NO_SHUTDOWN)
        {
            problems.Add(("PCStatus/" + reason).Localized());
        }
        GetTimeToFailureUnderGPULoad(out reason);
        // WATTAGE is skipped here because the CPU check above runs the same power test and has
        // already reported it.
        if (reason != EmergencyShutdownReason.NO_SHUTDOWN && reason != EmergencyShutdownReason.WATTAGE)
        {
            problems.Add(("PCStatus/" + reason).Localized());
        }
        if (motherboardID != null)
        {
            BiosConfig bios = GetBiosConfig();
            // The CPU and every stick, broken or not, are held to their own maximum voltage; a
            // maximum of 0 sets no limit. Working GPUs may not go above 100 plus their maximum
            // increase.
            if (OverVoltage(cpuID, bios.m_cpuVoltage) || ramSlots.Any(x => OverVoltage(x, bios.m_RAMVoltage))
                || WorkingGPUs().Any(x => bios.m_gpuVoltagePercent > 100 + ((PartDescGPU)x.GetPart()).m_maxVoltageIncrease))
            {
                problems.Add("PCStatus/OVER_VOLTAGE".Localized());
            }
        }
        return problems.Count == before;
    }

    private static bool OverVoltage(PartInstance _part, float _voltage)
    {
        return _part != null && _part.GetMaxVoltage() > 0f && _voltage > _part.GetMaxVoltage();
    }

    // A job's stored PC is checked without its cables, which only exist once it is built on a bench.
    public bool CheckStatus(out string _status, Job _job = null)
    {
        // Without a case only ADD_CASE is reported. Missing parts stop the later checks, and
        // limits are checked only when nothing else is wrong.
        List<string> problems = new List<string>();
        if (caseID == null)
        {
            problems.Add(I2.Loc.ScriptLocalization.PCStatus.ADD_CASE);
        }
        else if (HasAllParts(problems))
        {
            List<PartInstance> parts = GetAllParts();
            if (parts.Any(x => x.IsBroken()))
            {
                problems.Add("PCStatus/BROKEN_PART".Localized());
            }
            // Cables only exist on the bench, so unplugged connectors are reported only when no
            // job is given.
            if (_job == null && parts.Any(x => !x.IsConnected()))
            {
                problems.Add(I2.Loc.ScriptLocalization.PCStatus.NOT_PLUGGED_IN);
            }
            if (m_loops.Any(x => !x.m_complete || string.IsNullOrEmpty(x.m_coolant)))
            {
                problems.Add("PCStatus/LOOP_NOT_READY".Localized());
            }
            if (problems.Count == 0)
            {
                IsWithinLimits(problems);
            }
        }
        // Problems are joined one per line.
        _status = problems.Count == 0 ? "PCStatus/WORKING".Localized() : string.Join("\n", problems);
        return problems.Count == 0;
    }

    public void MarkJobInvalid(Objective _objective, string _reason = null)
    {
        // The objective's type name and the reason are stored for IsValidForJob to report.
        m_invalidReason = string.Format("{0} {1}", _objective.GetType(), _reason);
    }

    public bool IsValidForJob(Job _job)
    {
        // Unlike CheckStatus, this skips broken parts, cables and loops. _job is only read when
        // there is a problem to log.
        List<string> problems = new List<string>();
        if (m_invalidReason != null)
        {
            problems.Add(m_invalidReason);
        }
        else if (HasAllParts(problems))
        {
            IsWithinLimits(problems);
        }
        if (problems.Count > 0)
        {
            Job.LogPCOrJobWarningFormat(_job.GetDesc().m_isStory, "Discarded a PC for job {0}: {1}", _job.GetDesc().m_id, string.Join(", ", problems));
        }
        return problems.Count == 0;
    }

    public bool PhysicalComputerHasCollisions(JobDesc _desc)
    {
        WorkshopController ctrl = WorkshopController.Get();
        // False with no workshop controller or slot system. A null job description is treated as a
        // story job.
        return ctrl && ctrl.slsys && ctrl.slsys.PhysicComputerHasCollisions(this, _desc == null || _desc.m_isStory);
    }

    // CPU test: the CPU's own test figure scaled by clock, by RAM speed against the board's default
    // (within 0.9 to 1.15) and 5% less on a single stick; throttled when too hot.
    public int Get3dMarkCPUScore()
    {
        // A CPU score needs a working CPU, a motherboard, working RAM and a nonzero stock clock.
        PartDescCPU cpu = Works(cpuID) ? cpuID.GetPart() as PartDescCPU : null;
        PartDescMotherboard mb = motherboardID == null ? null : motherboardID.GetPart() as PartDescMotherboard;
        if (cpu == null || mb == null || GetBaseRAM() == null || cpu.m_freqMhz <= 0)
        {
            return 0;
        }
        BiosConfig bios = GetBiosConfig();
        // Example: BIOS RAM at 3600 against a board default of 3200 gives 0.85 + 0.15 × 1.125 ≈
        // 1.019. At 1600 the raw 0.925 is kept, and anything below 0.9 is raised to 0.9.
        float ram = Mathf.Clamp(0.85f + 0.15f * bios.GetRAMSpeed() / Mathf.Max(1f, mb.m_defaultMemorySpeed), 0.9f, 1.15f) * (WorkingRAM().Count() > 1 ? 1f : 0.95f);
        // Example: a test figure of 10000 at 4000 MHz against 3600 stock, with the factor 1.019
        // and no throttling, scores about 11319.
        return (int)((float)cpu.Test() * bios.GetCPUSpeed() / (float)cpu.m_freqMhz * ram * Throttle(GetCPULoadInternalTemp(), k_cpuShutdownTemp));
    }

    // Graphics test: each GPU's test figure scaled by core (75%) and memory (25%) clocks, throttled
    // when too hot; the best card counts fully, each further card (up to the count) adds 60%.
    public int Get3dMarkGPUTestScore(int _maxGPUs)
    {
        // One clock ratio for all cards, taken from GetGPUClockRatio.
        float core = GetGPUClockRatio(false), mem = GetGPUClockRatio(true);
        IEnumerable<float> scores = WorkingGPUs().Select(x => (float)((PartDescGPU)x.GetPart()).Test() * (0.75f * core + 0.25f * mem) * Throttle(GetGPULoadTemp(x), k_gpuShutdownTemp));
        // Example: cards scoring 10000, 8000 and 6000 with a limit of 2 give 10000 + 0.6 × 8000 =
        // 14800.
        return (int)scores.OrderByDescending(x => x).Take(Mathf.Max(0, _maxGPUs)).Select((x, i) => i == 0 ? x : 0.6f * x).Sum();
    }

    public int Get3dMarkGPUScore()
    {
        // The limit is the number of PCI slots, so every working card counts.
        return Get3dMarkGPUTestScore(pciSlots.Length);
    }

    // Overall: the weighted harmonic mean of the graphics (85%) and CPU (15%) scores.
    public int Get3dMarkScore()
    {
        float cpu = Get3dMarkCPUScore(), gpu = Get3dMarkGPUScore();
        // A zero CPU or GPU score gives 0. Example: GPU 14800 and CPU 11319 give about 14148, so
        // the weaker score pulls the total down more than an average would.
        return cpu <= 0f || gpu <= 0f ? 0 : (int)(1f / (0.85f / gpu + 0.15f / cpu));
    }

    public int GetRetailValue()
    {
        // Broken parts count at their new value.
        return GetAllParts().Sum(x => x.GetNewValue());
    }

    public int GetResaleValue()
    {
        return GetAllParts().Sum(x => x.GetResaleValue());
    }

    /// <summary>
    /// Sums the budget value of each part that the job did not supply.
    /// </summary>
    public int DLC2GetValuePaidForParts()
    {
        // The parts the job did not bring: all of them on a PC of no job, such as one for sale.
        return GetAllParts().Where(x => m_status.jobID == 0 || x.GetJobId() != m_status.jobID).Sum(x => x.GetBudgetValue());
    }

    public bool DLC2PreventPCSale()
    {
        // The PC cannot be sold if it belongs to a job, or if any of its parts was brought by one.
        return m_status.jobID != 0 || GetAllParts().Any(x => x.GetJobId() != 0);
    }

    public void InitForCase(Case _case)
    {
        // Array.Resize keeps existing entries up to the new length; parts past the end of a
        // shorter case are dropped.
        Array.Resize(ref storageSlots, _case.storageSlots.Length);
        Array.Resize(ref caseFanSlots, _case.caseFanSlots.Length);
        Array.Resize(ref radiatorSlots, _case.radiatorSlots.Length);
        Array.Resize(ref reservoirSlots, _case.reservoirSlots.Length);
        // Misc slots and PCI covers are reset to all present, whatever they were before.
        miscCaseSlots = Enumerable.Repeat(true, _case.miscSlots.Length).ToArray();
        casePciCovers = Enumerable.Repeat(true, _case.pciCoverSlots.Length).ToArray();
        optionalCaseSlots = _case.optionalSlots.Select(x => x != null && x.GetComponent() != null).ToArray();
    }

    public void InitForMB(Case _case, Motherboard _mb)
    {
        // pciSlots follows the case's GPU slots or the motherboard's, as gpuSlotsInCase says.
        Array.Resize(ref ramSlots, _mb.ramSlots.Length);
        Array.Resize(ref m2Slots, _mb.m2Slots.Length);
        Array.Resize(ref usbSlots, _mb.usbSlots.Length);
        Array.Resize(ref pciSlots, gpuSlotsInCase ? _case.gpuSlots.Length : _mb.gpuSlots.Length);
    }

    // Each slot of the case prefab (and of its motherboard's prefab) with the saved part it holds.
    public IEnumerable<(Slot slot, Func<PartInstance> get, Action<PartInstance> set)> SlotPairs(Case _case)
    {
        // Pairs prefab slots with array entries up to the shorter of the two lengths.
        IEnumerable<(Slot, Func<PartInstance>, Action<PartInstance>)> Pairs(Slot[] _slots, PartInstance[] _parts)
        {
            for (int i = 0; i < Mathf.Min(_slots.Length, _parts.Length); i++)
            {
                // Each lambda captures its own copy j, because a captured for-loop variable would
                // leave every lambda at the final index.
                int j = i;
                // The lambdas capture the array passed in, so after a Resize swaps in a new array
                // they still read and write the old one.
                yield return (_slots[j], () => _parts[j], x => _parts[j] = x);
            }
        }
        // This is an iterator, so the fields are read when it is enumerated, not when it is
        // called. The motherboard and PSU come first.
        yield return (_case.motherboardSlot, () => motherboardID, x => motherboardID = x);
        yield return (_case.psuSlot, () => psuID, x => psuID = x);
        IEnumerable<(Slot, Func<PartInstance>, Action<PartInstance>)> pairs = Pairs(_case.storageSlots, storageSlots).Concat(Pairs(_case.caseFanSlots, caseFanSlots))
            .Concat(Pairs(_case.radiatorSlots, radiatorSlots)).Concat(Pairs(_case.reservoirSlots, reservoirSlots));
        // The CPU, cooler, RAM, M.2, USB and board-GPU pairs exist only when a motherboard is
        // saved and its prefab carries a Motherboard.
        GameObject prefab = motherboardID == null ? null : PartsDatabase.GetPrefab(motherboardID.GetPartId());
        Motherboard mb = prefab ? prefab.GetComponent<Motherboard>() : null;
        if (gpuSlotsInCase)
        {
            pairs = pairs.Concat(Pairs(_case.gpuSlots, pciSlots));
        }
        if (mb)
        {
            yield return (mb.cpuSlot.GetComponent<Slot>(), () => cpuID, x => cpuID = x);
            yield return (mb.cpuCoolerSlot.GetComponent<Slot>(), () => cpuCoolerID, x => cpuCoolerID = x);
            pairs = pairs.Concat(Pairs(mb.ramSlots, ramSlots)).Concat(Pairs(mb.m2Slots, m2Slots)).Concat(Pairs(mb.usbSlots, usbSlots));
            if (!gpuSlotsInCase)
            {
                pairs = pairs.Concat(Pairs(mb.gpuSlots, pciSlots));
            }
        }
        foreach (var pair in pairs)
        {
            yield return pair;
        }
    }

    public PartInstance GetPartForPrefabSlot(Slot _slot, Case _case, (Slot slot, Func<PartInstance> get, Action<PartInstance> set)[] _pairs)
    {
        // Passing precomputed pairs avoids rebuilding them on repeated calls. With no matching
        // slot, the default tuple has a null getter and the result is null.
        var pair = (_pairs ?? SlotPairs(_case).ToArray()).FirstOrDefault(x => x.slot == _slot);
        return pair.get == null ? null : pair.get();
    }

    // Takes out the saved parts whose prefab slots block, or are blocked by, the given slots.
    public void RemovePartsBlocking(Case _case, Slot _first, Slot _last)
    {
        // Taken into an array first so that clearing a part, for example the motherboard, cannot
        // change which pairs SlotPairs yields partway through.
        foreach (var pair in SlotPairs(_case).ToArray())
        {
            // The given slots keep their own parts. Empty or destroyed prefab slots are skipped.
            if (pair.slot && pair.slot != _first && pair.slot != _last && pair.get() != null && (Blocks(pair.slot, _first) || Blocks(pair.slot, _last)))
            {
                pair.set(null);
            }
        }
    }

    private static bool Blocks(Slot _a, Slot _b)
    {
        // Blocking counts in either direction. A null or destroyed second slot never blocks.
        return _b && ((_b.blockedBy != null && _b.blockedBy.Contains(_a)) || (_a.blockedBy != null && _a.blockedBy.Contains(_b)));
    }

    private int FreeRadiatorSlot(Case _case, PartInstance _part)
    {
        // Only indexes present in both the save and the case prefab are searched.
        for (int i = 0; i < Mathf.Min(radiatorSlots.Length, _case.radiatorSlots.Length); i++)
        {
            // The slot must be empty, exist on the prefab and fit the part.
            if (radiatorSlots[i] == null && _case.radiatorSlots[i] && _case.radiatorSlots[i].FitsSlot(_part.GetPart()))
            {
                return i;
            }
        }
        return -1;
    }

    // An all-in-one cooler sits in a radiator slot and cools the CPU in place of an air cooler.
    public void InstallWaterCooler(PartInstance _cooler, Case _case)
    {
        // With a null cooler or no free fitting slot, nothing changes.
        int slot = _cooler == null ? -1 : FreeRadiatorSlot(_case, _cooler);
        if (slot >= 0)
        {
            radiatorSlots[slot] = _cooler;
            RemovePartsBlocking(_case, _case.radiatorSlots[slot], _case.radiatorSlots[slot]);
            // The CPU cooler slot is emptied so that GetActiveCPUCooler picks the all-in-one.
            cpuCoolerID = null;
        }
    }

    // The loop's reservoir and GPUs are already in place; its radiator and CPU block go in here.
    public bool InstallCustomWaterCooling(List<PartInstance> _loop, Case _case)
    {
        // A null entry rejects the whole loop before anything changes.
        if (_loop.Any(x => x == null))
        {
            return false;
        }
        PartInstance radiator = _loop.FirstOrDefault(x => x.GetPart().m_type == PartDesc.Type.RADIATOR);
        int slot = radiator == null ? -1 : FreeRadiatorSlot(_case, radiator);
        // With no radiator, or no free slot that fits it, nothing is installed and no loop is
        // added.
        if (slot < 0)
        {
            return false;
        }
        // Only the first radiator in the list is placed.
        radiatorSlots[slot] = radiator;
        RemovePartsBlocking(_case, _case.radiatorSlots[slot], _case.radiatorSlots[slot]);
        PartInstance block = _loop.FirstOrDefault(x => x.GetPart().m_type == PartDesc.Type.CPU_BLOCK);
        if (block != null)
        {
            cpuCoolerID = block;
        }
        // The list is copied, so later changes to the caller's list do not reach the loop. The
        // loop starts complete with the default coolant.
        m_loops.Add(new WaterLoopSave { m_parts = new List<PartInstance>(_loop), m_coolant = defaultCoolantId, m_complete = true });
        return true;
    }

    // Drops loop members that are no longer installed and loops left without a radiator, and
    // fills the rest with the default coolant.
    public void FixLoops()
    {
        List<PartInstance> parts = GetAllParts();
        foreach (WaterLoopSave loop in m_loops)
        {
            // Members are checked against the parts installed right now.
            loop.m_parts.RemoveAll(x => !parts.Contains(x));
            if (string.IsNullOrEmpty(loop.m_coolant))
            {
                loop.m_coolant = defaultCoolantId;
            }
            // Completeness follows coolant alone, so any loop left with coolant is marked
            // complete.
            loop.m_complete = !string.IsNullOrEmpty(loop.m_coolant);
        }
        // A loop whose list became empty has no radiator and is removed too.
        m_loops.RemoveAll(x => !x.m_parts.Any(y => y.GetPart().m_type == PartDesc.Type.RADIATOR));
    }

    // Readies a generated PC: BIOS at its parts' defaults and the lights of its parts; missing parts
    // are reported when errors are shown.
    public void Finish(bool _showErrors)
    {
        // Normalizes null collections before anything reads the arrays.
        OnAfterDeserialize();
        // Creates the BIOS config and fits it to the parts.
        GetBiosConfig();
        // Without a boot or storage drive there is no software, and so no light setup.
        ComputerSoftware software = m_software;
        if (software != null)
        {
            software.m_LEDConfig = LEDDriverConfig.CreateForComputer(this);
        }
        List<string> missing = new List<string>();
        if (_showErrors && !HasAllParts(missing))
        {
            // Logged only when errors are shown, listing the case name and each missing part.
            Job.LogPCOrJobWarningFormat(_showErrors, "ComputerSave:Finish: {0} {1}", GetUIName(), string.Join(", ", missing));
        }
    }

    // The customer's own programs: up to two installable ones at random.
    public void InstallRandomUserFiles()
    {
        ComputerSoftware software = m_software;
        if (software == null)
        {
            return;
        }
        // Programs already installed are kept.
        List<string> programs = new List<string>(software.m_programs ?? new string[0]);
        // Shuffled by random keys, then 0, 1 or 2 are taken, since the integer Random.Range
        // excludes 3. Programs already present are skipped.
        programs.AddRange(PartsDatabase.GetAllPrograms().Where(x => x.m_canBeInstalled && !programs.Contains(x.m_id))
            .OrderBy(x => UnityEngine.Random.Range(0f, 1f)).Take(UnityEngine.Random.Range(0, 3)).Select(x => x.m_id));
        software.m_programs = programs.ToArray();
    }

    public void OnAfterDeserialize()
    {
        // Only null fields are replaced; existing arrays keep their contents.
        pciSlots = pciSlots ?? new PartInstance[0];
        ramSlots = ramSlots ?? new PartInstance[0];
        storageSlots = storageSlots ?? new PartInstance[0];
        m2Slots = m2Slots ?? new PartInstance[0];
        usbSlots = usbSlots ?? new PartInstance[0];
        caseFanSlots = caseFanSlots ?? new PartInstance[0];
        radiatorSlots = radiatorSlots ?? new PartInstance[0];
        reservoirSlots = reservoirSlots ?? new PartInstance[0];
        miscCaseSlots = miscCaseSlots ?? new bool[0];
        casePciCovers = casePciCovers ?? new bool[0];
        optionalCaseSlots = optionalCaseSlots ?? new bool[0];
        cablesInstalled = cablesInstalled ?? new CableSave[0];
        pipesInstalled = pipesInstalled ?? new WaterPipeSave[0];
        m_loops = m_loops ?? new List<WaterLoopSave>();
        // A loop loaded with no part list gets an empty one, which LoopOf treats as the loop of
        // every water part.
        m_loops.ForEach(x => x.m_parts = x.m_parts ?? new List<PartInstance>());
        m_status = m_status ?? new ComputerCareerStatus();
    }

    // Saves from before slot lists, loops or USB slots existed load with those empty.
    public void FixOldVersions(int _version)
    {
        OnAfterDeserialize();
    }

    public void FixForAllVersions(SaveGameHeader _header)
    {
        // Hands the save header's version to FixOldVersions.
        FixOldVersions(_header.m_version);
    }
}
