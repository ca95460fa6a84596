/*
 * Holds one program's hardware requirements, filled one table cell at a time through ImportProp.
 * It checks a ComputerSave against them in five categories: RAM, VRAM, storage, CPU and GPU.
 * Assess answers for one category or for all of them, while GetNeedsText and GetGotText give the
 * required and fitted values for display.
 */
using UnityEngine;

public class ProgramRequirementsDesc : HTMLTableReadable {
    public enum Type {
        min,
        rec,
        x4k
    }

    public enum Category {
        RAM,
        VRAM,
        Storage,
        CPU,
        GPU,
        /// <summary>
        /// NUM is not a category; it bounds the loop in Assess, so new categories go before it.
        /// </summary>
        NUM
    }

    public string m_name;
    public bool m_isGame;
    public Type m_type;
    public int m_ram;
    public int m_storage;
    public int m_kudosUnlock;
    public PartDescCPU m_cpu;
    public PartDescGPU m_gpu;

    public string m_uiName {
        get {
            return ("WillItRun/" + m_name).Localized();
        }
    }

    /// <summary>
    /// Returns true when the column name is recognised and false for a null or unknown name;
    /// errorStack is handed to the parsing helpers.
    /// </summary>
    public bool ImportProp(string name, string value, GetString errorStack) {
		if (name != null) {
			switch (name) {
            case "Name":
                m_name = value;
                return true;
            case "Is Game":
                m_isGame = HTMLTableReader.GetBoolFromString(errorStack, value);
                return true;
            case "Type":
                m_type = (Type)HTMLTableReader.GetEnumFromString(errorStack, System.Enum.GetNames(typeof(Type)), value);
                return true;
            case "Level":
                m_kudosUnlock = HTMLTableReader.GetIntFromString(errorStack, value);
                return true;
            // Uses m_name and the m_kudosUnlock already set by Level and replaces that value, so
            // Name and Level must be imported before this column.
            case "Percent Through":
                m_kudosUnlock = LevelProgression.GetPercentThroughLevel(errorStack, m_name, m_kudosUnlock, value);
                return true;
            case "RAM (GB)":
                m_ram = HTMLTableReader.GetIntFromString(errorStack, value);
                return true;
            case "Storage (GB)":
                m_storage = HTMLTableReader.GetIntFromString(errorStack, value);
                return true;
            case "CPU":
                // The as-cast leaves m_cpu null when the named part is not a CPU; the GPU case
                // below works the same way.
                m_cpu = PartsDatabase.GetDesc(value, errorStack) as PartDescCPU;
                return true;
            case "GPU":
                m_gpu = PartsDatabase.GetDesc(value, errorStack) as PartDescGPU;
                return true;
			}
		}
		return false;
    }

    public bool Assess(ComputerSave comp) {
        // Checks categories in enum order and stops at the first one that fails.
        for (Category c = 0; c < Category.NUM; c++) {
            if (!Assess(comp, c))
                return false;
        }
        return true;
    }

    public bool Assess(ComputerSave comp, Category cat) {
        switch (cat) {
            case Category.RAM:
                return comp.GetRAM() >= m_ram;
            case Category.VRAM:
                // The VRAM requirement comes from the required GPU's own VRAM, so m_gpu must be
                // set for both the VRAM and GPU checks.
                return comp.GetVRAM() >= m_gpu.m_vramGb;
            case Category.Storage:
                return comp.GetStorage() >= m_storage;
            case Category.CPU:
                // Fails when no CPU is fitted or it is inactive; otherwise compares the fitted
                // CPU's Test score with the required CPU's.
                return comp.cpuID != null && comp.cpuID.IsActive() && (comp.cpuID.GetPart() as PartDescCPU).Test() >= m_cpu.Test();
            case Category.GPU:
                // The GPU side is compared through the computer's 3DMark GPU score rather than a
                // part lookup.
                return comp.Get3dMarkGPUTestScore(1) >= m_gpu.Test();
            default:
                return false;
        }
    }

    public string GetNeedsText(Category cat) {
        switch (cat) {
            case Category.RAM:
                return m_ram.ToGB();
            case Category.VRAM:
                return m_gpu.m_vramGb.ToGB();
            case Category.Storage:
                return m_storage.ToGB();
            case Category.CPU:
                return m_cpu.m_uiName;
            case Category.GPU:
                return m_gpu.m_uiName;
            default:
                return string.Empty;
        }
    }

    public string GetGotText(ComputerSave comp, Category cat) {
        switch (cat) {
            case Category.RAM:
                return comp.GetRAM().ToGB();
            case Category.VRAM:
                return comp.GetVRAM().ToGB();
            case Category.Storage:
                return comp.GetStorage().ToGB();
            case Category.CPU:
                // Shows the missing-part text only when no CPU is fitted; an inactive CPU still
                // shows its name.
                return comp.cpuID == null ? I2.Loc.ScriptLocalization.WillItRun.MISSING_PART : comp.cpuID.GetPart().m_uiName;
            case Category.GPU:
                return comp.GetGPU() == null ? I2.Loc.ScriptLocalization.WillItRun.MISSING_PART : comp.GetGPU().GetPart().m_uiName;
            default:
                return string.Empty;
        }
    }
}
