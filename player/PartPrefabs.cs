// The parts' prefabs as the game's asset folders would hold them, built in code from the parts tables (blank placeholders, no art).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Builds placeholder prefabs for every part in the parts database and files them by path, so
    /// code that loads parts by Resources path finds objects. RegisterAll runs once per run under
    /// an inactive holder kept across scene loads. For each part, Build chooses by type between
    /// three outcomes: a bare descriptor, a peripheral, or a ComponentPC with connectors, fans,
    /// screws and water ports. Cases and motherboards also get slots through Slot, linked by
    /// blocker lists. After the parts, RegisterAll adds a cable, PSU screw sets, bridges, a riser
    /// connector, PCI screws and the workstation programs. Every object is made through Child, so
    /// each one lands on PartLayer.
    /// </summary>
    public static class PartPrefabs
    {
        /// <summary>
        /// Every object built through Child gets this layer, the prefab roots included.
        /// </summary>
        public const int PartLayer = 19;
        /// <summary>
        /// The inactive root of every prefab; it is kept across scene loads and also acts as
        /// RegisterAll's once-per-run guard.
        /// </summary>
        private static Transform s_holder;
        /// <summary>
        /// One blank object that every slot's m_assembly points at; it sits under the holder, never
        /// under a slot.
        /// </summary>
        private static GameObject s_noAssembly;

        // Registers every prefab the game looks up by Resources path; once per run (the holder survives scene loads).
        public static void RegisterAll()
        {
            if (s_holder)
            {
                return;
            }
            // Built inactive, so Unity runs no Awake or Start on the components under it; copies
            // instantiated from the prefabs wake on their own.
            s_holder = SceneKit.Obj("PartPrefabs", null, false).transform;
            Object.DontDestroyOnLoad(s_holder.gameObject);
            // Made before any part, because Slot assigns it to every slot it builds.
            s_noAssembly = Obj("NoAssembly");
            // Each part gets an icon under "Icons/" plus its id even when Build returns null and
            // no "Parts/" prefab is registered.
            foreach (PartDesc desc in PartsDatabase.GetAllParts())
            {
                GameObject prefab = Build(desc);
                if (prefab)
                {
                    Resources.Register("Parts/" + desc.m_id, prefab);
                }
                Resources.Register("Icons/" + desc.m_id, Icon(desc.m_id));
            }
            CableDesc cable = Obj("CableDesc").AddComponent<CableDesc>();
            // One Plug serves as both the start and the end, and it is a child of the holder
            // rather than of the cable object.
            cable.m_start = cable.m_end = Child(s_holder, "Plug", default, true).AddComponent<Plug>();
            Resources.Register("Cables/Any-Any", cable.gameObject);
            // One screw set per PSUSize value, registered as "Parts/PSUScrews_" followed by the
            // value's name.
            foreach (PSUSize size in System.Enum.GetValues(typeof(PSUSize)))
            {
                GameObject set = Obj("PSUScrews_" + size);
                set.AddComponent<PSUScrewSet>().m_forPSU = size;
                Screws(set.transform, 4);
                Resources.Register("Parts/PSUScrews_" + size, set);
            }
            // Three bridges, "Parts/MGPUBridge1" to "Parts/MGPUBridge3", each with a Bottom and an
            // Arch child.
            for (int gap = 1; gap <= 3; gap++)
            {
                MGPUBridge bridge = Obj("MGPUBridge" + gap).AddComponent<MGPUBridge>();
                bridge.m_bottom = Child(bridge.transform, "Bottom").transform;
                bridge.m_arch = Child(bridge.transform, "Arch").transform;
                Resources.Register("Parts/MGPUBridge" + gap, bridge.gameObject);
            }
            // Connector returns the child PowerConnector, so the registered object is the
            // "Connector GPU_RISER_MB0" child, not the GPURiserConnector root above it.
            Resources.Register("Parts/GPURiserConnector", Connector(Obj("GPURiserConnector").transform, "GPU_RISER_MB0").gameObject);
            GameObject screws = Obj("GenericPCIScrews");
            Screws(screws.transform, 4);
            Resources.Register("CodeReferenced/GenericPCIScrews", screws);
            WorkstationKit.RegisterPrograms(s_holder);
        }

        public static Sprite Icon(string _name)
        {
            // A blank 2 by 2 texture is used whole as the sprite, pivoted at its centre; icons
            // differ only by name.
            Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            sprite.name = _name;
            return sprite;
        }

        private static GameObject Obj(string _name)
        {
            return Child(s_holder, _name);
        }

        // On the layer the bench's cursor ray sees; a piece the player points at has a box.
        private static GameObject Child(Transform _parent, string _name, Vector3 _pos = default, bool _box = false)
        {
            // _pos is a localPosition, so it is relative to _parent; the optional box is 0.02 on
            // each side.
            GameObject go = SceneKit.Obj(_name, _parent);
            go.layer = PartLayer;
            go.transform.localPosition = _pos;
            if (_box)
            {
                go.AddComponent<BoxCollider>().size = new Vector3(0.02f, 0.02f, 0.02f);
            }
            return go;
        }

        // A slot with the lists it needs (a scene file's empty lists); partType matches the m_type of the parts it takes.
        private static Slot Slot(Transform _parent, string _name, Slot.SlotType _type, string _partType, Vector3 _pos, int _order = 0)
        {
            // _order goes to slotOrderNumber: callers building rows of slots pass the index,
            // single slots keep 0. The three private lists are filled by name through
            // SceneKit.Set.
            Slot slot = Child(_parent, _name, _pos).AddComponent<Slot>();
            slot.m_slotType = _type;
            slot.partType = _partType;
            slot.slotOrderNumber = _order;
            slot.m_autoInstantiatePartID = slot.m_autoInstantiateDecorationID = "";
            slot.blockedBy = new List<CBlocker>();
            slot.blockedByForLargeCpuCooler = new List<CBlocker>();
            slot.headOnlyBlockedBy = new List<CBlocker>();
            slot.closePins = new CPin[0];
            slot.fillSlots = new CBlocker[0];
            slot.psuCableWaypoints = new List<Transform>();
            // No extra assembly: a blank outside the slot, so a scene's field fill (when built during a scene load) adds no child to the slot.
            slot.m_assembly = s_noAssembly;
            SceneKit.Set(slot, "m_dynamicBlockedBy", new List<ComponentPC>());
            SceneKit.Set(slot, "m_dynamicComponentCollidesWith", new List<ComponentPC>());
            SceneKit.Set(slot, "m_slotPinsBlockedByClosedPins", new CBlocker[0]);
            return slot;
        }

        public static PowerConnector Connector(Transform _parent, string _id, bool _optional = false, string _idRoot = null)
        {
            // The object takes its name from _idRoot when one is given: Connector(t, "0330",
            // false, "033") gives "Connector 033" with id "0330", while m_idRoot stays null
            // otherwise.
            PowerConnector c = Child(_parent, "Connector " + (_idRoot ?? _id), default, true).AddComponent<PowerConnector>();
            c.id = _id;
            c.m_optional = _optional;
            c.m_idRoot = _idRoot;
            return c;
        }

        // A route a cable can take: from any of one group of connector ids to any of another.
        public static void Route(Transform _parent, Cable.GenericId _from, Cable.GenericId _to, params string[] _fromIds)
        {
            // Named after both ends, for example "Cable Psu24Pin-MB24Pin"; points and endPoints
            // stay empty, and originPoints holds _fromIds, which is empty unless ids are passed.
            Cable cable = Child(_parent, "Cable " + _from + "-" + _to).AddComponent<Cable>();
            cable.originPointsGeneric = _from;
            cable.endPointsGeneric = _to;
            cable.points = new string[0];
            SceneKit.Set(cable, "originPoints", _fromIds.ToList());
            SceneKit.Set(cable, "endPoints", new List<string>());
        }

        private static void Screws(Transform _parent, int _count)
        {
            for (int i = 0; i < _count; i++)
            {
                // Screws sit 0.01 apart along x: a count of four puts them at 0, 0.01, 0.02 and
                // 0.03.
                Child(_parent, "Screw" + i, new Vector3(0.01f * i, 0f, 0f)).AddComponent<Screw>();
            }
        }

        // A pipe's two ports, side by side at _at.
        private static void Water(Transform _parent, Vector3 _at)
        {
            for (int i = 0; i < 2; i++)
            {
                // For an _at at the origin, the two ports sit at x -0.01 and +0.01, each with a
                // box.
                Child(_parent, "WaterConnector" + i, _at + new Vector3(0.02f * i - 0.01f, 0f, 0f), true).AddComponent<WaterConnector>();
            }
        }

        private static void Fan(GameObject _on)
        {
            // The Rotator is a child of _on, so a case fan, whose fan is the part root, has it
            // directly under the part.
            _on.AddComponent<Fan>().rotator = Child(_on.transform, "Rotator");
        }

        private static GameObject Build(PartDesc _desc)
        {
            // Cases are built before TypeOf is asked, because TypeOf has no case for them and
            // would return null.
            if (_desc.m_type == PartDesc.Type.CASE)
            {
                return BuildCase(_desc);
            }
            switch (_desc.m_type)
            {
                // Pipes, pipe connectors and coolant get only their descriptor component: no
                // collider, ComponentPC or dust.
                case PartDesc.Type.PIPES: return Obj(_desc.m_id).AddComponent<PipeDesc>().gameObject;
                case PartDesc.Type.PIPE_CONNECTORS: return Obj(_desc.m_id).AddComponent<PipeConnectorDesc>().gameObject;
                case PartDesc.Type.PIPE_COOLANT: return Obj(_desc.m_id).AddComponent<WaterCoolant>().gameObject;
            }
            string type = TypeOf(_desc);
            // Any type TypeOf leaves out gets no prefab; RegisterAll then registers only its icon.
            if (type == null)
            {
                return null;
            }
            GameObject go = Obj(_desc.m_id);
            // Every part that reaches this point, peripherals included, gets a box 0.04 on each
            // side.
            go.AddComponent<BoxCollider>().size = new Vector3(0.04f, 0.04f, 0.04f);
            Transform t = go.transform;
            // Peripherals stop here with just their part id: no ComponentPC, dust or connectors.
            if (PartDesc.s_peripheralTypes.Contains(_desc.m_type))
            {
                go.AddComponent<Peripheral>().m_partId = _desc.m_id;
                return go;
            }
            ComponentPC pc = go.AddComponent<ComponentPC>();
            // m_type is TypeOf's string, the value slots hold in their partType.
            pc.m_type = type;
            pc.m_colliders = new List<BoxCollider>();
            Child(t, "Dust").AddComponent<ComponentDust>();
            switch (_desc.m_type)
            {
                case PartDesc.Type.CPU:
                    // The prefab holds its paste hidden: a new CPU is bare.
                    (go.AddComponent<CPU>().m_paste = Child(t, "Paste")).SetActive(false);
                    break;
                case PartDesc.Type.MOTHERBOARD:
                    Board(go, (PartDescMotherboard)_desc);
                    break;
                case PartDesc.Type.PSU:
                    Connector(t, "115");
                    Connector(t, "116");
                    Connector(t, "122", true);
                    Connector(t, "123", true);
                    Connector(t, "117", true);
                    Connector(t, "PSU_SATA1", true);
                    Connector(t, "PSU_SATA2", true);
                    Connector(t, "MAINS");
                    Screws(t, 4);
                    break;
                case PartDesc.Type.GPU:
                case PartDesc.Type.WATER_COOLED_GPU:
                    // Both GPU types occupy two slots and get one connector with id "011a1" under
                    // the root "011a", plus an optional HDMI0 connector.
                    pc.numberOfSlotsOccupied = 2;
                    Connector(t, "011a1", false, "011a");
                    Connector(t, "HDMI0", true);
                    Fan(Child(t, "Fan"));
                    if (((PartDescGPU)_desc).m_doubleGPU)
                    {
                        // Double GPUs get a bridge locator 0.05 above the part root.
                        pc.m_SLIBridgeConnector = Child(t, "SLI", new Vector3(0f, 0.05f, 0f)).AddComponent<MGPUBridgeLocator>();
                    }
                    if (_desc.m_type == PartDesc.Type.WATER_COOLED_GPU)
                    {
                        Water(t, new Vector3(0f, 0f, 0.03f));
                    }
                    break;
                case PartDesc.Type.HDD:
                case PartDesc.Type.SSD:
                    Connector(t, "0330", false, "033");
                    Connector(t, "0260", false, "026");
                    Screws(t, 4);
                    break;
                case PartDesc.Type.AIR_COOLER:
                    Connector(t, "028");
                    Fan(Child(t, "Fan"));
                    break;
                case PartDesc.Type.CPU_BLOCK:
                    Water(t, new Vector3(0f, 0f, 0.03f));
                    break;
                case PartDesc.Type.CASE_FAN:
                    Fan(go);
                    Connector(t, "FANCASE0", false, "FANCASE");
                    Screws(t, 4);
                    break;
                case PartDesc.Type.LIQUID_COOLER:
                case PartDesc.Type.RADIATOR:
                    go.AddComponent<Radiator>();
                    // One fan per m_slots, 0.12 apart: three slots put fans at x 0, 0.12 and 0.24.
                    for (int i = 0; i < ((PartDescCooler)_desc).m_slots; i++)
                    {
                        Fan(Child(t, "Fan" + i, new Vector3(0.12f * i, 0f, 0f)));
                    }
                    // A liquid cooler adds a pump and a connector, while a bare radiator instead
                    // gets water ports 0.03 below the root.
                    if (_desc.m_type == PartDesc.Type.LIQUID_COOLER)
                    {
                        Child(t, "Pump").AddComponent<Pump>();
                        Connector(t, "028");
                    }
                    else
                    {
                        Water(t, new Vector3(0f, -0.03f, 0f));
                    }
                    Screws(t, 4);
                    break;
                case PartDesc.Type.RESERVOIR:
                    // A reservoir has its own pump and connector plus water ports 0.03 above the
                    // root.
                    Child(t, "Pump").AddComponent<Pump>();
                    Connector(t, "PUMP0");
                    Water(t, new Vector3(0f, 0.03f, 0f));
                    break;
            }
            return go;
        }

        // What slot a part goes in (Slot.partType); null for parts with no model (cables, tools).
        private static string TypeOf(PartDesc _desc)
        {
            switch (_desc.m_type)
            {
                case PartDesc.Type.CPU: return "CPU";
                case PartDesc.Type.MOTHERBOARD: return "Motherboard";
                case PartDesc.Type.PSU: return "PSU";
                case PartDesc.Type.GPU: return "GPU";
                case PartDesc.Type.WATER_COOLED_GPU: return "Liquid GPU";
                case PartDesc.Type.RAM: return "RAM";
                case PartDesc.Type.HDD:
                case PartDesc.Type.SSD: return "Drive";
                case PartDesc.Type.M2: return "M2";
                case PartDesc.Type.AIR_COOLER:
                case PartDesc.Type.CPU_BLOCK: return "CPUCooler";
                // A case fan's size becomes its slot type: m_size 120 gives "120mm", the partType
                // of the case's fan slots.
                case PartDesc.Type.CASE_FAN: return ((PartDescCooler)_desc).m_size + "mm";
                case PartDesc.Type.LIQUID_COOLER:
                // For a radiator, the slot count becomes a length: m_slots 2 gives "Radiator 240
                // 120mm".
                case PartDesc.Type.RADIATOR: return "Radiator " + ((PartDescCooler)_desc).m_slots * 120 + " 120mm";
                case PartDesc.Type.RESERVOIR: return "Reservoir";
                case PartDesc.Type.USB_DRIVE: return "USB";
                case PartDesc.Type.LIGHTING: return "Lighting";
                // A decoration follows the part it decorates: "120mm" when that part is a case
                // fan, "GPU" for any other.
                case PartDesc.Type.DECORATION: return ((PartDescDecoration)_desc).m_forType == PartDesc.Type.CASE_FAN ? "120mm" : "GPU";
                case PartDesc.Type.Monitors:
                case PartDesc.Type.Keyboards:
                case PartDesc.Type.Mice:
                // Peripherals use their enum name, for example "Monitors".
                case PartDesc.Type.MousePads: return _desc.m_type.ToString();
            }
            return null;
        }

        private static void Board(GameObject _go, PartDescMotherboard _desc)
        {
            Transform t = _go.transform;
            Motherboard mb = _go.AddComponent<Motherboard>();
            // Micro ATX and mini ITX boards get 2 RAM slots and 1 PCI slot; all other sizes get 4
            // and 2.
            bool small = _desc.m_size == MotherboardType.MICRO_ATX || _desc.m_size == MotherboardType.MINI_ITX;
            mb.cpuSlot = Slot(t, "CPUSlot", global::Slot.SlotType.CPU, "CPU", new Vector3(0f, 0.1f, 0f));
            mb.cpuCoolerSlot = Slot(t, "CPUCoolerSlot", global::Slot.SlotType.CPU_COOLER, "CPUCooler", new Vector3(0f, 0.1f, 0.05f));
            // The cooler slot is added to the CPU slot's blockers, and the CPU slot becomes the
            // cooler slot's only fill slot.
            mb.cpuSlot.blockedBy.Add(mb.cpuCoolerSlot);
            mb.cpuCoolerSlot.fillSlots = new CBlocker[] { mb.cpuSlot };
            // RAM slots are 0.05 apart starting at x 0.06, which on a full board gives 0.06, 0.11,
            // 0.16 and 0.21, with order numbers from 0.
            mb.ramSlots = Enumerable.Range(0, small ? 2 : 4).Select(i => Slot(t, "RAMSlot" + i, global::Slot.SlotType.RAM, "RAM", new Vector3(0.06f + 0.05f * i, 0.1f, 0f), i)).ToArray();
            foreach (Slot ram in mb.ramSlots)
            {
                // Every RAM slot is a blocker for a large CPU cooler.
                mb.cpuCoolerSlot.blockedByForLargeCpuCooler.Add(ram);
            }
            // PCI slots are numbered from 1, so firstSlotOccupied = order * 2 - 1 gives 1 for
            // PCISlot1 and 3 for PCISlot2.
            mb.gpuSlots = Enumerable.Range(1, small ? 1 : 2).Select(i => Slot(t, "PCISlot" + i, global::Slot.SlotType.PCI, "GPU", new Vector3(0f, -0.05f * i, 0f), i)).ToArray();
            foreach (Slot gpu in mb.gpuSlots)
            {
                gpu.firstSlotOccupied = gpu.slotOrderNumber * 2 - 1;
            }
            mb.m2Slots = new[] { Slot(t, "M2Slot", global::Slot.SlotType.M2, "M2", new Vector3(0.06f, 0f, 0f)) };
            mb.m2Slots[0].maxPartThicknessAllowed = 5f;
            // The M2 slot takes parts up to 5 thick and is blocked by the first PCI slot, which
            // exists on every board size.
            mb.m2Slots[0].blockedBy.Add(mb.gpuSlots[0]);
            // Two USB slots on the left side, at y 0.05 and 0.
            mb.usbSlots = Enumerable.Range(0, 2).Select(i => Slot(t, "USBSlot" + i, global::Slot.SlotType.USB, "USB", new Vector3(-0.08f, 0.05f - 0.05f * i, 0f), i)).ToArray();
            Connector(t, "007");
            Connector(t, "012");
            Connector(t, "MB_FAN_CPU", true);
            Connector(t, "MB_FAN_LEFT", true);
            Connector(t, "MB_FAN_RIGHT", true);
            Connector(t, "MB_FAN_TOP", true);
            Connector(t, "036", true);
            Connector(t, "037", true);
            // USB1 to USB4, all optional.
            for (int i = 1; i <= 4; i++)
            {
                Connector(t, "USB" + i, true);
            }
            Screws(t, 6);
        }

        private static GameObject BuildCase(PartDesc _desc)
        {
            GameObject go = Obj(_desc.m_id);
            Transform t = go.transform;
            go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.5f, 0.5f);
            Case c = go.AddComponent<Case>();
            // The side panel is a pin 0.2 out along x that opens to 90 degrees about y; its own
            // blocker list starts empty.
            Pin panel = Child(t, "SidePanel", new Vector3(0.2f, 0f, 0f), true).AddComponent<Pin>();
            panel.m_uiName = PinName.Panel;
            panel.m_openEuler = new Vector3(0f, 90f, 0f);
            panel.m_blockedBy = new List<Slot>();
            Child(t, "Dust").AddComponent<ComponentDust>();
            c.motherboardSlot = Slot(t, "MotherboardSlot", global::Slot.SlotType.MOTHERBOARD, "Motherboard", new Vector3(-0.1f, 0f, -0.1f));
            c.psuSlot = Slot(t, "PSUSlot", global::Slot.SlotType.PSU, "PSU", new Vector3(0.1f, -0.2f, -0.1f));
            // The PSU and its screws share one slot.
            c.psuScrewSlot = c.psuSlot;
            c.storageSlots = Enumerable.Range(0, 2).Select(i => Slot(t, "StorageSlot" + i, global::Slot.SlotType.STORAGE, "Drive", new Vector3(0.1f, -0.1f, 0.1f + 0.06f * i), i)).ToArray();
            c.caseFanSlots = Enumerable.Range(0, 2).Select(i => Slot(t, "CaseFanSlot" + i, global::Slot.SlotType.CASE_COOLER, "120mm", new Vector3(0f, 0.1f - 0.15f * i, -0.22f), i)).ToArray();
            // Three radiator slots, at x -0.12, 0 and 0.12.
            c.radiatorSlots = Enumerable.Range(0, 3).Select(i => Slot(t, "RadiatorSlot" + i, global::Slot.SlotType.RADIATOR, "Radiator", new Vector3(0.12f * i - 0.12f, 0.2f, 0.15f), i)).ToArray();
            c.reservoirSlots = new[] { Slot(t, "ReservoirSlot", global::Slot.SlotType.RESERVOIR, "Reservoir", new Vector3(0.1f, 0f, 0.15f)) };
            // Case fan and radiator slots allow parts up to 30 thick.
            foreach (Slot s in c.caseFanSlots.Concat(c.radiatorSlots))
            {
                s.maxPartThicknessAllowed = 30f;
            }
            c.gpuProxySlots = new List<Slot>();
            c.cablePointsInThisCase = new List<Transform>();
            // This runs after every case slot exists, so each one, inactive ones included, lists
            // the side panel as a blocker; a slot added after this point would not.
            foreach (Slot s in go.GetComponentsInChildren<Slot>(true))
            {
                s.blockedBy.Add(panel);
            }
            // The routes must exist before cablesInThisCase is collected below, which picks up all
            // nine.
            Route(t, Cable.GenericId.Psu24Pin, Cable.GenericId.MB24Pin);
            Route(t, Cable.GenericId.Psu8PinCPU, Cable.GenericId.MB8PinCPU);
            Route(t, Cable.GenericId.Psu6Pin, Cable.GenericId.Gpu6PinBoth);
            Route(t, Cable.GenericId.Psu8Pin, Cable.GenericId.Gpu8PinBoth);
            Route(t, Cable.GenericId.MotherboardSata, Cable.GenericId.HDDSata);
            // Only the drive power route has origin ids: the two optional SATA connectors that the
            // PSU prefab carries.
            Route(t, Cable.GenericId.None, Cable.GenericId.HDDPower, "PSU_SATA1", "PSU_SATA2");
            Route(t, Cable.GenericId.CpuFan, Cable.GenericId.MotherboardFan);
            Route(t, Cable.GenericId.FanHub, Cable.GenericId.MotherboardCaseFan);
            Route(t, Cable.GenericId.Pump, Cable.GenericId.MotherboardCaseFan);
            c.cablesInThisCase = go.GetComponentsInChildren<Cable>(true);
            Child(t, "PowerButton", new Vector3(0f, 0.24f, 0.24f), true).AddComponent<PowerButton>();
            go.AddComponent<ComputerSim>();
            return go;
        }
    }
}
