using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The case of a PC: the root of a case prefab (a ComponentPC-less part with a
// PartInstanceContainer, a BoxCollider for its inside, child Slots, Cables and connectors). As a
// blocker it stands for "no room in the box".
public class Case : CBlocker
{
    [NonSerialized] public ComputerSave m_computer;

    public Slot motherboardSlot;
    public Slot psuSlot;
    public Slot psuScrewSlot;
    public Slot pciScrewInheritor;
    public Slot[] miscSlots = new Slot[0];
    public Slot[] optionalSlots = new Slot[0];
    public Slot[] pciCoverSlots = new Slot[0];
    public Slot[] storageSlots = new Slot[0];
    public Slot[] caseFanSlots = new Slot[0];
    public Slot[] radiatorSlots = new Slot[0];
    public Slot[] reservoirSlots = new Slot[0];
    public Slot[] gpuSlots = new Slot[0];
    public List<Slot> gpuProxySlots = new List<Slot>();
    public bool m_disallowMotherboardGPUSlots;
    public bool m_SliBehindGpus;
    public bool m_openBench;
    public float m_deskCableRigidity = 0.25f;
    public Vector3 m_carryOffset = new Vector3(0.2f, -0.06f, 0.2f);
    public List<Transform> cablePointsInThisCase = new List<Transform>();
    public Cable[] cablesInThisCase = new Cable[0];

    [NonSerialized] public List<CableInstance> currentCables = new List<CableInstance>();
    [NonSerialized] public WaterLoops m_loops;
    [NonSerialized] public PipePathing m_pipePathing;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        m_loops = m_loops ?? new WaterLoops(this);
        m_pipePathing = m_pipePathing ?? new PipePathing(this);
        cablesInThisCase = GetComponentsInChildren<Cable>(true);
        currentCables.RemoveAll(x => !x);
    }

    public Motherboard GetMotherboard()
    {
        ComponentPC mb = motherboardSlot ? motherboardSlot.GetComponent() : null;
        return mb && !mb.m_isPlaceholder ? mb.GetComponent<Motherboard>() : null;
    }

    public bool IsRunning()
    {
        Motherboard mb = GetMotherboard();
        return mb && mb.GetComputerRunning();
    }

    public bool IsOpenBench()
    {
        return m_openBench;
    }

    public Vector3 GetCarryOffset()
    {
        return m_carryOffset;
    }

    // The case only turns up as a blocker when something does not fit inside it.
    public override bool IsBlocking(Slot checkingFor)
    {
        return true;
    }

    public void SetOutline(bool _on, int _colour)
    {
        Highlight(gameObject, _on, _colour);
    }

    // Shows or hides everything fitted in the slots (the esports bench shows the case shell only).
    public void SetPCInternalsVisible(bool _visible)
    {
        foreach (Slot slot in GetComponentsInChildren<Slot>(true))
        {
            foreach (Renderer r in slot.GetComponentsInChildren<Renderer>(true))
            {
                ComponentPC owner = r.GetComponentInParent<ComponentPC>();
                r.enabled = _visible && !(owner && owner.m_isPlaceholder);
            }
        }
    }

    public void EnableAllColliders(bool _on)
    {
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = _on;
        }
    }

    // Picked up from a bench: switched off, and cables to the desk's connectors pulled out.
    public void OnPickup()
    {
        Motherboard mb = GetMotherboard();
        if (mb && mb.GetComputerRunning())
        {
            mb.TurnOff();
        }
        foreach (CableInstance cable in currentCables.ToList())
        {
            if (cable && (!IsInside(cable.m_start) || !IsInside(cable.m_end)))
            {
                DestroyImmediate(cable.gameObject);
            }
        }
        SetOutline(false, 0);
    }

    private bool IsInside(Component _c)
    {
        return _c && _c.GetComponentInParent<Case>() == this;
    }

    // A part (or cable end) is about to change: the PC's boot and benchmark results no longer hold.
    public void OnChangePart(GameObject _part)
    {
        BenchSlot bench = GetComponentInParent<BenchSlot>();
        if (bench != null)
        {
            bench.m_status.OnChangePart();
        }
        if (m_computer != null && m_computer.m_status != null)
        {
            m_computer.m_status.OnChangePart();
        }
        UpdateGameStatus();
    }

    // The bench re-saves this PC and refreshes its job panel.
    public void UpdateGameStatus()
    {
        m_loops?.Refresh();
        BenchSlot bench = GetComponentInParent<BenchSlot>();
        if (bench != null)
        {
            bench.updateStatus = true;
        }
    }

    public ComponentPC GetComponent(PartInstance _part)
    {
        return _part == null ? null : GetComponentsInChildren<ComponentPC>(true).FirstOrDefault(x => !x.m_isProxy && _part.Equals(x.GetInstance()));
    }

    // Whether the part could go into this PC: its own rules against the PC, then a free-standing
    // slot of the case it fits (parts for the motherboard or loose items only need the first).
    public Compatibility GetCompatiblity(PartDesc _part, ref string _reason)
    {
        string reason = null;
        Compatibility result = m_computer != null ? _part.GetCompatiblity(m_computer, out reason) : Compatibility.COMPATIBLE;
        if (result != Compatibility.COMPATIBLE)
        {
            _reason = reason;
            return result;
        }
        Slot[][] slots = null;
        switch (_part.m_type)
        {
            case PartDesc.Type.MOTHERBOARD: slots = new[] { new[] { motherboardSlot } }; break;
            case PartDesc.Type.PSU: slots = new[] { new[] { psuSlot } }; break;
            case PartDesc.Type.HDD:
            case PartDesc.Type.SSD: slots = new[] { storageSlots }; break;
            case PartDesc.Type.CASE_FAN: slots = new[] { caseFanSlots }; break;
            case PartDesc.Type.RADIATOR: slots = new[] { radiatorSlots }; break;
            case PartDesc.Type.RESERVOIR: slots = new[] { reservoirSlots }; break;
            case PartDesc.Type.CASE_PART: slots = new[] { miscSlots, optionalSlots, pciCoverSlots }; break;
        }
        if (slots != null && !slots.SelectMany(x => x).Any(x => x && x.FitsSlot(_part)))
        {
            _reason = string.Format("{0} does not fit {1}", _part.m_uiName, name);
            return Compatibility.WONT_FIT;
        }
        return Compatibility.COMPATIBLE;
    }

    public CableInstance GetCableFromStart(PowerConnector _start)
    {
        return currentCables.FirstOrDefault(x => x && x.m_start == _start);
    }

    // The cable route definitions that can be used: the case's and its parts', and the desk's when on one.
    private IEnumerable<Cable> CableRoutes()
    {
        WorkStation station = GetComponentInParent<WorkStation>();
        return station ? station.GetComponentsInChildren<Cable>() : GetComponentsInChildren<Cable>();
    }

    // Rebuilds a saved cable: the route that joins the two connector ids.
    public CableInstance CreateCable(IEnumerable<Cable> _cables, PowerConnector[] _connectors, PartDesc _cableType, string _from, string _to, bool _shouldShowWarnings)
    {
        foreach (Cable cable in _cables ?? CableRoutes())
        {
            int start = cable.GetOriginPoints().IndexOf(_from);
            int end = cable.GetEndPoints().IndexOf(_to);
            if (start >= 0 && end >= 0)
            {
                return cable.CreateCableInstance(_cableType, this, _connectors, start, end, _shouldShowWarnings);
            }
        }
        Job.LogPCOrJobWarningFormat(_shouldShowWarnings, "No cable route joins {0} and {1} in {2}", _from, _to, name);
        return null;
    }

    // A cable the player (or a part) makes between two connectors, in whichever direction a route runs.
    public void CreateCable(PartDesc _cableType, PowerConnector _a, PowerConnector _b, bool _shouldShowWarnings)
    {
        // The two ends first, so they are the ones picked for their ids; the rest give the routing points.
        PowerConnector[] ends = new[] { _a, _b }.Concat(GetComponentsInChildren<PowerConnector>()).ToArray();
        bool forwards = CableRoutes().Any(x => x.GetOriginPoints().Contains(_a.id) && x.GetEndPoints().Contains(_b.id));
        CreateCable(null, ends, _cableType, forwards ? _a.id : _b.id, forwards ? _b.id : _a.id, _shouldShowWarnings);
    }

    // Plugs in every cable whose route finds both ends free (prebuilt and shop PCs).
    public void ConnectCables(PartDesc _cableType, PowerConnector[] _extraConnectors, bool _shouldShowWarnings)
    {
        PowerConnector[] connectors = GetComponentsInChildren<PowerConnector>().Union(_extraConnectors ?? new PowerConnector[0]).ToArray();
        foreach (Cable cable in CableRoutes())
        {
            foreach (string from in cable.GetOriginPoints())
            {
                PowerConnector start = connectors.FirstOrDefault(x => x && x.id == from && !x.IsConnected());
                if (!start)
                {
                    continue;
                }
                string to = cable.GetEndPoints().FirstOrDefault(id => connectors.Any(x => x && x != start && x.id == id && !x.IsConnected()));
                if (to != null)
                {
                    cable.CreateCableInstance(_cableType, this, connectors, cable.GetOriginPoints().IndexOf(from), cable.GetEndPoints().IndexOf(to), _shouldShowWarnings);
                }
            }
        }
    }

    // Slots whose part overlaps another part's box by more than either allows.
    public List<Slot> GetComponentsColliding()
    {
        Slot[] slots = GetComponentsInChildren<Slot>();
        ComponentPC[] parts = GetComponentsInChildren<ComponentPC>();
        foreach (Slot slot in slots)
        {
            foreach (ComponentPC other in parts)
            {
                foreach (BoxCollider box in other.m_colliders)
                {
                    slot.CalculateSlotComponentsCollision(other, box);
                }
            }
        }
        return slots.Where(x => x.componentCollides).ToList();
    }

    public bool HasComponentsColliding => GetComponentsColliding().Count > 0;
}
