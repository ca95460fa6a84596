using UnityEngine;

public class WorkStation : MonoBehaviour
{
    public PerifBenchID m_benchID;

    public BenchSlot m_slot;            // slot within the bench
    public Transform m_rotator;                // game object which should be voodooed when loading custom rotation

    public event System.Action  m_configChange;

    // List of stuff we know to be connected to the workstation, so we don't need to search for it.
    public PowerConnector m_keyboard;
    public PowerConnector m_mouse;
    public PowerConnector m_mousePad;
    public PowerConnector m_monitor;
    public PowerConnector m_mains;

    public PowerConnector[]     m_connectors;

    public Cable[]              m_cables;

    // - Peripheral Stuff - //
    public PeripheralSlot[] m_peripheralSlots;                // stores all types of peripheral pcb

    /// <summary>
    /// Awake gathers every connector and cable in the children, so objects added under the station
    /// later are not included until Awake runs again.
    /// </summary>
    virtual protected void Awake()
    {
        m_connectors    = GetComponentsInChildren<PowerConnector>();
        m_cables        = GetComponentsInChildren<Cable>();

        // Connectors are matched by exact id string; a connector with any other id stays only in
        // m_connectors, and if two share an id the last one found wins.
        foreach (PowerConnector connector in m_connectors)
        {
            if (connector.id == "KEYBOARD")
            {
                m_keyboard = connector;
            }
            else if (connector.id == "MOUSE")
            {
                m_mouse = connector;
            }
            else if (connector.id == "MOUSEPAD")
            {
                m_mousePad = connector;
            }
            else if (connector.id == "HDMI")
            {
                m_monitor = connector;
            }
            else if(connector.id == "POWER")
            {
                m_mains = connector;
            }
        }
        InitPeripheralSlots();
    }

    void InitPeripheralSlots()
    {
        // A missing bench ID is only logged; initialisation carries on regardless.
        if(m_benchID == PerifBenchID.NONE)
        {
            Debug.LogError("Bench ID not set in " + this.gameObject.name + ". PLEASE SET BENCH ID OR ELSE GAME WILL BREAK. THANKS :-)");
        }

        // Loop through all possible peripheral slots and assign its appopriate type
        for (int i = 0; i < m_peripheralSlots.Length; ++i)
        {
            // Null entries are skipped, so the array may contain empty elements.
            if( m_peripheralSlots[i] != null)
                m_peripheralSlots[i].Init();
        }
    }

    /// <summary>
    /// Returns null both when the type is not a peripheral type and when no slot of that type
    /// exists on this station.
    /// </summary>
    public PeripheralSlot GetPeripheralSlot(PartDesc.Type type)
    {
        for(int i = 0; i < PartDesc.s_peripheralTypes.Length; ++i)
        {
            if(type == PartDesc.s_peripheralTypes[i])
                return GetPerifSlot(type);
        }
        return null; // NULL if type not accepted
    }

    /// <summary>
    /// Returns the first matching slot, so only one slot per type is reachable.
    /// </summary>
    PeripheralSlot GetPerifSlot(PartDesc.Type type)
    {
        for (int i = 0; i < m_peripheralSlots.Length; ++i)
        {
            if( m_peripheralSlots[i] != null && m_peripheralSlots[i].Type == type)
                return m_peripheralSlots[i];
        }
        return null;
    }

    // Has the slot of the workstation that holds _program's PC check that PC again (objectives, status), after the
    // program changed it.
    public static void RecheckSlotOf(Component _program)
    {
        WorkStation station = _program.GetComponentInParent<WorkStation>();
        if (station)
        {
            station.m_slot.updateStatus = true;
        }
    }

    virtual protected void Start()
    {
        // Falls back to the slot's transform only when no rotator was assigned.
        if (!m_rotator && m_slot)
        {
            m_rotator = m_slot.transform;
        }
    }

    /// <summary>
    /// With a slot assigned, the motherboard comes only from the case in that slot, and is null
    /// when the slot is empty; without a slot, any motherboard in the children is used.
    /// </summary>
    public Motherboard GetMotherboard()
    {
        if (m_slot)
        {
            return m_slot.GetCaseInSlot() ? m_slot.GetCaseInSlot().GetMotherboard() : null;
        }

        return GetComponentInChildren<Motherboard>();
    }

    public virtual void OnConfigChange()
    {
        if (m_configChange != null)
        {
            m_configChange();
        }
    }
}
