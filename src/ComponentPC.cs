using System;
using System.Collections.Generic;
using System.Linq;
using cakeslice;
using UnityEngine;

// A part as built into a PC: the root of a part prefab, sitting as child 0 of its Slot. Child
// Slots, PowerConnectors, WaterConnectors and Screws on the prefab belong to it.
public class ComponentPC : PartInstanceContainer, ISelectable, IBlocker
{
    [Tooltip("What slots it fits: matched against Slot.partType (\"GPU\", \"120mm\", \"Radiator 240 120mm\", \"M2\"...)")]
    public string m_type;
    public string m_nextPartIdInCombo;
    public float m_collisionThreshold = 0.002f;
    public bool m_isPlaceholder;
    public bool m_isProxy;
    public bool m_dontFlip;
    public bool m_includesPipes;
    public int numberOfSlotsOccupied = 1;
    public MGPUBridgeLocator m_SLIBridgeConnector;
    public List<BoxCollider> m_colliders = new List<BoxCollider>();
    [NonSerialized] public WaterLoop m_loop;

    private ComponentPC m_proxyFor;
    private bool m_collision = true;
    private bool m_showingSlotBlocking;

    public string Type => m_isProxy && m_proxyFor ? m_proxyFor.m_type : m_type;
    public Slot Slot { get; private set; }
    public float CollisionThreshold => m_collisionThreshold;
    public bool IsValidForCollision => !m_isPlaceholder && !m_isProxy && m_collision && m_colliders.Count > 0;
    public ComponentPC PreviousComponentInCombo { get; set; }
    public ComponentPC NextComponentInCombo { get; set; }
    public string NextPartIdInCombo => m_nextPartIdInCombo;
    public bool IsInCombo => (bool)PreviousComponentInCombo || (bool)NextComponentInCombo;

    public ISelectable FirstComponentInCombo
    {
        get
        {
            ComponentPC c = this;
            while (c.PreviousComponentInCombo && c.PreviousComponentInCombo != this)
            {
                c = c.PreviousComponentInCombo;
            }
            return c;
        }
    }

    public ComponentPC LastComponentInCombo
    {
        get
        {
            ComponentPC c = this;
            while (c.NextComponentInCombo && c.NextComponentInCombo != this)
            {
                c = c.NextComponentInCombo;
            }
            return c;
        }
    }

    private void Awake()
    {
        PostSwap();
    }

    private void OnDestroy()
    {
        if (Slot)
        {
            Slot.OnDestroyComponent();
        }
    }

    // Connector ids of parts that take their id from the slot they sit in, e.g. "CASEFAN_MB" + 3.
    public static string GetConnectorIdForSlot(string _root, int _slot)
    {
        return _root + _slot;
    }

    // A proxy stands in a slot covered by another part and answers with that part's instance.
    public PartInstance GetPartInstance()
    {
        return m_isProxy && m_proxyFor ? m_proxyFor.GetPartInstance() : GetInstance();
    }

    public PartDesc GetPartDesc()
    {
        PartInstance instance = GetPartInstance();
        return instance != null ? instance.GetPart() : null;
    }

    public void SetAsProxy(ComponentPC _forComp)
    {
        m_isProxy = true;
        m_proxyFor = _forComp;
        numberOfSlotsOccupied = 0;
    }

    public void SetComponentSlot(Slot _slot)
    {
        Slot = _slot;
        foreach (PowerConnector connector in OwnChildren<PowerConnector>())
        {
            if (!string.IsNullOrEmpty(connector.m_idRoot))
            {
                connector.id = GetConnectorIdForSlot(connector.m_idRoot, _slot.slotOrderNumber);
            }
        }
    }

    // Only switches whether this part counts in collision checks; its colliders still take the cursor.
    public void SetCollision(bool _on)
    {
        m_collision = _on;
    }

    // Called once the model is final (material and object swaps done).
    public void PostSwap()
    {
        m_colliders = OwnChildren<BoxCollider>().ToList();
        RefreshRenderables();
    }

    // Parts added under a placeholder (bridges, screws) stay hidden like the placeholder itself.
    public void RefreshRenderables()
    {
        if (m_isPlaceholder)
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.enabled = false;
            }
        }
    }

    public List<Screw> GetScrews()
    {
        return OwnChildren<Screw>().Where(x => !x.m_isStandOff).ToList();
    }

    // All of this part's own connectors inside the PC that must be used are plugged in (mains,
    // USB and HDMI to the desk do not count).
    public bool IsConnected()
    {
        if (m_isProxy)
        {
            return !m_proxyFor || m_proxyFor.IsConnected();
        }
        return OwnChildren<PowerConnector>().All(x => x.m_optional || !x.IsInternal() || x.IsConnected());
    }

    // A fan or radiator that already gets power through one of its connectors.
    public bool IsPoweredFan()
    {
        return OwnChildren<PowerConnector>().Any(x => x.IsConnected());
    }

    public bool CanBeUninstalled()
    {
        if (m_isPlaceholder || m_isProxy || !Slot || Slot.blocked)
        {
            return false;
        }
        // Pipes from other parts must come off first.
        return !OwnChildren<WaterConnector>().Any(x => x.IsConnected() && x.m_pipe.GetComponentInParent<ComponentPC>() != this);
    }

    public bool IsBlocking(Slot checkingFor)
    {
        return !m_isPlaceholder;
    }

    public void ShowBlocking(bool on = true)
    {
        CBlocker.Highlight(gameObject, on, CustomOutline.NOT_REMOVABLE);
    }

    public void SetHighlighted(bool on)
    {
        CBlocker.Highlight(gameObject, on, CustomOutline.REMOVABLE);
    }

    // Selected: outlined green if it can be taken out (or put in), red if not, and its blockers shown.
    public void SetSelected(bool selected, bool showBlockingState)
    {
        bool blocked = Slot && (m_isPlaceholder ? Slot.blocked : !CanBeUninstalled());
        CBlocker.Highlight(gameObject, selected, blocked ? CustomOutline.NOT_REMOVABLE : CustomOutline.REMOVABLE);
        if (selected && showBlockingState && blocked)
        {
            Slot.ShowBlocking(true);
            m_showingSlotBlocking = true;
        }
        else if (!selected && m_showingSlotBlocking)
        {
            m_showingSlotBlocking = false;
            if (Slot)
            {
                Slot.ShowBlocking(false);
            }
        }
    }

    // Components of the given type under this part that no nested part owns.
    private IEnumerable<T> OwnChildren<T>() where T : Component
    {
        return GetComponentsInChildren<T>(true).Where(x => x.GetComponentInParent<ComponentPC>() == this);
    }
}
