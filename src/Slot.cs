/*
 * Models one install position for a PC part inside a case or on a motherboard: it decides whether
 * a part may go in, builds the part's GameObject under itself, and reports what blocks installing
 * or removing it. The installed part is the slot's first child and an optional decoration is the
 * second; m_component caches the first. InstantiatePart places the part and then adds screws,
 * standoffs, GPU proxies, riser cables, radiator spans and multi-GPU bridges. Blocking combines
 * three sources: the lazy CurrentBlockers enumeration over designer lists, a raycast along the
 * uninstall direction, and box-collider penetration tests. Start resolves the parent Case and
 * creates auto-parts, and Update keeps the cached component in step with the children and removes
 * riser connectors once the slot empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using cakeslice;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Slot is itself a CBlocker, so slots can appear in one another's blockedBy, fillSlots and similar
/// lists; IsBlocking and ShowBlocking below are its side of that contract.
/// </summary>
public class Slot : CBlocker
{
    // Layer mask to use when checking blocking paths
    private const int m_raycastLayerMask = 1 << 19;

    /// <summary>
    /// Set in Awake; CanFillWithCurrentItem reads selectedItem and paused from it, so that method
    /// relies on Awake having run.
    /// </summary>
    private GameController controller;

    /// <summary>
    /// The inherited m_slotType field holds one of these values and picks the rules used in
    /// FitsSlot, CurrentBlockers, InstantiatePart and CanFillWithCurrentItem.
    /// </summary>
    public enum SlotType
    {
        NOT_SET,

        CASE_PART_REQUIRED,
        PCI_COVER,
        MOTHERBOARD,
        PSU,
        STORAGE,
        CPU,
        CPU_COOLER,
        CASE_COOLER,
        PCI,
        RAM,
        CASE_PART_OPTIONAL,
        USB,
        RADIATOR,
        GPU_PROXY,
        M2,
        RESERVOIR
    };

    /// <summary>
    /// GetWorldPosition and GetUninstallDirection map these to the slot's own axes (LEFT is -right,
    /// DOWN is -up, BACK is -forward). NONE gives no offset and a zero direction; HINGE_BACK gives
    /// no offset and is handled as a rotation by GetUninstallRotation.
    /// </summary>
    public enum Direction
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        FORWARDS,
        BACK,
        NONE,
        HINGE_BACK
    };

    [NonSerialized] public PartInstance part;
    /// <summary>
    /// Filled in the inspector but also changed at runtime: SetPCIBlockers swaps the PCI_COVER
    /// entries and ReplaceBlocker substitutes entries. Slots listed here are excluded from the
    /// raycast and collision lists, because CurrentBlockers already reports them.
    /// </summary>
    [SerializeField, Tooltip("A list of elements that block this slot by default. It's filled manually.")]
    public List<CBlocker> blockedBy;
    /// <summary>
    /// CurrentBlockers checks these entries when this slot holds a large cooler, or otherwise when
    /// the listed slot itself holds one, so the relation works from either side.
    /// </summary>
    [SerializeField, Tooltip("Similar to Blocked By but only used when the user is trying to install/uninstall a large CPU cooler (e.g. a monoblock). It's filled manually.")]
    public List<CBlocker> blockedByForLargeCpuCooler;
    /// <summary>
    /// Cleared and rebuilt by UpdateDynamicBlockedBy each time IsUninstallingPathBlocked runs;
    /// OnValidate empties it if it is filled in the editor.
    /// </summary>
    [SerializeField, Tooltip("All the components that block the install/uninstall path of the selected component. This value is filled in runtime.")]
    private List<ComponentPC> m_dynamicBlockedBy;
    /// <summary>
    /// Grows only through CalculateSlotComponentsCollision and is emptied by FitsSlot and
    /// OnValidate; componentCollides and blocked read it.
    /// </summary>
    [SerializeField, Tooltip("All the components that collide with the componenr in the slot. This value is filled in runtime.")]
    private List<ComponentPC> m_dynamicComponentCollidesWith;
    /// <summary>
    /// In CurrentBlockers a pin blocks while it is open or still animating.
    /// </summary>
    public CPin[] closePins;
    /// <summary>
    /// Inverse of blockedBy: a fill slot blocks this one while it is empty (its IsBlocking is
    /// false), and STORAGE slots fail FitsSlot until every fill slot is occupied. SetPCIBlockers
    /// can append the motherboard slot at runtime.
    /// </summary>
    public CBlocker[] fillSlots;
    /// <summary>
    /// Checked only while this slot holds a non-proxy part; listed slots block only when they hold
    /// a non-proxy part too, and other blockers block unconditionally.
    /// </summary>
    public List<CBlocker> headOnlyBlockedBy;
    /// <summary>
    /// Each id blocks this slot while any connected PowerConnector in the case carries that id.
    /// </summary>
    public string[] blockedByConnectorIds;

    /// <summary>
    /// Compared to the prefab's ComponentPC.Type as FitsSlot's final test, joined to the case id to
    /// name the placeholder part ("caseId/partType"), and used as the "&lt;size&gt;mm" fallback in
    /// CanInstallFanOrRadiator.
    /// </summary>
    public string partType;

    // Raycast allocation for checking for components that are in the way
    private RaycastHit[] m_rchits = new RaycastHit[20];
   
    /// <summary>
    /// CanInstallReservoir treats any value of zero or below as no limit.
    /// </summary>
    [SerializeField, TooltipAttribute("0 value allows all reservoir heights")]
    [HideInInspector]
    public float m_reservoirMaxHeight;
    /// <summary>
    /// Summed over the case's PCI cover slots by CanInstallGPU to get the number of card positions
    /// available.
    /// </summary>
    [SerializeField, HideInInspector]
    public int m_pciSlotsCovered = 1;
    /// <summary>
    /// Local offset of an installed part. Awake copies it to homePos, and InstantiatePart adds
    /// offsetFan140mm for 140mm parts in fan and radiator slots.
    /// </summary>
    public Vector3 finalPosition;
    /// <summary>
    /// Multiplied component by component into the prefab's local scale: a prefab scale of (1,1,1)
    /// and a slot scale of (2,1,1) give (2,1,1).
    /// </summary>
    public Vector3 scale = Vector3.one;
    /// <summary>
    /// Pairs this slot with GPU proxy slots and motherboard GPU slots that carry the same number.
    /// </summary>
    public int slotOrderNumber;
    /// <summary>
    /// Index into the case's pciCoverSlots of the first cover a card here spans; with a value of 1
    /// and a card occupying 2 slots, covers 1 and 2 are affected.
    /// </summary>
    public int firstSlotOccupied = 1;
    /// <summary>
    /// Start creates a part with this id when AutoInstantiatePartOnStart is set and the slot has no
    /// children; m_autoInstantiateDecorationID is added after it in the same case.
    /// </summary>
    public string m_autoInstantiatePartID;
    public string m_autoInstantiateDecorationID;
    /// <summary>
    /// These three flags gate fan and radiator sizes in FitsSlot and CanInstallFanOrRadiator, and
    /// IsSlotNear requires neighbouring radiator slots to match them exactly.
    /// </summary>
    [HideInInspector] public bool fan120mm = true;
    [HideInInspector] public bool fan140mm = true;
    [HideInInspector] public bool fanMixed = true;
    /// <summary>
    /// Smallest radiator (in fan slots) this slot accepts.
    /// </summary>
    [HideInInspector] public int minRadiatorSlots = 1;
    /// <summary>
    /// Marks every part instantiated here as flipped, and makes IsSlotNear measure neighbour
    /// distance in the opposite direction.
    /// </summary>
    public bool installFlipped;
    /// <summary>
    /// When set, UninstallAfterLoad keeps the part, moves it to its uninstall pose and turns it
    /// into a placeholder instead of destroying it.
    /// </summary>
    public bool leaveAttachedWhenRemoved;
    public float overridePipeRigidity;
    /// <summary>
    /// Added to finalPosition only for parts whose Type is "140mm".
    /// </summary>
    [HideInInspector] public Vector3 offsetFan140mm;
    /// <summary>
    /// When set, InstantiatePart destroys the screws of every part placed here.
    /// </summary>
    public bool noScrewHoles;

    /// <summary>
    /// Upper bound compared with cooler m_thickness and M2 m_heatsinkThickness;
    /// FormerlySerializedAs lets data saved under the old field name still load here.
    /// </summary>
    [HideInInspector, FormerlySerializedAs("maxM2HeatsinkThickness")]
    public float maxPartThicknessAllowed;

    /// <summary>
    /// Used on reservoir slots: when above zero, any GPU with m_length at least this value and an
    /// occupied reservoir slot block each other in CurrentBlockers.
    /// </summary>
    [HideInInspector] public int m_restrictGPULength = 0;
    /// <summary>
    /// A cooler whose m_size equals this value is treated as a mixed-size part by
    /// CanInstallFanOrRadiator.
    /// </summary>
    public const int MAGIC_MIXED_CONSTANT = 11;
    /// <summary>
    /// Direction used for the uninstall position, the blocking raycast and the hinge rotation.
    /// </summary>
    public Direction m_uninstallDirection = Direction.NONE;
    /// <summary>
    /// Both the distance to the uninstall position and the length of the blocking raycast.
    /// </summary>
    public float spawnDist = 0.12f;

    public bool disableStandOffs;
    public List<Transform> psuCableWaypoints;

    /// <summary>
    /// Not cached: each read raycasts again and rebuilds m_dynamicBlockedBy.
    /// </summary>
    public bool pathBlocked
    {
        get
        {
            return IsUninstallingPathBlocked();
        }
    }

    public bool componentCollides
    {
        get
        {
            return m_dynamicComponentCollidesWith.Count > 0;
        }
    }


    /// <summary>
    /// &amp;&amp; binds tighter than ||, so static blockers count only when the slot is inside a
    /// Case, while the raycast and collision tests count regardless. Reading this also rebuilds
    /// m_dynamicBlockedBy.
    /// </summary>
    public bool blocked
    {
        get
        {
            return (m_case && CurrentBlockers(false, true).Any() || pathBlocked || componentCollides);
        }
    }

    /// <summary>
    /// Read only in Start, so it must be set before the slot's first frame.
    /// </summary>
    public bool AutoInstantiatePartOnStart { get; set; }

    /// <summary>
    /// Stays null if the id is missing from the database or if no existing child matches it.
    /// </summary>
    public ComponentPC AutoInstantiatedPart { get; private set; }

    /// <summary>
    /// Chain of adjacent radiator slots starting with this one. Awake fills it for RADIATOR slots
    /// and GetSlotsForRadiator overwrites it; HandleRadiator reads entries from index 1 up to the
    /// radiator's slot count.
    /// </summary>
    private Slot[] radiatorSlots;
    /// <summary>
    /// Non-null only after a placeholder radiator is instantiated; CurrentBlockers then also
    /// reports the spanned slots and their blockers. InstantiatePart, OnDestroyComponent and Update
    /// (when empty) reset it.
    /// </summary>
    private Slot[] radiatorSlotsWanted;

    // not serialized!
    private IBlocker[] m_AIOPipeBlockers;
    /// <summary>
    /// The installed non-decoration part, taken from child 0; decorations never replace it.
    /// </summary>
    private ComponentPC m_component;
    /// <summary>
    /// Local position the current part sits at; uninstall positions and dummy transforms are
    /// derived from it.
    /// </summary>
    private Vector3 homePos;
    /// <summary>
    /// Riser connector spawned by LocateGPPURiser; Update destroys it and its cable once this slot
    /// is empty.
    /// </summary>
    private PowerConnector m_spawnedConnector;
    /// <summary>
    /// Two-way link between a PCI slot and the motherboard GPU slot that received its riser
    /// connector; each side points to the other, and ResetGPURiserRemoteSlot clears both sides.
    /// </summary>
    private Slot m_GPURiserMBSlot;
    /// <summary>
    /// Last state passed to ShowBlocking; lets repeated calls return early.
    /// </summary>
    private bool m_showingBlocking = false;
    /// <summary>
    /// Shown only while a real (non-placeholder) part is installed. A PowerConnector inside it
    /// triggers the riser setup and makes the motherboard slot a fill slot.
    /// </summary>
    public GameObject m_assembly;
    /// <summary>
    /// Used with m_assemblyUninstallDist by GetAssemblyUninstallPosition, measured from the slot
    /// origin instead of homePos.
    /// </summary>
    public Direction m_assemblyUninstallDirection;
    public float m_assemblyUninstallDist;
    /// <summary>
    /// Set in Start, or lazily in InstantiatePart; many paths below dereference it without
    /// checking, so they depend on the slot sitting under a Case.
    /// </summary>
    private Case m_case;
    /// <summary>
    /// True only while ShowBlocking has spawned a placeholder just for highlighting, so turning the
    /// highlight off removes that one and no other part.
    /// </summary>
    private bool m_spawnedPlaceholderForBlocking = false;
    /// <summary>
    /// Only returned through GetBlockedByClosedPins; nothing in this class reads it otherwise.
    /// </summary>
    [SerializeField, Tooltip("Use this to block removable pins inside this slot which are blocked by external closed pins")]
    private CBlocker [] m_slotPinsBlockedByClosedPins;

    private void Awake()
    {
        // homePos has to exist before anything is instantiated, since InstantiatePart and
        // CreateDummyTransform read it.
        homePos = finalPosition;

        if (m_assembly)
            m_assembly.SetActive(false);

        // Reads the parent Case's radiatorSlots, so that array has to be populated by the time a
        // RADIATOR slot awakes.
        RefreshRadiatorSlots();
        
        controller = GameController.Get();
        // The slot's own mesh is hidden at runtime; only installed parts render.
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Editor callback that empties the two runtime-only lists if they were filled in the
    /// inspector.
    /// </summary>
    private void OnValidate() 
    {
        if(m_dynamicBlockedBy != null && m_dynamicBlockedBy.Count > 0)
        {
            Debug.LogWarning("Dynamic Blocked By field is filled in runtime, please don't fill manually!");
            m_dynamicBlockedBy.Clear();
        }

        if(m_dynamicComponentCollidesWith != null && m_dynamicComponentCollidesWith.Count > 0)
        {
            Debug.LogWarning("Dynamic Component Collides With field is filled in runtime, please don't fill manually!");
            m_dynamicComponentCollidesWith.Clear();
        }
    }

    private void Start()
    {
        //should be done in editor already but just in case
        Collider[] cols = GetComponents<Collider>();
        // Destroy is deferred to the end of the frame, so these components still exist for the
        // rest of Start.
        foreach (Collider col in cols)
        {
            Destroy(col);
        }
        CustomOutline[] outlines = GetComponents<CustomOutline>();
        foreach (CustomOutline o in outlines)
        {
            Destroy(o);
        }

        AutoInstantiatedPart = null;
        if (AutoInstantiatePartOnStart)
        {
            // clear the pending flag in case 'AutoInstantiatePartOnStart'-related functionality is needed
            var partInstanceUpdatedPart = GetComponentInParent<ComponentPC>();
            // The owning part's PartInstance is preferred; the PartInstanceContainer is used only
            // when the slot is not under a ComponentPC.
            if (partInstanceUpdatedPart)
            {
                partInstanceUpdatedPart.GetPartInstance().AutoInstantiatePartsPending = false;
            }
            else
            {
                var partInstanceUpdateCase = GetComponentInParent<PartInstanceContainer>();
                if (partInstanceUpdateCase)
                {
                    partInstanceUpdateCase.GetInstance().AutoInstantiatePartsPending = false;
                }
            }
            
            
            // The part is created only when the slot has no children; otherwise the else branch
            // adopts an existing child with the same part id.
            if (!string.IsNullOrEmpty(m_autoInstantiatePartID) && transform.childCount==0)
            {
                // Auto-created parts inherit placeholder status from the part that owns this slot.
                bool placeholder = partInstanceUpdatedPart != null && partInstanceUpdatedPart.m_isPlaceholder;
            
                PartDesc partDesc = PartsDatabase.GetDesc(m_autoInstantiatePartID, null);
                // With an unknown id nothing is created and AutoInstantiatedPart stays null, but
                // the decoration is still tried.
                if (partDesc!=null)
                {
                    AutoInstantiatedPart = InstantiatePart(new PartInstance(partDesc.m_id), placeholder);
                    // The new part copies the owner's "new" flag, taken from the owning part or
                    // else from the container.
                    bool isNew = false;
                    if (partInstanceUpdatedPart != null)
                    {
                        isNew = partInstanceUpdatedPart.GetPartInstance().IsNew();    
                    }
                    else
                    {
                        PartInstanceContainer com = GetComponentInParent<PartInstanceContainer>();
                        isNew = com != null && com.GetInstance() != null && com.GetInstance().IsNew();
                    }
                    
                    if (isNew)
                    {
                        AutoInstantiatedPart.GetPartInstance().SetNew();
                    }
                    
                }

                // When the main part was created first, this decoration becomes child 1, the
                // position GetDecoration reads.
                if (!string.IsNullOrEmpty(m_autoInstantiateDecorationID))
                {
                    PartDesc decorationPartDesc = PartsDatabase.GetDesc(m_autoInstantiateDecorationID, null);
                    if (decorationPartDesc!=null)
                    {
                        InstantiatePart(new PartInstance(decorationPartDesc.m_id), placeholder);
                    }
                }

            }
            else
            {
                // Includes inactive children; the first one whose part id matches is adopted.
                ComponentPC[] parts = GetComponentsInChildren<ComponentPC>(true);
                if (parts!=null)
                {
                    foreach (ComponentPC c in parts)
                    {
                        if (c.GetPartInstance().GetPartId()==m_autoInstantiatePartID)
                        {
                            AutoInstantiatedPart = c;
                            break;
                        }
                    }
                }
            }
        }

        // Null for slots that are not under a Case, such as those in a standalone part.
        m_case = GetComponentInParent<Case>();

        if (m_case)
        {
            // Only for slots inside a case, the cache is rebuilt from the first child at startup.
            m_component = null;
            if (m_component == null && transform.childCount > 0)
                m_component = transform.GetChild(0).GetComponent<ComponentPC>();
        }
    }

    /// <summary>
    /// Clears both ends of the riser pairing so neither slot points at a stale partner.
    /// </summary>
    private void ResetGPURiserRemoteSlot()
    {
        if (m_GPURiserMBSlot)
        {
            m_GPURiserMBSlot.m_GPURiserMBSlot = null;
            m_GPURiserMBSlot = null;
        }
    }

    private void Update()
    {
        // Refills the cache when a child appears without going through InstantiatePart.
        if (m_component == null && transform.childCount > 0)
        {
            m_component = transform.GetChild(0).GetComponent<ComponentPC>();
        }

        // An empty slot drops its cache and placeholder radiator span, removes the riser connector
        // with its cable, and hides the assembly.
        if (transform.childCount == 0)
        {
            m_component = null;
            radiatorSlotsWanted = null;
            if (m_spawnedConnector)
            {
                var attachedCable = m_case.GetCableFromStart(m_spawnedConnector);
                if (attachedCable)
                {
                    attachedCable.m_start.SetConnected(false, null);
                    Destroy(attachedCable.gameObject);
                }
                // Unity's overloaded null check treats the destroyed connector as null from the
                // next frame on, so this teardown runs once per spawned connector.
                Destroy(m_spawnedConnector.gameObject);

                ResetGPURiserRemoteSlot();
            }
            if (m_assembly)
            {
                m_assembly.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the cached part, reloading it from child 0 when the cache is empty; the generic
    /// GetComponent&lt;T&gt; calls in this class are Unity's own lookups, not this method.
    /// </summary>
    public ComponentPC GetComponent()
    {
        if (!m_component && transform.childCount>0)
            m_component = transform.GetChild(0).GetComponent<ComponentPC>();
        return m_component;
    }

    public ComponentPC GetDecoration()
    {
        // Child 1 is treated as the decoration; the part's kind is not checked.
        if (transform.childCount > 1)
            return transform.GetChild(1).GetComponent<ComponentPC>();
        return null;
    }

    public bool IsLargeCpuCoolerInstalled()
    {
        // True only for a CPU_COOLER slot holding a CPU_BLOCK part whose m_isLarge flag is set;
        // placeholders count too.
        bool isLargeCpuCooler = false;
        if (this.m_slotType == SlotType.CPU_COOLER)
        {
            ComponentPC cpuCooler = GetComponent();
            if (cpuCooler != null && cpuCooler.GetPartDesc().m_type == PartDesc.Type.CPU_BLOCK)
            {
                PartDescCPUBlock cpuBlock = (PartDescCPUBlock)cpuCooler.GetPartDesc();
                isLargeCpuCooler = cpuBlock.m_isLarge;
            }
        }
        return isLargeCpuCooler;
    }
 
    public CBlocker [] GetBlockedByClosedPins()
    {
        return m_slotPinsBlockedByClosedPins;
    }
    
    /// <summary>
    /// Resets all values to default that are filled only after a component is instantiated
    /// </summary>
    public void OnDestroyComponent()
    {
        // Only the placeholder radiator span is reset here; the other caches are refreshed by
        // Update once the child is gone.
        radiatorSlotsWanted = null;
    }
    
    public override bool IsBlocking(Slot checkingFor)
    {
        // A slot blocks others only when child 0 is a real ComponentPC. It does not block a slot
        // whose part shares the same PartInstance, so one part is not counted as blocking itself.
        if (transform.childCount == 0)
            return false;
        ComponentPC component = transform.GetChild(0).GetComponent<ComponentPC>();
        if (!component)
            return false;
        if (checkingFor && checkingFor.GetComponent() && checkingFor.GetComponent().GetPartInstance() == component.GetPartInstance())
            return false;
        return !component.m_isPlaceholder;
    }

    public bool IsUninstallingPathBlocked()
    {
        // Raycasts from the collider centre of the decoration (or of the part when there is none)
        // along the uninstall direction for spawnDist. With no part or no collider it returns
        // false and leaves m_dynamicBlockedBy unchanged.
        if (m_component)
        {
            ComponentPC decoration = GetDecoration();
            ComponentPC thing = decoration ? decoration : m_component;
            
            if (thing)
            {
                Collider col = thing.GetComponent<Collider>();

                if(col)
                {
                    //do neighbours
                    UpdateDynamicBlockedBy(thing, col.bounds.center, GetUninstallDirection(), spawnDist);

                    if (m_dynamicBlockedBy.Count > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void UpdateDynamicBlockedBy(ComponentPC toRemove, Vector3 start, Vector3 direction, float distance)
    {
        // Starting from an empty list means each call reflects only the current raycast.
        m_dynamicBlockedBy.Clear();

        // At most as many hits as m_rchits holds are reported; hits beyond that are dropped.
        int col_hits = Physics.RaycastNonAlloc(start, direction, m_rchits, distance, m_raycastLayerMask);

        if (col_hits > 0)
        {
            for (int y = 0; y < col_hits; ++y)
            {
                // Mesh colliders are skipped, so only primitive colliders such as box colliders
                // can block the path.
                if (m_rchits[y].collider != null && m_rchits[y].collider.GetType() != typeof(MeshCollider))
                {
                    // Only the hit object itself is searched; c is null when that object has no
                    // ComponentPC, and AddToDynamicBlockedBy ignores null.
                    ComponentPC c = m_rchits[y].transform.GetComponent<ComponentPC>();
                    if (c != toRemove)
                    {
                        AddToDynamicBlockedBy(c);
                    }
                }
            }
        }

        // Shrinks the list's capacity after each rebuild.
        m_dynamicBlockedBy.TrimExcess();
    }

    public bool HasMutualBlockage()
    {
        // Detects two parts that each sit in the other's removal path. Calling
        // IsUninstallingPathBlocked on the other slot rebuilds that slot's list as a side effect.
        if (IsUninstallingPathBlocked())
        {
            foreach (ComponentPC c in m_dynamicBlockedBy)
            {
                if (c.Slot.IsUninstallingPathBlocked() && c.Slot.m_dynamicBlockedBy.Contains(m_component))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void AddToDynamicBlockedBy(ComponentPC blocker)
    {
        // Placeholders and duplicates are ignored, and the blocker must sit under a Slot. Parts
        // whose slot is already in blockedBy, or that are already recorded as colliding, are left
        // out so they are not reported twice.
        if (blocker && !blocker.m_isPlaceholder && !m_dynamicBlockedBy.Contains(blocker))
        {
            CBlocker slot = blocker.transform.GetComponentInParent<Slot>();
            if (slot && !blockedBy.Contains(slot) && !m_dynamicComponentCollidesWith.Contains(blocker))
            {
                m_dynamicBlockedBy.Add(blocker);
            }
        }
    }

    public void CalculateSlotComponentsCollision(ComponentPC otherComponent, Collider otherCollider)
    {
        // Only a BoxCollider of a different, collision-enabled part in the same Case is tested.
        // Entries are never removed here; the list only grows until FitsSlot clears it.
        if (m_component != null && otherComponent != null && m_component != otherComponent && m_component.IsValidForCollision && otherComponent.IsValidForCollision &&
            otherCollider.GetType() == typeof(BoxCollider) && m_component.GetComponentInParent<Case>() == otherComponent.GetComponentInParent<Case>())
        {
            Slot slot = otherComponent.GetComponentInParent<Slot>();
            bool otherComponentIsPlaceholder = otherComponent.m_isPlaceholder;
            // Pairs already covered by the static lists or the raycast list are not added as
            // collisions.
            bool slotIsBlockedBy = slot && blockedBy.Contains(slot);
            bool slotIsBlockedForLargeCpuCooler = slot && (IsLargeCpuCoolerInstalled() || slot.IsLargeCpuCoolerInstalled()) && blockedByForLargeCpuCooler.Contains(slot);
            bool dynamicBlockedByContainsOtherComponent = m_dynamicBlockedBy.Contains(otherComponent);

            if (!otherComponentIsPlaceholder && !slotIsBlockedBy && !slotIsBlockedForLargeCpuCooler && !dynamicBlockedByContainsOtherComponent)
            {
                //Collision list contains all collisions with that box. This might include the box that the piece is currently inside so we can't depend on 1 count
                foreach (BoxCollider thisCollider in m_component.m_colliders)
                {
                    // The cast cannot yield null, since the collider type was checked to be
                    // BoxCollider above.
                    float penetrationLength = GetClippingLength(thisCollider, otherCollider as BoxCollider);

                    // Either part's threshold is enough: with thresholds of 0.002 and 0.005, a
                    // penetration of 0.003 counts as a collision.
                    if (penetrationLength > m_component.CollisionThreshold || penetrationLength > otherComponent.CollisionThreshold)
                    {
                        if (!m_dynamicComponentCollidesWith.Contains(otherComponent))
                        {
                            m_dynamicComponentCollidesWith.Add(otherComponent);
                        }

                    }
                }
            }
        }
    }

    private String GenerateConsoleOutputCollisionData(ComponentPC component)
    {
        Case c = component.GetComponentInParent<Case>();
        // Placeholder texts are kept when the part is not inside a Case.
        string case_name = "NO_NAME";
        string case_id = "NO_ID";
        if (c)
        {
            // Returns an error text early instead of reading caseID when the DLC check is true and
            // the case has no caseID.
            if (GameController.IsElraTorDLC() && c.m_computer.caseID == null)
            {
                Debug.LogErrorFormat("Slot:GenerateConsoleOutputCollisionData:No CaseID found for this case? Check earlier errors: [{0}]", c.name);
                return "SOMETHING WENT WRONG";
            }
            case_name = c.m_computer.caseID.GetPart().m_uiName;
            case_id = c.name;
        }
        string component_name = component.GetPartInstance().GetPart().m_uiName;
        string slot_name = component.GetComponentInParent<Slot>().name;

        // Produces e.g. "Fan [Fan(Clone)], in slot FanSlot1, in case CaseName [CaseObject]".
        string format_string = "{0} [{1}], in slot {2}, in case {3} [{4}]";
        return String.Format(format_string, component_name, component.name, slot_name, case_name, case_id);
    }

    public float GetClippingLength(BoxCollider thisCollider, BoxCollider otherCollider)
    {
        float length = 0f;

        Vector3 pos = thisCollider.transform.position;
        Quaternion rot = thisCollider.transform.rotation;
        Vector3 dir;

        Vector3 pos2 = otherCollider.transform.position;
        Quaternion rot2 = otherCollider.transform.rotation;

        // Both colliders are tested at their current world poses; Unity reports zero length when
        // they do not overlap, and the separation direction is discarded.
        Physics.ComputePenetration(
                thisCollider, pos, rot,
                otherCollider, pos2, rot2,
                out dir, out length
            );
        return length;
    }

    // Highlight blocked things recursively
    public override void ShowBlocking(bool state)
    {
        // A repeated call with the same state returns at once, which also stops highlight
        // recursion between slots that list each other as blockers.
        if (state == m_showingBlocking)
            return;

        m_showingBlocking = state;

        //to make sure that we are up to date
        IsUninstallingPathBlocked();
       
        // Copies are iterated, so these lists may change during the nested calls without breaking
        // the loops.
        foreach (ComponentPC blocker in m_dynamicBlockedBy.ToList())
        {
            blocker.ShowBlocking(state);
        }

        foreach (ComponentPC collider in m_dynamicComponentCollidesWith.ToList())
        {
            collider.ShowBlocking(state);
        }

        foreach (var cblocker in CurrentBlockers(false, true))
        {
            cblocker.ShowBlocking(state);
        }

        if (IsBlocking(null))
        {
            // Get a component or crash spectacularly in the process (usually happens when parent is not active)
            ComponentPC blockingPart = GetComponent();
            // GetComponent can be null here while IsBlocking was true only when the cache and
            // child 0 disagree; the log tells an inactive slot apart from a child that lacks a
            // ComponentPC.
            if (!blockingPart)
            {
                if (!gameObject.activeInHierarchy)
                {
                    Debug.LogErrorFormat(gameObject,
                        "Slot {0} was never initialized properly, make sure it is set to be active in the prefab",
                        gameObject.name);
                    return;
                }
                Debug.LogErrorFormat(gameObject, "Slot {0} has a child that is not a ComponentPC", gameObject.name);
                return;
            }
            blockingPart.ShowBlocking(state);
        }
        else
        {
            if (state)// only highlight an empty slot
            {
                // Spawn a placeholder part in the slot and highlight it
                // This is so that the player always sees something where he's hovering over that's potentially blocking 
                ComponentPC placeholder = GetComponent();
                // A placeholder is spawned only for a truly empty slot; an existing placeholder is
                // highlighted as is.
                if (!placeholder)
                {
                    var placeholderPart = GetPlaceholderPart();
                    if (placeholderPart != null)
                    {
                        placeholder = InstantiatePlaceholderPart(placeholderPart);
                        // Collision is switched off so the highlight-only placeholder does not
                        // register as touching other parts.
                        placeholder.SetCollision(false);
                        m_spawnedPlaceholderForBlocking = true;
                    }
                }

                if (placeholder)
                    placeholder.ShowBlocking(state);
            }
            else if(m_spawnedPlaceholderForBlocking)
            {
                m_spawnedPlaceholderForBlocking = false;
                // The child is removed only if it is still a placeholder; a real part installed
                // while highlighted is kept.
                ComponentPC c = transform.GetChild(0).GetComponent<ComponentPC>();
                if (c && c.m_isPlaceholder)
                    Destroy(c.gameObject);
            }
        }
    }

    // Blockers are all lazily evaluated to avoid extra-unneeded work, be careful if you change existing behaivour
    public IEnumerable<IBlocker> CurrentBlockers(bool excludeRadiatorBlockers, bool recurseProxies = true)
    {
        // Blocked By
        for (int i = 0; i < blockedBy.Count; i++)
        {
            // The method yields blockers lazily, and callers such as blocked stop at the first one
            // through Any(), so cheap checks come first. The same blocker can be yielded by
            // several sections. excludeRadiatorBlockers drops the AIO-pipe and radiator-span
            // sections, and the proxy recursion passes recurseProxies as false so PCI and proxy
            // slots do not recurse back into each other.
            if (blockedBy[i] != null && blockedBy[i].IsBlocking(this)) yield return blockedBy[i];
        }

        // blockedByForLargeCpuCooler:
        if (IsLargeCpuCoolerInstalled())
        {
            // Large-cooler blockers apply here because this slot holds a large cooler.
            for (int i = 0; i < blockedByForLargeCpuCooler.Count; i++)
            {
                if (blockedByForLargeCpuCooler[i] != null && blockedByForLargeCpuCooler[i].IsBlocking(this))
                    yield return blockedByForLargeCpuCooler[i];
            }
        }
        else
        {
            // This slot has no large cooler, so each listed entry is taken as a Slot and blocks
            // only when that slot holds a large cooler and is occupied.
            foreach (var blocker in blockedByForLargeCpuCooler)
            {
                var blockerSlot = (Slot)blocker;
                if (blockerSlot != null && blockerSlot.IsLargeCpuCoolerInstalled() && blockerSlot.IsBlocking(this))
                    yield return blocker;
            }
        }

        // Slot closing pins
        for (int i = 0; i < closePins.Length; i++)
        {
            // A pin that is open or moving must be closed before this slot can be used.
            if (closePins[i] != null && (closePins[i].IsOpen() || closePins[i].IsAnimating())) yield return closePins[i];
        }

        // Fillable slots
        foreach (var slot in fillSlots)
        {
            // An empty fill slot blocks, so the slots it names must be filled first.
            if (slot != null && !slot.IsBlocking(this)) yield return slot;
        }

        // Power connectors
        if (blockedByConnectorIds != null)
        {
            // Every PowerConnector in the case is scanned once per id.
            foreach (var id in blockedByConnectorIds)
            {
                foreach (var pc in m_case.GetComponentsInChildren<PowerConnector>())
                {
                    if (pc.id == id && pc.IsConnected())
                        yield return pc;
                }
            }
        }

        // Pipe checks run only while the slot holds a placeholder, i.e. while a part's placement
        // is being previewed.
        if (m_component && m_component.m_isPlaceholder)
        {
            // Rigid/flexible tubes
            foreach (WaterPipe pipe in m_case.GetComponentsInChildren<WaterPipe>())
            {
                var pipeParent = pipe.GetComponentInParent<ComponentPC>();
                if (pipeParent != null && pipeParent.m_isPlaceholder)
                    continue; // don't block based on hypothetical pipes
                // Only real pipes are considered; pipes belonging to placeholder parts are skipped
                // above.
                if (pipe.Touches(m_component))
                    yield return pipe;
            }

            // Radiator AIO things
            if (m_component.m_includesPipes && !excludeRadiatorBlockers)
            {
                // Snapshot taken by CacheAIOPipeBlockers when the placeholder was created; it is
                // not recomputed here.
                foreach (IBlocker blocker in m_AIOPipeBlockers)
                    yield return blocker;
            }
        }
        if (m_component && !m_component.m_isProxy && headOnlyBlockedBy != null)
        {
            // Covered M2 SSDs for M2_COOLER
            foreach (var blocker in headOnlyBlockedBy)
            {
                // An M2 slot covering this one blocks only while it holds a non-proxy part; other
                // blocker types block unconditionally.
                var blockerSlot = blocker as Slot;
                if (blockerSlot)
                {
                    var otherComp = blockerSlot.GetComponent();
                    if (otherComp && !otherComp.m_isProxy)
                        yield return blockerSlot;
                }
                else if (blocker)
                {
                    yield return blocker;
                }
            }
        }

        // GPU proxy slots
        if (m_slotType == SlotType.GPU_PROXY)
        {
            // A proxy slot reports the blockers of every motherboard GPU slot with the same
            // slotOrderNumber.
            if (recurseProxies)
            {
                Motherboard mb = m_case.GetMotherboard();
                if (mb)
                {
                    foreach (Slot gpu in mb.gpuSlots)
                    {
                        if (gpu.slotOrderNumber == slotOrderNumber)
                        {
                            foreach (IBlocker b in gpu.CurrentBlockers(excludeRadiatorBlockers, false))
                                yield return b;
                        }
                    }
                }
            }
        }

        // PCI slots
        if (m_slotType == SlotType.PCI)
        {
            // A PCI slot reports the blockers of its matching proxy slots, with recursion turned
            // off.
            if (recurseProxies)
            {
                // Blockers for proxy
                foreach (Slot proxy in m_case.gpuProxySlots)
                {
                    if (proxy.slotOrderNumber == slotOrderNumber)
                    {
                        foreach (IBlocker b in proxy.CurrentBlockers(excludeRadiatorBlockers, false))
                            yield return b;
                    }
                }
            }

            if (m_component)
            {
                // Covers from firstSlotOccupied up to firstSlotOccupied + numberOfSlotsOccupied -
                // 1 are checked: a card at 1 spanning 2 checks covers 1 and 2, and yields those
                // that are themselves blocked.
                for (int i = 0; i < m_case.pciCoverSlots.Length; i++)
                {
                    if (i >= firstSlotOccupied && i < (firstSlotOccupied + (m_component.numberOfSlotsOccupied)) && i < m_case.pciCoverSlots.Length)
                    {
                        if (m_case.pciCoverSlots[i].blocked)
                        {
                            yield return m_case.pciCoverSlots[i];
                        }
                    }
                }

                // are we within the lenght of restricted gpu slots?
                var gpuLength = (m_component.GetPartInstance().GetPart() as PartDescGPU).m_length;
                // A PCI part is read as a GPU description here. An occupied reservoir slot whose
                // length limit is at or below the card's length blocks it.
                foreach (var reservoir in m_case.reservoirSlots)
                {
                    if (reservoir.m_restrictGPULength > 0 && reservoir.GetComponent() && gpuLength >= reservoir.m_restrictGPULength)
                    {
                        yield return reservoir;
                    }
                }

                //pci full block must be last!
                if (!CanInstallGPU(m_component))
                {
                    // The Case itself is yielded when the card does not fit the available PCI
                    // positions.
                    yield return m_case;
                }
            }
        }

        // If we've been constrained in the length of GPU accepted, block for that
        if (m_slotType == SlotType.RESERVOIR && m_restrictGPULength > 0  && GetComponent() && GetComponent().m_isPlaceholder)
        {
            // The reverse of the PCI reservoir check: while a reservoir is being previewed, every
            // installed GPU at least m_restrictGPULength long blocks it.
            Motherboard mb = m_case.GetMotherboard();
            if (mb)
            {
                foreach (Slot gpu in mb.gpuSlots)
                {
                    
                    if (gpu.GetComponent())
                    {
                        var partDesc = gpu.GetComponent().GetPartInstance().GetPart() as PartDescGPU;
                        if (partDesc.m_length >= m_restrictGPULength)
                        {
                            yield return gpu;
                        }
                    }
                }
            }
        }

        // Radiator's slots that it covers need to not block here
        if (!excludeRadiatorBlockers && radiatorSlotsWanted!=null)
        {
            // radiatorSlotsWanted is only set by HandleRadiator, so the part here has a Radiator.
            // A pump needs the motherboard slot filled first, and each spanned slot's blockers
            // (radiator sections excluded) plus any occupied spanned slot block too.
            if ((bool)GetComponent().GetComponent<Radiator>().m_pump && !m_case.motherboardSlot.IsBlocking(null))
                yield return m_case.motherboardSlot;
            foreach (var slot in radiatorSlotsWanted)
            {
                foreach (var cblocker in slot.CurrentBlockers(true))
                    yield return cblocker;
                if (slot.IsBlocking(this)) yield return slot;
            }
        }
    }

    public bool FitsSlot(PartDesc part)
    {
        // Calling this also clears the collision list, so collisions are gathered afresh for each
        // candidate part.
        m_dynamicComponentCollidesWith.Clear();
        m_dynamicComponentCollidesWith.TrimExcess();

        // Parts are never placed directly into GPU proxy slots.
        if (m_slotType == SlotType.GPU_PROXY)
            return false;

        // Prefabs without a ComponentPC are rejected.
        GameObject slotGO = PartsDatabase.GetPrefab(part);
        if (slotGO == null)
            return false;

        ComponentPC slotPC = slotGO.GetComponent<ComponentPC>();
        if (slotPC == null)
            return false;

        // Fans require a CASE_COOLER slot, the matching size flag and a thickness within
        // maxPartThicknessAllowed.
        if (slotPC.Type == "120mm")
        {
            PartDescCooler thiiis = part as PartDescCooler;
            bool res = (m_slotType == SlotType.CASE_COOLER) && fan120mm &&  (thiiis.m_thickness <= maxPartThicknessAllowed);
            return res;
        }
        else if (slotPC.Type == "140mm")
        {
            PartDescCooler thiiis = part as PartDescCooler;
            bool res = (m_slotType == SlotType.CASE_COOLER) && fan140mm && (thiiis.m_thickness <= maxPartThicknessAllowed);
            return res;
        }
        else if (slotPC.Type == "Mixed")
        {
            PartDescCooler thiiis = part as PartDescCooler;
            bool res = (m_slotType == SlotType.CASE_COOLER) && fanMixed && (thiiis.m_thickness <= maxPartThicknessAllowed);
            return res;
        }
        else if (slotPC.Type.StartsWith("Radiator"))
        {
            PartDescCooler thiiis = part as PartDescCooler;

            // A radiator needs a RADIATOR slot, enough chained slots (CanInstallFanOrRadiator with
            // no case uses this slot's own chain) and an acceptable thickness. A Type with none of
            // the three suffixes falls through to the checks further down.
            if (m_slotType != SlotType.RADIATOR || !CanInstallFanOrRadiator(null, thiiis, null) || thiiis.m_thickness > maxPartThicknessAllowed)
                return false;

            if (slotPC.Type.EndsWith("120mm"))
                return fan120mm;
            if (slotPC.Type.EndsWith("140mm"))
                return fan140mm;
            if (slotPC.Type.EndsWith("Mixed"))
                return fanMixed;
        }
        else if (slotPC.Type.StartsWith("M2") && partType.StartsWith("M2"))
        {
            // Reached only when both the prefab type and partType start with "M2"; a heatsink
            // thicker than the limit is rejected and logged.
            PartDescStorage m2ssd = (PartDescStorage)part;
            //THICKNESS CHECK:
            bool ret = (m2ssd.m_heatsinkThickness <= maxPartThicknessAllowed);
            if (!ret)
            {
                string mb_name = "NOT FOUND";

                Motherboard m = GetComponentInParent<Motherboard>();

                if (m != null)
                {
                    mb_name = m.name;
                }
					
                Debug.LogErrorFormat("Slot:The M2 drive is too thick for this slot. Slot size = [{0}] on motherboard [{1}]", maxPartThicknessAllowed, mb_name);
            }
            return ret;
        }

        if (m_slotType == SlotType.STORAGE && fillSlots != null && fillSlots.Length > 0)
        {
            // Every fill slot must be occupied before storage fits here.
            for (int i = 0; i < fillSlots.Length; i++)
            {
                if (!fillSlots[i].IsBlocking(this))
                    return false;
            }
        }
        if (slotPC.Type == "Liquid GPU" && partType == "GPU")
        {
            // A "Liquid GPU" prefab is accepted in a plain GPU slot.
            return true;
        }

        //at the end of it all, if we arent catching this; return an base evaluation
        return slotPC.Type == partType;
    }

    public bool CanFillWithCurrentItem()
    {
        // Nothing can be placed while the game is paused or no item is selected.
        if (controller.selectedItem == null || controller.paused)
            return false;
        if (controller.selectedItem.GetPart().m_type == PartDesc.Type.DECORATION)
        {
            // A decoration needs an installed part (a placeholder also counts) without a
            // decoration yet, and its prefab Type must equal that part's Type.
            if (GetComponent() == null || GetDecoration() != null)
                return false;
            ComponentPC decoPC = PartsDatabase.GetPrefab(controller.selectedItem.GetPart()).GetComponent<ComponentPC>();
            if (decoPC == null || decoPC.Type != GetComponent().Type)
                return false;
        }
        else
        {
            // A real part blocks replacement; a placeholder may be replaced.
            if (GetComponent() && !GetComponent().m_isPlaceholder)
                return false;

            if (!FitsSlot(controller.selectedItem.GetPart()))
                return false;
        }
        // A PCI cover can't be filled behind a card: coverIndex is its cover index, checked
        // against each card's span.
        if (m_slotType == SlotType.PCI_COVER)
        {
            //Don't let pci covers be filled if the pci slot its behind is occupied 
            Case c = GetComponentInParent<Case>();
            // The motherboard comes from the parent found here, but GPU slots are read from
            // m_case. If this slot is not in pciCoverSlots, coverIndex is -1 and matches no card.
            Motherboard mb = c.GetMotherboard();
            if (mb)
            {
                int coverIndex = Array.IndexOf(c.pciCoverSlots, this);
                foreach (Slot s in mb.GetComponentsInChildren<Slot>().Concat(m_case.gpuSlots))
                {
                    if (s.m_slotType == SlotType.PCI && s.m_component && !s.m_component.m_isPlaceholder)
                    {
                        // A card with firstSlotOccupied 2 spanning 2 slots refuses covers 2 and 3.
                        if (coverIndex >= s.firstSlotOccupied && coverIndex < s.firstSlotOccupied + s.m_component.numberOfSlotsOccupied)
                            return false;
                    }
                }
            }
        }

        return true;
    }

    public void SetProxy(ComponentPC forComp)
    {
        // The proxy object becomes a child, so this slot's GetComponent and IsBlocking see it as
        // the installed part.
        GameObject proxy = new GameObject("Proxy");
        proxy.transform.parent = transform;
        ComponentPC pc = proxy.AddComponent<ComponentPC>();
        pc.SetAsProxy(forComp);
    }

    public PartInstance GetPlaceholderPart()
    {
        // The first motherboard in the database that is available in the shop is used as the
        // placeholder.
        if (m_slotType == SlotType.MOTHERBOARD)
            return new PartInstance(PartsDatabase.GetAllParts().First(x => x.m_type == PartDesc.Type.MOTHERBOARD && CareerStatus.Get().IsAvailableInShop(x)).m_id);
        else
        {
            Case c = GetComponentInParent<Case>();
            if (c)
            {
                // Built from the case's part id and partType, e.g. "caseA/PSU".
                string id = c.GetComponent<PartInstanceContainer>().GetInstance().GetPartId() + "/" + partType;
                return new PartInstance(id);
            }
        }

        // Null when the slot is neither a MOTHERBOARD slot nor inside a Case.
        return null;
    }

    //Called after save is loaded to clear out default parts
    public void UninstallAfterLoad()
    {
        // Empty slots are left alone.
        if (transform.childCount == 0)
            return;
        if (leaveAttachedWhenRemoved)
        {
            ComponentPC pc = GetComponent();
            // Hinge slots turn the part to (0, 90, 0) locally; other slots move it to the
            // uninstall position.
            if (m_uninstallDirection == Direction.HINGE_BACK)
                pc.transform.localEulerAngles = GetUninstallRotation();
            else
            {
                pc.transform.position = GetUninstallPosition();
            }
            pc.m_isPlaceholder = true;
        }
        else
            DestroyImmediate(transform.GetChild(0).gameObject);
    }

    public ComponentPC InstantiatePart(PartInstance part, bool placeholder = false)
    {
        // Proxy instances are never built here; a null part turns into this slot's placeholder
        // part.
        if (part != null && part.IsProxy())
            return null;

        if (part == null)
            part = GetPlaceholderPart();

        if (!m_case)
            m_case = GetComponentInParent<Case>();

        // The rest of the method depends on the order of steps: the object is placed, posed and
        // scaled, then screws, standoffs, PCI links, fan orientation, radiator span, bridge,
        // placeholder hiding, decoration and AIO cache follow.
        PartDesc partDesc = part.GetPart();
        
        GameObject slotObject = PartsDatabase.InstantiatePart(part, transform);
        
        // Decorations do not replace m_component, which keeps pointing at the main part.
        ComponentPC pc = slotObject.GetComponent<ComponentPC>();

        //internal component references:
        if (partDesc.m_type != PartDesc.Type.DECORATION)
            m_component = pc;

        //local position references:
        if (m_slotType == SlotType.CASE_COOLER || m_slotType == SlotType.RADIATOR)
        {
            // A 140mm part in a fan or radiator slot sits at finalPosition plus offsetFan140mm;
            // everything else uses finalPosition.
            if (pc.Type == "140mm")
                homePos = finalPosition + offsetFan140mm;
            else
                homePos = finalPosition;
        }
        else
            homePos = finalPosition;

        // World pose taken from the slot: homePos converted to world space and the slot's
        // rotation.
        slotObject.transform.position = transform.TransformPoint(homePos);
        slotObject.transform.rotation = transform.rotation;

        //Scale:
        Vector3 localObjectScaleAdjustment = slotObject.transform.localScale;
        localObjectScaleAdjustment.Scale(scale);
        slotObject.transform.localScale = localObjectScaleAdjustment;

        //IF part is flipped: apply an additional rotation to the component
        if(installFlipped)
        {
            // The flag is written into the PartInstance, so the flip stays with that instance.
            part.SetFlipped(true);
        }
        if (part.IsFlipped() && !pc.m_dontFlip)
        {
            PartDesc.OrientationOption rot = part.GetPart().GetOrientable();

            // Z_180 orientations turn 180 degrees around forward; all others turn around up. Parts
            // with m_dontFlip are not turned.
            bool z180 = (rot == PartDesc.OrientationOption.Z_180 || rot == PartDesc.OrientationOption.SLOT_SPECIFIC_Z_180);
            slotObject.transform.Rotate(z180 ? Vector3.forward : Vector3.up, 180);
        }
       
        if (!pc)
        {
            Debug.LogErrorFormat("No ComponentPC found in part '{0}' for a slot of type [{1}]", part.GetPartId(), m_slotType);

            if (GameController.IsElraTorDLC())
            {
                //expecting to crash
                return new ComponentPC();
            }

        }
        pc.SetComponentSlot(this);
        pc.m_isPlaceholder = placeholder;

        // The assembly is shown only for real parts, not previews.
        if (!placeholder && m_assembly)
            m_assembly.SetActive(true);

        // Screws and standoffs are added before the PCI handling below, which also moves screws.
        HandlePSUScrews(pc);
        InstantiateStandOffs(pc);

        if (m_slotType == SlotType.PCI)
        {
            // Every proxy slot with the same slotOrderNumber gets a proxy of this card.
            foreach (Slot proxySlot in m_case.gpuProxySlots)
            {
                if (proxySlot.slotOrderNumber == slotOrderNumber)
                    proxySlot.SetProxy(pc);
            }
            // Must follow the proxy setup: the card's slot count decides which PCI covers join
            // blockedBy.
            SetPCIBlockers(pc.numberOfSlotsOccupied);

            if (!placeholder && m_assembly)
            {
                PowerConnector pciPower = m_assembly.GetComponentInChildren<PowerConnector>();
                if (pciPower)
                {
                    Motherboard mb = m_case.GetMotherboard();
                    if (mb)
                        LocateGPPURiser(mb, pciPower);
                }
            }

            // Cover screws are copied onto the card only when the case has no pciScrewInheritor.
            if (m_case && m_case.pciScrewInheritor==null)
                InstantiatePCIScrews(pc, m_case);
        }

        //if child gpu just arrived for a gpu slot (which has an inherited screws blocker), put the screws on the child
        if (m_case && m_case.pciScrewInheritor == this)
        {
            Motherboard mb = m_case.GetMotherboard();
            if (mb)
            {
                // Every installed GPU gets cover screws, which are then moved onto the new part.
                foreach (var gpuSlot in mb.gpuSlots)
                {
                    if (gpuSlot.GetComponent())
                    {
                        InstantiatePCIScrews(gpuSlot.GetComponent(), m_case);
                        foreach (Screw screw in gpuSlot.GetComponent().GetScrews())
                        {
                            screw.transform.parent = pc.transform;
                            // Each moved screw is nudged 0.01 × 0.2 = 0.002 units along its own up
                            // axis.
                            screw.transform.position += screw.transform.up * 0.01f*0.2f;
                        }
                    }
                }

            }
        }

        if (m_slotType == SlotType.CASE_COOLER)
        {
            //put correct way around:
            Fan sf = slotObject.GetComponent<Fan>();
            // Only fans are re-oriented; other cooler parts keep the slot rotation.
            if (sf)
            {
                sf.CheckFanOrientation();
            }
        }


        // Cleared before HandleRadiator, which sets it again for placeholder radiators.
        radiatorSlotsWanted = null;


        Radiator r = slotObject.GetComponent<Radiator>();
        if (r)
        {
            HandleRadiator(pc, r, placeholder);
        }

        if (m_slotType == SlotType.PCI)
        {
            HandleMGPUBridge();
        }

        // Placeholders get all renderers under them hidden.
        if (placeholder)
        {
            foreach (Renderer child in pc.GetComponentsInChildren<Renderer>())
            {
                child.enabled = false;
            }
        }

        if (part.GetDecorationId() != null)
        {
            // Recursive call with placeholder left at its default, so the decoration is created as
            // a real part.
            InstantiatePart(new PartInstance(part.GetDecorationId()));
        }

        if (placeholder && pc.m_includesPipes)
        {
            // Pipe blockers are cached only for placeholders with pipes and dropped otherwise,
            // matching the placeholder-only check in CurrentBlockers.
            CacheAIOPipeBlockers(pc);
        }
        else
        {
            m_AIOPipeBlockers = null;
        }

        // Pre-purchase, cull any screw holes; this counts as removing the precedence for that part too :P
        if (noScrewHoles)
        {
            // Only active screws are found and removed.
            RemoveContainedScrews(pc);
        }

        return pc;
    }

    public void CacheAIOPipeBlockers(ComponentPC component)
    {
        // For each pipe of the given part, collects its blockers against the case's real parts
        // plus this part, and against pipes that do not belong to this part. ToArray fixes the
        // result, so later CurrentBlockers calls read a snapshot instead of recomputing it.
        m_AIOPipeBlockers = component.GetComponentsInChildren<WaterPipe>().SelectMany
        (
            x => x.CurrentBlockers(
                m_case,
                m_case.GetComponentsInChildren<ComponentPC>().Where(y => y == component || !y.m_isPlaceholder),
                m_case.GetComponentsInChildren<WaterPipe>().Where(y => y.GetComponentInParent<ComponentPC>() != component)
            )
        ).ToArray();
    }

    private void LocateGPPURiser(Motherboard mb, PowerConnector pc)
    {
        ResetGPURiserRemoteSlot(); //just in case

        // -1 when this slot is not in the case's gpuSlots.
        int selfGpuSlotIndex = Array.IndexOf(m_case.gpuSlots, this);

        // Mirrors the slot order: with 2 case GPU slots and 3 motherboard GPU slots, index 0 picks
        // 2 and index 1 picks 1. With a single case GPU slot it picks 0, and an index of -1 gives
        // one past the end, which sends the search to the fallback loop.
        int indx = m_case.gpuSlots.Length != 1 ? mb.gpuSlots.Length - 1 - selfGpuSlotIndex : 0; //We want the last 
        if (indx >= 0 && indx < mb.gpuSlots.Length)
            m_GPURiserMBSlot = mb.gpuSlots[indx];
        else
        {
            //Find last free slot:
            Slot[] arr = mb.gpuSlots;
            // Fallback: the highest-indexed motherboard GPU slot that is not yet paired with a
            // riser.
            for (int i = arr.Length - 1; i >= 0; --i) //GO BACKWARDS
            {
                if (arr[i])
                {
                    if (arr[i].m_GPURiserMBSlot == null)
                    {
                        m_GPURiserMBSlot = arr[i];
                        break;
                    }
                }
            }
        }

        if (m_GPURiserMBSlot != null)
        {
            // Disable any placement of that GPU
            m_GPURiserMBSlot.m_GPURiserMBSlot = this;
            // The connector is spawned under the chosen slot, then moved up to that slot's parent,
            // so it is not a child of the slot.
            m_spawnedConnector = GameObject.Instantiate<PowerConnector>(PartsDatabase.GetGPURiserConnectorPrefab(),
                m_GPURiserMBSlot.transform);
            m_spawnedConnector.transform.parent = m_GPURiserMBSlot.transform.parent;
            // The connector id is taken from Cable.genericIds at this slot's index among the
            // case's gpuSlots.
            m_spawnedConnector.id = Cable.genericIds[31][selfGpuSlotIndex];

            // The cable goes from the assembly's power connector to the new connector; Update
            // destroys both once this slot empties.
            m_case.CreateCable(PartsDatabase.GetDefaultCables(), pc, m_spawnedConnector, true);
        }
    }

    public ComponentPC InstantiatePlaceholderPart(PartInstance pi)
    {
        // Same as InstantiatePart with placeholder set, so all its side effects apply.
        ComponentPC pc = InstantiatePart(pi, true);

        return pc;
    }

    public void HandlePSUScrews(ComponentPC comp)
    {
        // if this is the PSU screw slot, spawn in the matching PSU screw set
        var psuCase = GetComponentInParent<Case>();
        // Runs only in the case's psuScrewSlot, and only when a PSU is installed.
        if (psuCase && psuCase.psuScrewSlot == this)
        {
            ComponentPC psuPC = psuCase.psuSlot.GetComponent();
            if (psuPC)
            {
                if (psuPC.GetPartInstance().IsFlipped())
                {
                    // These are not smart, we need to move them down. Whee!
                    comp.transform.RotateAround(comp.GetComponent<Collider>().bounds.center, psuPC.transform.forward, 180);
                }
                // The PSU's size selects which screw sets are used.
                PSUSize size = (psuPC.GetPartInstance().GetPart() as PartDescPSU).m_size;

                //Check for Inactive hard:
                foreach (PSUScrewSet set in psuCase.GetComponentsInChildren<PSUScrewSet>(true))
                {
                    // The first matching set in the case, inactive ones included, is copied,
                    // activated and attached to the new part.
                    if (set.m_forPSU == size)
                    {

                        PSUScrewSet screwSet = Instantiate(set, set.transform.parent);
                        screwSet.gameObject.SetActive(true);
                        screwSet.transform.parent = comp.transform;
                        break;
                    }
                }

                // The database screw set for the size is added as well, at the PSU's pose.
                PSUScrewSet clone = PartsDatabase.GetScrewSet(size);
                if (clone != null)
                {
                    var instantiatedScrews = Instantiate(clone);
                    instantiatedScrews.transform.parent = comp.transform;
                    instantiatedScrews.transform.position = psuPC.transform.position;
                    instantiatedScrews.transform.rotation = psuPC.transform.rotation;
                }
            }
        }
    }

    private void InstantiateStandOffs(ComponentPC comp)
    {
        // Nothing is added when standoffs are disabled for this slot.
        if (disableStandOffs)
        {
            return;
        }

        List<Screw> screws = comp.GetScrews();
        if (screws.Count > 0)
        {
            // The first screw's standoff prefab is used for every screw of the part.
            Screw standoffPrefab = screws[0].m_requiresStandOff;
            if (standoffPrefab)
            {
                BoxCollider standoffCollider = standoffPrefab.GetComponent<BoxCollider>();
                // Lowers the standoff by the distance from its collider centre to its bottom,
                // corrected for the part's scale: size.y 0.01, center.y 0 and lossyScale.y 1 give
                // 0.005 × 0.2 = 0.001 downward.
                Vector3 offset = new Vector3(0, -(standoffCollider.size.y / 2 - standoffCollider.center.y) / comp.transform.lossyScale.y, 0) * 0.2f;
                foreach (Screw s in screws)
                {
                    Screw standoffScrew = Instantiate(standoffPrefab);
                    standoffScrew.m_isStandOff = true;
                    // Each standoff shares its screw's parent and local rotation, with the offset
                    // added to the screw's local position.
                    standoffScrew.transform.parent = s.transform.parent;
                    standoffScrew.transform.localRotation = s.transform.localRotation;
                    standoffScrew.transform.localPosition = s.transform.localPosition + offset;
                    standoffScrew.transform.localScale *= 0.2f;
                }
            }
        }
    }

    private static void InstantiatePCIScrews(ComponentPC comp, Case caseC)
    {
        //instantiate new PCI Scews for the GPU
        Case c = PartsDatabase.GetPrefab(caseC.GetComponent<PartInstanceContainer>().GetInstance().GetPartId()).GetComponent<Case>();

        // Stays true until at least one screw has been taken from a cover; if it is still true
        // afterwards, generic screws are used.
        bool screwsFound = true;

        // The case prefab's covers are read, not the live ones, so the template screws are still
        // present there.
        if (c.pciCoverSlots.Length > 0 && c.pciCoverSlots[0].transform.childCount > 0)
        {
            //Only to the used PCI slots
            for (int i = comp.Slot.firstSlotOccupied; i < comp.Slot.firstSlotOccupied + comp.numberOfSlotsOccupied && i < caseC.pciCoverSlots.Length; i++)
            {
                // Each spanned cover is copied under the live cover slot, its screw is moved to
                // the card, and the copy is destroyed at once.
                Transform prefabCover = c.pciCoverSlots[i].transform.GetChild(0);
                Transform coverCopy = GameObject.Instantiate(prefabCover, caseC.pciCoverSlots[i].transform);
                Screw screw = coverCopy.GetComponentInChildren<Screw>();
                if (screw == null)
                {
                    DestroyImmediate(coverCopy.gameObject);
                    break;
                }
                screw.transform.parent = comp.transform;
                DestroyImmediate(coverCopy.gameObject);

                screwsFound = false;
            }
        }

        if (screwsFound)
        {
            //Instantiate blank screws
            GameObject blank = Instantiate(Resources.Load<GameObject>("CodeReferenced/GenericPCIScrews"));
            // The generic screw group is placed at the card's origin with no rotation.
            blank.transform.parent = comp.transform;
            blank.transform.localPosition = Vector3.zero;
            blank.transform.localRotation = Quaternion.identity;

            //move all scews to new component
            Screw[] screws = blank.GetComponentsInChildren<Screw>();
            // Moves one screw per occupied slot, so the generic group must contain at least
            // numberOfSlotsOccupied screws.
            for (int i = 0; i < comp.numberOfSlotsOccupied; i++)
            {
                screws[i].transform.parent = comp.transform;
            }
            DestroyImmediate(blank);
        }
    }

    private void SetPCIBlockers(int numberOfSlotsOccupied)
    {
        //iterating over ALL pci_cover slots: add to slot.blockedby
        if (m_case)
        {
            // Old cover entries are removed first, so a card with a different width does not leave
            // earlier covers in the list.
            blockedBy.RemoveAll(x => x.m_slotType == SlotType.PCI_COVER);

            // The upper bound is clamped to the cover count: firstSlotOccupied 6, 2 slots and 7
            // covers give only index 6. Only covers that still hold a child become blockers.
            for (int i = Math.Min(firstSlotOccupied + numberOfSlotsOccupied, m_case.pciCoverSlots.Length), j = firstSlotOccupied; j < i; j++)
            {
                if (m_case.pciCoverSlots[j].transform.childCount > 0)
                {
                    if (!blockedBy.Contains(m_case.pciCoverSlots[j]))
                        blockedBy.Add(m_case.pciCoverSlots[j]);
                }
            }
        }

        // For now, always block pci slot if it needs power
        if (m_case && m_assembly && m_assembly.GetComponentInChildren<PowerConnector>(true))
        {
            // Added at most once. As a fill slot, the motherboard slot blocks this PCI slot while
            // it is empty.
            Slot s = m_case.motherboardSlot;
            if (!fillSlots.Contains(s))
            {
                Array.Resize(ref fillSlots, fillSlots.Length + 1);
                fillSlots[fillSlots.Length - 1] = s;
            }
        }
    }

    private void HandleRadiator(ComponentPC radiatorComponent, Radiator radiator, bool isPlaceholder)
    {
        List<Slot> slots = new List<Slot>();
        // A pump is placed on the motherboard's CPU cooler slot, which gets a proxy for real parts
        // and joins the span; without a motherboard the pump goes to the centre of the case's pipe
        // pathing.
        if (radiator.m_pump != null)
        {
            Motherboard mb = m_case.GetMotherboard();
            if (mb)
            {
                Slot cs = mb.cpuCoolerSlot;
                radiator.m_pump.transform.position = cs.transform.position;
                radiator.m_pump.transform.rotation = cs.transform.rotation;
                slots.Add(mb.cpuCoolerSlot);

                if (!isPlaceholder)
                    mb.cpuCoolerSlot.SetProxy(radiatorComponent);
            }
            else
            {
                //at the centre of the case:
                radiator.m_pump.transform.position = radiatorComponent.GetComponentInParent<Case>().m_pipePathing.GetCentre();
            }
        }

        // Index 0 is this slot, so spanned slots start at 1; radiatorSlots must hold at least
        // numberOfSlotsOccupied entries.
        for (int i = 1; i < radiatorComponent.numberOfSlotsOccupied; i++)
        {
            Slot spannedSlot = radiatorSlots[i];

            slots.Add(spannedSlot);
            if (!isPlaceholder)
                spannedSlot.SetProxy(radiatorComponent);
        }

        // Placeholders record the slots they would cover, for CurrentBlockers, instead of creating
        // proxies.
        if (isPlaceholder)
            radiatorSlotsWanted = slots.ToArray();

        // Called last, after the pump has been placed.
        radiator.PostInstall();
    }

    public void RemoveContainedScrews(ComponentPC comp)
    {
        // Inactive screws are not found and remain.
        foreach (Screw screw in comp.GetComponentsInChildren<Screw>())
        {
            DestroyImmediate(screw.gameObject);
        }
    }

    public void ReplaceBlocker(CBlocker remove, CBlocker add)
    {
        // Only these four collections are updated; headOnlyBlockedBy and
        // m_slotPinsBlockedByClosedPins are left as they are.
        ReplaceBlocker(blockedBy, remove, add);
        ReplaceBlocker(blockedByForLargeCpuCooler, remove, add);
        ReplaceBlocker(closePins, remove, add);
        ReplaceBlocker(fillSlots, remove, add);
    }

    private void ReplaceBlocker(List<CBlocker> list, CBlocker remove, CBlocker add)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == remove)
                list[i] = add;
        }
    }

    private void ReplaceBlocker<T>(T[] list, CBlocker remove, CBlocker add) where T : CBlocker
    {
        for (int i = 0; i < list.Length; i++)
        {
            // An add of the wrong type becomes null through the as cast, and CurrentBlockers skips
            // null entries.
            if (list[i] == remove)
                list[i] = add as T;
        }
    }

    private void HandleMGPUBridge()
    {
        if (m_component)
        {
            // The bridge is built only when another real GPU is installed and both cards have
            // bridge locators; it goes onto this slot's part.
            ComponentPC other = FindCurrentGPU();
            if (other)
            {
                MGPUBridgeLocator ours = m_component.m_SLIBridgeConnector;
                MGPUBridgeLocator theirs = other.m_SLIBridgeConnector;
                if (ours && theirs)
                {
                    //Ensures ours is the higher:
                    if (Vector3.Dot(ours.transform.up, ours.transform.position - theirs.transform.position) < 0)
                    {
                        // Swaps when this locator lies below the other along its up axis, so ours
                        // is always the upper locator.
                        MGPUBridgeLocator temp = theirs;
                        theirs = ours;
                        ours = temp;
                    }

                    MGPUBridge bridgePrefab = PartsDatabase.ChooseBridge(m_component, other);

                    if (bridgePrefab)
                    {
                        // For cases with the bridge behind the GPUs, the upper locator is turned
                        // 180 degrees around z, and the turn stays on the locator.
                        if(m_case.m_SliBehindGpus)
                        {
                            ours.transform.localEulerAngles = new Vector3(ours.transform.localEulerAngles.x,
                                ours.transform.localEulerAngles.y, ours.transform.localEulerAngles.z + 180);
                        }

                        MGPUBridge instantiated = Instantiate(bridgePrefab);
                        instantiated.transform.parent = m_component.transform;
                        instantiated.transform.position = ours.transform.position;
                        instantiated.transform.rotation = ours.transform.rotation;
                        // The bridge spans from the upper locator to the lower one, and the part
                        // then refreshes its renderables.
                        instantiated.SetBottomTransform(theirs.transform, ours.m_arc, m_case.m_SliBehindGpus);
                        m_component.RefreshRenderables();
                    }
                }
            }
        }
    }

    private ComponentPC FindCurrentGPU()
    {
        Slot[] possibleSlots = null;
        // Searches the motherboard's GPU slots when the slot is on a motherboard, otherwise the
        // case's, and returns the first other slot with a real part.
        Motherboard m = GetComponentInParent<Motherboard>();
        if (m)
            possibleSlots = m.gpuSlots;
        else if (m_case)
            possibleSlots = m_case.gpuSlots;

        if (possibleSlots != null)
        {
            foreach (Slot s in possibleSlots)
            {
                if (s != this && s.GetComponent() && !s.GetComponent().m_isPlaceholder)
                    return s.GetComponent();
            }
        }
        return null;
    }

    public GameObject CreateDummyTransform(GameObject prefab)
    {
        // Rotation is set before parenting and position after, using homePos in world space.
        GameObject dummy = new GameObject();
        dummy.transform.rotation = transform.rotation;
        dummy.transform.parent = transform;
        dummy.transform.position = transform.TransformPoint(homePos);

        return dummy;
    }

    public Vector3 GetUninstallPosition()
    {
        return GetWorldPosition(homePos, m_uninstallDirection, spawnDist);
    }

    private Vector3 GetWorldPosition(Vector3 basePos, Direction dir, float dist)
    {
        // Offsets the base point along the slot's own axes: UP with dist 0.12 gives
        // TransformPoint(basePos) + up × 0.12. HINGE_BACK and NONE give the base point unchanged.
        switch (dir)
        {
            case Direction.UP:
                return transform.TransformPoint(basePos) + (transform.up * dist);
            case Direction.DOWN:
                return transform.TransformPoint(basePos) + (transform.up * -dist);
            case Direction.RIGHT:
                return transform.TransformPoint(basePos) + (transform.right * dist);
            case Direction.LEFT:
                return transform.TransformPoint(basePos) + (transform.right * -dist);
            case Direction.FORWARDS:
                return transform.TransformPoint(basePos) + (transform.forward * dist);
            case Direction.BACK:
                return transform.TransformPoint(basePos) + (transform.forward * -dist);
            case Direction.HINGE_BACK:
                return transform.TransformPoint(basePos);
        }

        return transform.TransformPoint(basePos);
    }

    public Vector3 GetUninstallRotation()
    {
        // Only hinge slots rotate; every other direction returns zero.
        switch (m_uninstallDirection)
        {
            case Direction.HINGE_BACK:
                return new Vector3(0, 90, 0);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// returns the direction in WORLD of the what the m_uninstallDirection will be
    /// </summary>
    public Vector3 GetUninstallDirection()
    {
        // NONE and HINGE_BACK return a zero vector.
        switch (m_uninstallDirection)
        {
            case Direction.UP:
                return transform.up;
            case Direction.DOWN:
                return -transform.up;
            case Direction.RIGHT:
                return transform.right;
            case Direction.LEFT:
                return -transform.right;
            case Direction.FORWARDS:
                return transform.forward;
            case Direction.BACK:
                return -transform.forward;
        }

        return Vector3.zero;
    }

    public bool RotatingInstall()
    {
        // True only for hinge slots, whose parts rotate out instead of sliding.
        return m_uninstallDirection == Slot.Direction.HINGE_BACK;
    }

    /// <summary>
    /// Like the home position (base uninstall position before removed), but with the offset x from slot.size
    /// applied, so its right INSIDE the slot
    /// </summary>
    public Vector3 GetHomePos()
    {
        // World-space version of homePos.
        return transform.TransformPoint(homePos);
    }

    public Vector3 GetAssemblyUninstallPosition()
    {
        // Measured from the slot origin, not from homePos.
        return GetWorldPosition(Vector3.zero, m_assemblyUninstallDirection, m_assemblyUninstallDist);
    }

    public Slot[] DeriveRadiatorSlots(Case caseC, Slot[] caseRadiatorSlots = null)
    {
        // The chain starts with this slot and grows in one pass in array order; a neighbour listed
        // before the chain reaches it is not picked up.
        List<Slot> radiatorSlots = new List<Slot>();
        radiatorSlots.Add(this);

        Vector3 lastCompatibleSlotPos = transform.position;
        if (caseRadiatorSlots == null)
        {
            caseRadiatorSlots = caseC.radiatorSlots;
        }
        foreach (Slot s in caseRadiatorSlots)
        {
            if (IsSlotNear(s, lastCompatibleSlotPos))
            {
                radiatorSlots.Add(s);
                // Next nearness checks are measured from the newest slot, so the chain extends one
                // step at a time.
                lastCompatibleSlotPos = s.transform.position;
            }
        }

        return radiatorSlots.ToArray();
    }

    public void RefreshRadiatorSlots()
    {
        // Only RADIATOR slots keep a chain.
        if (m_slotType == SlotType.RADIATOR)
        {
            Case c = GetComponentInParent<Case>();
            radiatorSlots = DeriveRadiatorSlots(c);
        }
    }

    public Slot[] GetSlotsForRadiator(int radiatorSlotSize)
    {
        List<Slot> slots = new List<Slot>();

        //We are the first slot:
        slots.Add(this);

        // With a size of zero or less, no search runs and the result is this slot plus the
        // previous chain.
        if (radiatorSlotSize > 0)
        {
            Slot[] caseRadiatorSlots = null;
            if (m_case)
            {
                caseRadiatorSlots = m_case.radiatorSlots;
            }
            else
            {
                Case c = GetComponentInParent<Case>();
                if (c)
                {
                    caseRadiatorSlots = c.radiatorSlots;
                }
            }
            if (caseRadiatorSlots != null)
            {

                Vector3 lastCompatibleSlotPos = transform.position;

                int oldSlotsSize = -1;
                // Starts true, since -1 never equals the list's initial count of 1.
                bool whileVal = oldSlotsSize != slots.Count;

                //readjust for each new slot found. be careful of bounces
                while (whileVal && slots.Count < radiatorSlotSize)
                {
                    // Passes repeat until enough slots are found or a pass adds none, which
                    // handles case arrays that are not ordered by position.
                    oldSlotsSize = slots.Count;
                    for (int j = 0; j < caseRadiatorSlots.Length; j++)
                    {
                        Slot s = caseRadiatorSlots[j];
                        if (s && IsSlotNear(s, lastCompatibleSlotPos) && !slots.Contains(s))
                        {
                            slots.Add(s);
                            lastCompatibleSlotPos = s.transform.position;
                        }
                    }

                    whileVal = oldSlotsSize != slots.Count;
                }
            }
        }

        // Just granting the space for the potential pump, we are being dishonest to the player, and true radiators already have
        // this builtin to their form
        slots.AddRange(radiatorSlots);

        // Remove potential duplicates:
        radiatorSlots = slots.Distinct().ToArray();

        // The result also overwrites radiatorSlots, so calling this changes what HandleRadiator
        // and CanInstallFanOrRadiator read later.
        return radiatorSlots;
    }

    private bool IsSlotNear(Slot slot, Vector3 lasCompatibleSlotPos)
    {
        bool slotAdded = false;
        Vector3 vectorBetween = slot.transform.position - lasCompatibleSlotPos;
        // The rule requires matching fan flags and flip, right axes facing roughly the same way
        // (dot above 0.18), and near-zero offset along the candidate's up and forward axes.
        float angleBetween = Vector3.Dot(slot.transform.right, transform.right);
        float rising = Mathf.Abs(Vector3.Dot(vectorBetween, slot.transform.up)); //SAFER, but if something is very slightly offcenter, may break.

        float depth = Mathf.Abs(Vector3.Dot(vectorBetween, slot.transform.forward));

        // Fail quicker if its probably wrong
        if (slot.fan120mm == fan120mm && slot.fan140mm == fan140mm && slot.fanMixed == fanMixed &&
            slot.installFlipped == installFlipped && angleBetween > 0.18f && rising < 0.002f && depth < 0.002f)
        {
            // Distance along the candidate's right axis, negated for flipped slots. Only 0.1 to
            // 0.16 counts, so a slot 0.12 away is near and one 0.24 away is not.
            float dist = Vector3.Dot(vectorBetween, slot.transform.right) * (!slot.installFlipped ? 1 : -1);

            //exceptionally crude, but really we should never put radiator slots TOO close together
            if (dist > 0.1f && dist < 0.16f)
            {
                slotAdded = true;
            }
        }

        return slotAdded;
    }

    /// <summary>
    /// returns true if the gpu can fit in the pci slots available
    /// </summary>
    internal bool CanInstallGPU(ComponentPC gpu)
    {
        bool ret = false;

        int freeSlots = 0;
        // On a motherboard, only covers before the first case GPU slot's firstSlotOccupied are
        // counted; otherwise all covers count.
        bool iCart = GetComponentInParent<Motherboard>() != null;
        if (iCart)
        {
            // Without case GPU slots, all covers are taken.
            int useval = m_case.gpuSlots.Count() <= 0 ? m_case.pciCoverSlots.Count() : m_case.gpuSlots[0].firstSlotOccupied;
            freeSlots = m_case.pciCoverSlots.Take(useval).Sum(x => x.m_pciSlotsCovered);
        }
        else
        {
            freeSlots = m_case.pciCoverSlots.Sum(x => x.m_pciSlotsCovered);
        }

        // A case without covers accepts any card. With 7 covers of 1 each, a card at 1 spanning 2
        // ends at 3 and fits; one at 6 spanning 2 ends at 8 and does not.
        ret = (m_case.pciCoverSlots.Length == 0 || (firstSlotOccupied >= 0 && !(firstSlotOccupied + gpu.numberOfSlotsOccupied > freeSlots)));

        return ret;
    }

    /// <summary>
    /// returns true if the matching fan or radiator slots could fit the given sized radiator
    /// </summary>
    internal bool CanInstallFanOrRadiator(Case caseC, PartDescCooler desc, Slot[] caseRadiatorSlots = null)
    {
        // True when this slot already has a chain; otherwise the space check runs only when a case
        // is passed.
        bool correctSlotOrDerive = radiatorSlots != null && radiatorSlots.Length > 0;

        //is there radiator space?
        if (caseC || correctSlotOrDerive)
        {
            //For a radiator that has not yet been set, take into account how many slots the slot is near
            var tmpRadiatorSlots = !correctSlotOrDerive ? DeriveRadiatorSlots(caseC, caseRadiatorSlots) : GetSlotsForRadiator(desc.m_slots);

            // A 3-slot radiator is refused by a 2-slot chain, and any part smaller than
            // minRadiatorSlots is refused.
            if (desc.m_slots > tmpRadiatorSlots.Length || desc.m_slots < minRadiatorSlots)
                return false;
        }

        //is it too thick?
        if (desc.m_thickness > maxPartThicknessAllowed)
            return false;

        // With an m_size equal to MAGIC_MIXED_CONSTANT the result is fanMixed; 140 and 120 map to
        // their flags, and any other size must equal partType, e.g. 200 with "200mm".
        int size = desc.m_size;
        bool supportsMixed = false;

        if (size == MAGIC_MIXED_CONSTANT)
        {
            size = 120;
            supportsMixed = true;
        }

        if (supportsMixed)
            return fanMixed;

        if (size == 140)
            return fan140mm;

        if (size == 120)
            return fan120mm;

        return partType == (size + "mm");
    }

    /// <summary>
    /// Returns true if we config allows this reservoir to be installed, based on its height.
    /// If this reservoir.height is less than the max allowed reservoir height then it can be put into the slot
    /// </summary>
    internal bool CanInstallReservoir(PartDescReservoir reservoirDesc)
    {
        // A null description never fits; a limit of zero or below accepts any height, and
        // otherwise the height must not exceed the limit.
        if (reservoirDesc != null)
        {
            if (m_reservoirMaxHeight <= 0.0f)
                return true;
            else if (reservoirDesc.m_height <= m_reservoirMaxHeight)
                return true;
        }

        return false;
    }
}
