using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The PC's firmware settings, shown instead of the boot when the setup key is pressed as the PC boots: a row for each
// setting of its BiosConfig, stepped up or down (a step the PC does not allow is refused), with the CPU and RAM speeds
// that result. The settings live in the PC's save; leaving the screen boots on.
public class BiosScreen : MonoBehaviour
{
    public BiosScreenParam m_paramPrefab;
    public Transform m_paramWindow;
    public Text m_cpuSpeedText;
    public Text m_ramSpeedText;
    public Text m_message;

    private BiosConfig m_bios;
    private readonly List<BiosScreenParam> m_params = new List<BiosScreenParam>();

    public void Open(ComputerSave _computer)
    {
        m_bios = _computer.GetBiosConfig();
        if (m_params.Count == 0)
        {
            Add("Bios/CPU_MULTIPLIER", x => m_bios.ChangeCPUMultiplier(x), () => "x" + m_bios.m_cpuMultiplier.ToString("0.00"));
            Add("Bios/BASE_CLOCK", x => m_bios.ChangeBaseClock(x), () => m_bios.m_baseClock.ToHZ());
            Add("Bios/RAM_CLOCK", x => m_bios.ChangeRAMClock(x), () => m_bios.GetRAMSpeed().ToHZ());
            Add("Bios/XMP", x => m_bios.ChangeXMP(x), () => (m_bios.m_xmp ? "Bios/ON" : "Bios/OFF").Localized());
            Add("Bios/CPU_VOLTAGE", x => m_bios.ChangeCPUVoltage(x), () => m_bios.m_cpuVoltage.ToString("0.00") + " V");
            Add("Bios/RAM_VOLTAGE", x => m_bios.ChangeRAMVoltage(x), () => m_bios.m_RAMVoltage.ToString("0.00") + " V");
            Add("Bios/BOOT_DRIVE", x => m_bios.ChangeBootDrive(x), () => m_bios.GetBootDrive() == null ? "-" : m_bios.GetBootDrive().GetPart().m_uiName);
        }
        m_message.text = string.Empty;
        Refresh();
    }

    private void Add(string _term, Func<int, bool> _changeFn, Func<string> _valueFn)
    {
        m_params.Add(m_paramPrefab.Instantiate(m_paramWindow, _term.Localized(), _changeFn, _valueFn));
    }

    // A row's step: the values shown again, or why it was refused.
    public void OnChanged(bool _done)
    {
        m_message.text = _done ? string.Empty : "Bios/REFUSED".Localized();
        Refresh();
    }

    private void Refresh()
    {
        m_params.ForEach(x => x.Refresh());
        m_cpuSpeedText.text = string.Format("Bios/CPU_SPEED".Localized(), m_bios.GetCPUSpeed().ToHZ());
        m_ramSpeedText.text = string.Format("Bios/RAM_SPEED".Localized(), m_bios.GetRAMSpeed().ToHZ());
    }

    public void OnSaveAndExit()
    {
        WorkStation.RecheckSlotOf(this);
        GetComponentInParent<VirtualComputer>().LeaveBios();
    }
}
