using System.Linq;
using UnityEngine;

// On a radiator part. An AIO carries its pump head (m_pump, moved onto the CPU) and tubes as
// children; a radiator bought as part of a combo finds the pump among the combo's parts.
public class Radiator : MonoBehaviour
{
    public Pump m_pump;

    public void Awake()
    {
        if (!m_pump)
        {
            m_pump = GetComponentInChildren<Pump>(true);
        }
    }

    public void FindPumpInComboAndConnect()
    {
        ComponentPC part = GetComponent<ComponentPC>();
        for (ComponentPC c = part ? part.PreviousComponentInCombo : null; c && c != part && !m_pump; c = c.PreviousComponentInCombo)
        {
            m_pump = c.GetComponentInChildren<Pump>(true);
        }
        for (ComponentPC c = part ? part.NextComponentInCombo : null; c && c != part && !m_pump; c = c.NextComponentInCombo)
        {
            m_pump = c.GetComponentInChildren<Pump>(true);
        }
        PostInstall();
    }

    // Once in place the tubes are run again to the pump: a tube left without an end takes the
    // pump's free water connectors in turn.
    public void PostInstall()
    {
        WaterConnector[] pumpPorts = m_pump ? m_pump.GetComponentsInChildren<WaterConnector>(true) : new WaterConnector[0];
        foreach (WaterPipe tube in GetComponentsInChildren<WaterPipe>(true))
        {
            if (!tube.m_to)
            {
                tube.m_to = pumpPorts.FirstOrDefault(x => !x.IsConnected());
            }
            tube.Connect();
        }
    }
}
