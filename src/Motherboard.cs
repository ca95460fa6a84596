using System;
using System.Linq;
using UnityEngine;

// Sits on the motherboard part's ComponentPC: its slots, and the PC's power state. It runs while
// it and the PSU are cabled up (ComponentPC.IsConnected) and the PSU's mains lead is in, and stops
// when that power goes.
public class Motherboard : MonoBehaviour
{
    public Slot cpuSlot;
    public Slot cpuCoolerSlot;
    public Slot[] ramSlots = new Slot[0];
    public Slot[] gpuSlots = new Slot[0];
    public Slot[] m2Slots = new Slot[0];
    public Slot[] usbSlots = new Slot[0];

    [NonSerialized] private bool m_running;

    public bool GetComputerRunning()
    {
        return m_running;
    }

    private bool HasPower()
    {
        ComponentPC board = GetComponentInParent<ComponentPC>();
        Case c = GetComponentInParent<Case>();
        ComponentPC psu = c && c.psuSlot ? c.psuSlot.GetComponent() : null;
        return board && board.IsConnected() && psu && !psu.m_isPlaceholder && psu.IsConnected()
            && psu.GetComponentsInChildren<PowerConnector>().All(x => x.m_optional || x.IsConnected());
    }

    public void TurnOn()
    {
        if (m_running)
        {
            return;
        }
        if (!HasPower())
        {
            Debug.LogFormat("{0} does not power on: it or the PSU is not cabled up", name);
            return;
        }
        m_running = true;
        Case c = GetComponentInParent<Case>();
        if (c)
        {
            c.UpdateGameStatus();
            if (c.m_computer != null)
            {
                Achievements.OnTurnOnPC(c, c.m_computer);
            }
        }
    }

    public void TurnOff()
    {
        if (!m_running)
        {
            return;
        }
        m_running = false;
        Case c = GetComponentInParent<Case>();
        if (c)
        {
            c.UpdateGameStatus();
        }
    }

    private void Update()
    {
        if (m_running && !HasPower())
        {
            TurnOff();
        }
    }
}
