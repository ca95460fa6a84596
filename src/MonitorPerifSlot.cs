using UnityEngine;

// The monitor's place on a workstation: holds the screen the in-game PC is drawn on and notes when the monitor changes.
public class MonitorPerifSlot : PeripheralSlot
{
    public GameObject m_monitorDisplay;

    private bool m_monitorChanged;

    public override void SwapPerif(PartInstance part)
    {
        base.SwapPerif(part);
        m_monitorChanged = true;
    }

    public bool GetMonitorChangedFlag()
    {
        return m_monitorChanged;
    }

    public void ResetMonitorChangedFlag()
    {
        m_monitorChanged = false;
    }
}
