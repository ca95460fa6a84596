/*
 * A workshop slot that holds a computer case or a job, and builds the list of in-world actions the
 * player can take on it. Each frame, Update enables the slot's collider only in walking state. For
 * delivery and shop slots it also requires that the player carries a case and stands outside the
 * slot's footprint, and it shows ghost visuals as a drop hint. Assigning updateStatus raises two
 * dirty flags: UpdateUI makes UpdateStatus refresh the shared job status panel once, and
 * UpdateComputer makes GetComputer rebuild its cached ComputerSave from the case. SetCaseInSlot is
 * the entry point for placing or clearing a case, and it also rebuilds the post-it.
 */
using I2.Loc;
using PCBS;
using System.Collections.Generic;
using UnityEngine;

public class BenchSlot : MonoInteractable
{
    public enum Type
    {
        SHOP_COMPUTER,
        WORKBENCH,
        STORAGE,
        DELIVERY,
        DLC_IT_SELL,
    };

    /// <summary>
    /// Fetched in Awake; used for carried items, dropping and picking up cases and post-its.
    /// </summary>
    WorkshopController ctrl;
    public SaveLoadSystem slsys;

    public Camera orbitCamera;

    public Type m_type = Type.WORKBENCH;

    public GameObject m_packedObject;

    /// <summary>
    /// Career status of the slot's computer or job; it is replaced with a fresh instance whenever
    /// the slot is emptied or a job is taken back.
    /// </summary>
    public ComputerCareerStatus m_status = new ComputerCareerStatus();

    public PostItSlot m_postItLocator;

    /// <summary>
    /// Cached snapshot of the slot's computer; GetComputer rebuilds it only when UpdateComputer is
    /// set or nothing is cached yet.
    /// </summary>
    private ComputerSave m_save;

    private Case caseInSlot;

    public GameObject m_ghostVisuals;

    public BoxCollider col;

    /// <summary>
    /// Write-only trigger: assigning any value, true or false, sets both dirty flags, so
    /// "updateStatus = false" also requests a refresh.
    /// </summary>
    public bool updateStatus
    {
        set
        {
            UpdateUI = true;
            UpdateComputer = true;
        }
    }

    /// <summary>
    /// Requests only a panel refresh; the cached computer snapshot is kept.
    /// </summary>
    public void RequestQuickUpdate()
    {
        UpdateUI = true;
    }

    public bool IsSlotAvailable
    {
        get
        {
            return m_isSlotAvailable;
        }

        private set
        {
            m_isSlotAvailable = value;
        }
    }

    private bool m_isSlotAvailable = true;

    public GameObject PlayerResetPosition;

    /// <summary>
    /// Both start true, so the first UpdateStatus and GetComputer after Awake do the full work.
    /// </summary>
    bool UpdateUI = true;
    bool UpdateComputer = true;

    /// <summary>
    /// Non-workbench slots are marked built in Awake; a BuildFurniture targeting a workbench slot
    /// clears this in its Awake and sets it again in DoBuild.
    /// </summary>
    public bool IsBuilt { get; set; }

    void Awake()
    {
        if (m_type != Type.WORKBENCH)
        {
            IsBuilt = true;
        }

        ctrl = WorkshopController.Get();
        col = GetComponent<BoxCollider>();
        // The save system is taken from the same object as the workshop controller.
        slsys = ctrl.GetComponent<SaveLoadSystem>();

        if (m_packedObject)
        {
            m_packedObject.SetActive(false);
        }

        if (m_ghostVisuals)
        {
            m_ghostVisuals.SetActive(false);
        }

        if (m_postItLocator)
        {
            m_postItLocator.m_benchSlot = this;
        }

        // Raise both flags and refresh at once, so the panel reflects the starting state before
        // the first frame.
        updateStatus = true;
        UpdateStatus();
    }

    void Update()
    {
        // Outside walking state the collider is always off, so the slot can't be targeted from
        // other game states.
        if (GameController.Get().GetCurrentGameState() == GameState.WalkingState)
        {
            if (m_ghostVisuals)
            {
                if (caseInSlot == null && ctrl.GetCarriedCase())
                {
                    m_ghostVisuals.SetActive(true);
                }
                else
                {
                    m_ghostVisuals.SetActive(false);
                }
            }

            if (caseInSlot == null)
            {
                if (m_type == Type.DELIVERY || m_type == Type.SHOP_COMPUTER)
                {
                    // Delivery and shop slots are only targetable while a case is carried; the
                    // carried case converts to true when present.
                    col.enabled = ctrl.GetCarriedCase();

                    if (col.enabled)
                    {
                        CharacterController player = Camera.main.GetComponentInParent<CharacterController>();
                        if (player)
                        {
                            // Horizontal distance between the camera and the collider centre. If
                            // it is under half the footprint diagonal plus the controller radius
                            // plus 0.1, the collider stays off, so it is never enabled around a
                            // player standing over the slot. For a 1×1 footprint and a radius of
                            // 0.5 the threshold is 0.707 + 0.5 + 0.1 ≈ 1.31.
                            float playerDistance = Vector2.Distance(Camera.main.transform.position.xz(), col.bounds.center.xz());
                            if (playerDistance < col.size.xz().magnitude / 2.0f + player.radius + 0.1f)
                            {
                                col.enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    col.enabled = true;
                }
            }
            else
            {
                col.enabled = true;
            }
        }
        else
        {
            col.enabled = false;
        }

        UpdateStatus();
    }

    void UpdateStatus()
    {
        // The status panel is one static instance; only a panel currently shown for this slot is
        // updated.
        JobStatus status = WorkshopUI.m_jobStatus;

        if (UpdateUI)
        {
            // The flag is cleared before the work, so one request yields one refresh.
            UpdateUI = false;

            // GetComputer is called even when the panel belongs to another slot, so a pending
            // UpdateComputer flag is consumed here as well.
            ComputerSave comp = GetComputer();

            WorkStation station = null;

            if (status && status.VisibleFor(this))
            {
                // The panel shows only for a slot holding a job or a case; otherwise it is hidden.
                if (m_status.jobID != 0 || caseInSlot != null)
                {
                    status.UpdateJob(comp.m_status.jobID, comp);
                    status.UpdatePC(this, comp);
                }
                else
                {
                    status.gameObject.SetActive(false);
                }

                // Let a parent workstation, if there is one, react to the changed configuration.
                station = GetComponentInParent<WorkStation>();
                if (station)
                {
                    station.OnConfigChange();
                }
            }
        }
    }

    public void SetCaseInSlot(Case caseC, ComputerCareerStatus status)
    {
        // With a packed placeholder, the real case object is hidden and the placeholder shown;
        // clearing the slot hides the placeholder again.
        if (m_packedObject)
        {
            m_packedObject.SetActive(caseC != null);
            if (caseC)
            {
                caseC.gameObject.SetActive(false);
            }
        }

        caseInSlot = caseC;
        m_status = status;

        // Raising both flags makes the next UpdateStatus and GetComputer rebuild from the new case
        // and status.
        updateStatus = true;

        IsSlotAvailable = caseC == null;

        if (GameController.IsEsportsDLC())
        {
            if (m_type == Type.WORKBENCH)
            {
                if (caseInSlot != null)
                {
                    caseInSlot.SetPCInternalsVisible(false);
                }
            }
        }

        // The post-it follows the new status, showing its job or the computer's auction.
        UpdatePostIt();
    }

    public Case GetCaseInSlot()
    {
        return caseInSlot;
    }

    /// <summary>
    /// Returns the cache unless it is dirty. With no case set, a child Case component makes it
    /// return the cache unchanged, which is null if nothing was ever cached; otherwise the cache
    /// becomes an empty ComputerSave. With a case, the snapshot is rebuilt by the save system and,
    /// in career or freebuild mode, passed to Achievements.
    /// </summary>
    public ComputerSave GetComputer()
    {
        if (!UpdateComputer && m_save != null)
        {
            return m_save;
        }

        if (caseInSlot == null)
        {
            if (!caseInSlot)
            {
                if (GetComponentInChildren<Case>())
                {
                    return m_save;
                }
            }
            m_save = new ComputerSave();
            UpdateComputer = false;
        }
        else
        {
            bool isActive = caseInSlot.gameObject.activeSelf;

            // The save is taken from an active case object, even when the packed placeholder has
            // hidden it; the previous active state is restored right after.
            caseInSlot.gameObject.SetActive(true);

            m_status.inDelivery = m_type == Type.DELIVERY;
            m_save = slsys.SaveComputer(caseInSlot, m_status);

            caseInSlot.gameObject.SetActive(isActive);

            if (GameController.Get().m_gameMode == GameMode.CAREER || GameController.Get().m_gameMode == GameMode.FREEBUILD)
            {
                Achievements.OnPC(caseInSlot, m_save);
            }
            UpdateComputer = false;
        }

        // Both rebuild paths attach the slot's current status to the snapshot.
        m_save.m_status = m_status;

        return m_save;
    }

    /// <summary>
    /// Same lookup as GetComputer, but it never rebuilds, changes flags or reports achievements. It
    /// returns the cache when a case is set or a child Case exists, and null otherwise.
    /// </summary>
    public ComputerSave GetComputerButDontDoAnythingElseWithIt()
    {
        if (caseInSlot == null)
        {
            if (!caseInSlot)
            {
                if (GetComponentInChildren<Case>())
                {
                    return m_save;
                }
            }
        }
        else
        {
            return m_save;
        }

        return null;
    }

    /// <summary>
    /// Powers on the slot's motherboard and sends the workstation's virtual computer straight to
    /// the OS. It does nothing without a case or motherboard, and it requires a parent WorkStation
    /// with a VirtualComputer child.
    /// </summary>
    public void AlreadyOn()
    {
        Motherboard mb = caseInSlot ? caseInSlot.GetMotherboard() : null;
        if (mb != null)
        {
            mb.TurnOn();

            RealIllumination.HideComputer();

            GetComponentInParent<WorkStation>().GetComponentInChildren<VirtualComputer>().JumpStraightToOS(true);
        }
    }

    public void DestroyComputer()
    {
        if (caseInSlot != null)
        {
            // The case's pickup handling runs before its object is destroyed.
            caseInSlot.OnPickup();
            m_isSlotAvailable = true;

            Destroy(caseInSlot.gameObject);
        }
        // This runs even when the slot was already empty, resetting the status, availability and
        // post-it.
        SetCaseInSlot(null, new ComputerCareerStatus());
    }

    /// <summary>
    /// Branches are tried in order: sell-day lock, occupied slot, carried post-it, carried
    /// droppable case, stored job, empty slot. Only the first matching branch adds actions, and
    /// only the occupied branch can add several.
    /// </summary>
    public override List<WorldInteraction> GetInteractions()
    {
        List<WorldInteraction> interactions = new List<WorldInteraction>();  
        
        // On the IT-support sell day, a sell slot offers only a locked label, whatever it holds.
        if (m_type == Type.DLC_IT_SELL && GameController.IsITSupportDLC() && ElraTor.ITSupportStoryDLC.Instance.IsSellDay())
        {
            interactions.Add(new WorldInteraction("InWorldActions/SELL_SLOT_LOCKED".Localized(), WorldInteraction.Control.NONE, (() => { })));
        }
        else if (caseInSlot != null)
        {
            if (m_type == Type.WORKBENCH)
            {
                if (ctrl.AreHandsFree())
                {
                    // Working on the PC is offered only while no auction exists for this computer.
                    if (CareerStatus.Get().GetAuction(GetComputer()) == null)
                    {
                        interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.WORK_ON_PC, WorldInteraction.Control.DEFAULT, (() =>
                        {
                            SetSelected(false);

                            GameController.Get().SetCurrentState(new WorkingOnComputerState(caseInSlot, orbitCamera));
                        })));
                    }
                }
            }

            // In the esports mode, the shop computer slot allows no swap or pick-up.
            bool allowing_swap = true;
            if (GameController.IsEsportsDLC())
            {
                allowing_swap = m_type != Type.SHOP_COMPUTER;               
            }

            if (ctrl.GetCarriedCase())
            {
                if (m_type == Type.DLC_IT_SELL)
                {
                    string msg;
                    // A sell slot shows the controller's reason instead of a swap when the carried
                    // computer may not be sold.
                    if(!ctrl.ITSupportAreAllowedToSellThisComputerComputer(out msg))
                    {
                        interactions.Add(new WorldInteraction(msg.Localized(), WorldInteraction.Control.NONE, (() => { })));

                        allowing_swap = false;
                    }
                }

                if (allowing_swap)
                {
                    string key = ScriptLocalization.InWorldActions.SWAP_PC;
                    if (m_type == Type.DLC_IT_SELL)
                    {
                        key = "InWorldActions/SELL_SLOT_SWAP".Localized();
                    }
                    interactions.Add(new WorldInteraction(key, WorldInteraction.Control.ALTERNATIVE, (() =>
                    {
                        SetSelected(false);

                        // DropCase onto this occupied slot performs the swap; the flags are raised
                        // afterwards.
                        ctrl.DropCase(this);
                        updateStatus = true;
                    })));
                }
            }
            else if (ctrl.GetCarriedPostIt() && m_postItLocator && m_postItLocator.CanDrop(ctrl.GetCarriedPostIt()))
            {
                if (ctrl.GetCarriedPostIt().IsAuction())
                {
                    interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.START_AUCTION, WorldInteraction.Control.DEFAULT, (() =>
                    {
                        ctrl.DropPostIt(this);
                    })));
                }
                else
                {
                    interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.PLACE_POST_IT, WorldInteraction.Control.DEFAULT, (() =>
                    {
                        ctrl.DropPostIt(this);
                    })));
                }
            }
            else if (ctrl.AreHandsFree())
            {
                // GetComputer refreshes the snapshot, so the label can tell an empty case from a
                // full PC.
                ComputerSave comp = GetComputer();

                if (allowing_swap)
                {
                    string key;
                    if (comp.IsEmptyCase())
                    {
                        key = ScriptLocalization.InWorldActions.PICK_UP_CASE;
                    }
                    else
                    {
                        key = ScriptLocalization.InWorldActions.PICK_UP_PC;
                    }
                    if (m_type == Type.DLC_IT_SELL)
                    {
                        key = "InWorldActions/SELL_SLOT_PICKUP".Localized();
                    }
                    interactions.Add(new WorldInteraction(key, WorldInteraction.Control.ALTERNATIVE, (() =>
                    {
                        Tutorial.OnPickUpPC(caseInSlot.m_computer);
                        SetSelected(false);

                        // The controller takes the case together with its status; the slot is then
                        // cleared with a fresh status.
                        ctrl.PickUpCase(caseInSlot, m_status);
                        SetCaseInSlot(null, new ComputerCareerStatus());
                        updateStatus = true;
                    })));
                }
            }
            
            // Power actions appear on every slot type except delivery and sell slots. A case
            // without a motherboard still gets a switch-on action whose callback does nothing.
            if (m_type != Type.DELIVERY && m_type != Type.DLC_IT_SELL)
            {
                Motherboard mb = caseInSlot ? caseInSlot.GetMotherboard() : null;
                if (mb == null || !mb.GetComputerRunning())
                {
                    interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.SWITCH_ON_PC, WorldInteraction.Control.POWER, (() =>
                    {
                        if (mb)
                        {
                            mb.TurnOn();
                        }
                    })));
                }
                else
                {
                    interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.SWITCH_OFF_PC, WorldInteraction.Control.POWER, (() =>
                    {
                        mb.TurnOff();
                    })));
                }
            }
        }
        else if (ctrl.GetCarriedPostIt() && m_postItLocator && m_postItLocator.CanDrop(ctrl.GetCarriedPostIt()))
        {
            // Empty slot with a droppable carried post-it: the post-it is placed and the slot
            // refreshes its own note and flags.
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.PLACE_POST_IT, WorldInteraction.Control.DEFAULT, (() =>
            {
                ctrl.DropPostIt(this);
                UpdatePostIt();
                updateStatus = true;
            })));
        }
        else if (ctrl.GetCarriedCase() && ctrl.CanDropCase(this))
        {
            // Empty slot with a case the controller accepts here; a sell slot first checks that
            // the computer may be sold.
            bool allowing_drop = true;

            string key = ScriptLocalization.InWorldActions.PLACE_PC;
            if (m_type == Type.DLC_IT_SELL)
            {
                string msg;
                if (ctrl.ITSupportAreAllowedToSellThisComputerComputer(out msg))
                {
                    key = "InWorldActions/SELL_SLOT_PLACE".Localized();                    
                }
                else
                {
                    interactions.Add(new WorldInteraction(msg.Localized(), WorldInteraction.Control.NONE, (() => { })));

                    allowing_drop = false;
                }
            }

            if (allowing_drop)
            {
                interactions.Add(new WorldInteraction(key, WorldInteraction.Control.DEFAULT, (() =>
                {
                    SetSelected(false);

                    ctrl.DropCase(this);
                    // Placing a PC reports progress on the PLACE_PC tutorial.
                    CareerStatus.Get().CheckTutorial(GameTutorial.PLACE_PC);
                    updateStatus = true;
                })));
            }

        }
        else if (m_status.jobID != 0)
        {
            // A job stored without a case: with free hands, the player can take it back as a
            // carried post-it, which clears the slot's status and note.
            if (ctrl.AreHandsFree())
            {
                interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.STORE_JOB, WorldInteraction.Control.DEFAULT, (() =>
                {
                    ctrl.SpawnJobPostItCarried(CareerStatus.Get().GetJob(m_status.jobID));
                    m_status = new ComputerCareerStatus();
                    UpdatePostIt();
                    updateStatus = true;
                })));
            }
            else
            {
                interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.DROP_TO_INTERACT, WorldInteraction.Control.NONE, (() =>
                {
                })));
            }
        }
        else if (m_type == Type.DLC_IT_SELL)
        {
            interactions.Add(new WorldInteraction("InWorldActions/SELL_SLOT_EMPTY".Localized(), WorldInteraction.Control.NONE, (() => { })));
        }
        else
        {
            interactions.Add(new WorldInteraction(ScriptLocalization.InWorldActions.BENCH_EMPTY, WorldInteraction.Control.NONE, (() =>
            {
            })));
        }

        return interactions;
    }

    /// <summary>
    /// Rebuilds the note at the locator: an auction note if the computer is auctioned, else a job
    /// note if a job id is set, else none. In IT-support mode it returns early until some
    /// IT-support job has spawned, leaving any existing notes untouched.
    /// </summary>
    public void UpdatePostIt()
    {
        if (m_postItLocator)
        {
            if (GameController.IsITSupportDLC())
            {
                bool has_spawned_job = false;

                IEnumerable<Job> jobs = CareerStatus.Get().GetJobs();
                foreach (Job j in jobs)
                {
                    ElraTor.ITSupportJob it_job = j as ElraTor.ITSupportJob;
                    if (it_job == null)
                    {
                        continue;
                    }

                    if (it_job.m_spawned)
                    {
                        has_spawned_job = true;
                        break;
                    }
                }

                if (!has_spawned_job)
                {
                    return;
                }
            }

            m_postItLocator.Clear();
            {
                // GetComputer may rebuild the snapshot here if it is dirty.
                Auction auction = CareerStatus.Get().GetAuction(GetComputer());
                if (auction != null)
                {
                    m_postItLocator.AddPostIt(ctrl.m_postItPrefab.InstantiateAuction(auction));
                }
                else if (m_status.jobID != 0)
                {
                    m_postItLocator.AddPostIt(ctrl.m_postItPrefab.Instantiate(CareerStatus.Get().GetJob(m_status.jobID)));
                }
            }
        }
    }

    /// <summary>
    /// Outlines the case while its object is visible, and otherwise uses the base highlight, as
    /// with the packed placeholder. Selecting a slot with a job or case shows the shared panel for
    /// this slot and queues a refresh; anything else hides the panel.
    /// </summary>
    public override void SetSelected(bool selected)
    {
        if (caseInSlot && caseInSlot.gameObject.activeSelf)
        {
            caseInSlot.SetOutline(selected, cakeslice.CustomOutline.REMOVABLE);
        }
        else
        {
            base.SetSelected(selected);
        }

        JobStatus status = WorkshopUI.m_jobStatus;

        if ((m_status.jobID != 0 || caseInSlot != null) && selected)
        {
            status.SetVisible(this);
            updateStatus = true;
        }
        else
        {
            status.SetVisible(null);
        }
    }

    public override bool WhileSelected()
    {
        return true;
    }

    /// <summary>
    /// The scroll wheel scrolls the panel only while it is shown for this slot.
    /// </summary>
    public override void OnMouseWheel(float dir)
    {
        JobStatus status = WorkshopUI.m_jobStatus;
        if (status.VisibleFor(this))
        {
            status.ScrollFromWalkState(dir);
        }
    }

    /// <summary>
    /// Puts a saved computer straight into the cache and status, without a case object; GetComputer
    /// returns this cache only while UpdateComputer is clear.
    /// </summary>
    public void SetComputer(ComputerSave pc, bool showPackedObjectIfApplicable)
    {
        m_save = pc;
        m_status = pc.m_status;
        IsSlotAvailable = (pc == null);

        if (showPackedObjectIfApplicable && m_packedObject != null)
        {
            m_packedObject.SetActive(pc != null);
        }
    }
}
