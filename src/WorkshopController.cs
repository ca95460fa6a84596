/*
 * Scene singleton that runs the workshop floor: it tracks what the player carries (one case with
 * its career status, or one post-it), moves cases between hands, bench slots and storage, and
 * spawns delivered PCs into delivery slots. Spawned PCs are wired by a coroutine after a frame
 * delay, with a counter of in-flight wirings. Most persistence and slot lookups go through the
 * SaveLoadSystem on the same GameObject. Awake publishes the instance, so Get() returns null until
 * then. Start waits for the game mode before hiding freebuild objects or subscribing to stock
 * changes, and OnDestroy undoes that subscription.
 */
using System.Collections;
using System.Collections.Generic;
using ElraTor;
using PCBS;
using UnityEngine;
using BenchSlotType = BenchSlot.Type;

public class WorkshopController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken controller is the one Get() returns.
    /// </summary>
    private static WorkshopController          s_instance;

    [HideInInspector]
    public SaveLoadSystem   slsys;

    [SerializeField]
    private PlayerController    m_playerController;

    public System.Action<PostIt>    OnPickUpPostIt;
    public System.Action<PostIt>    OnDropPostIt;

    public Mesh                 cubeMesh;

    // Prefabs for any game items created at runtime.
    public PostIt               m_postItPrefab;

    // Currently carried items.
    private Case                m_carryingCase;
    /// <summary>
    /// Paired with m_carryingCase, but DropCase and StoreCarriedCase clear only the case, so this
    /// keeps the last status until the next pick-up.
    /// </summary>
    private ComputerCareerStatus m_carryingStatus;
    private PostIt              m_carryingPostIt;

    public Transform            whiteboardLocator;
    public Transform            cupboardLocator;

    /// <summary>
    /// Raised at the start of LoadCablesAfterDelay and lowered at its end; non-zero means at least
    /// one delivery is still being wired.
    /// </summary>
    private int                 m_wiringDeliveries;

    public GameObject           m_pcBayPostIts;
    public GameObject[]         m_hideInFreebuild;

    [Header("Player Settings")]
    public bool                 m_rebakeReflectionsInGame   = false;
    public DecorationSwitch[]   m_decorationSwitches;
    public bool                 m_showJobStatusInSlot       = true;
    public float                m_playerReach               = 1.4f;

    public NotesAppCloud NotesAppCloud { get; private set; }
    public int VideoWallWallpaperIndex { get; set; }

    private ReflectionProbe[]   m_reflectionProbes;

    public static WorkshopController Get()
    {
        return s_instance;
    }

    public PlayerController PlayerController
    {
        get { return m_playerController; }
    }

    private void Awake()
    {
        s_instance  = this;
        slsys       = GetComponent<SaveLoadSystem>();

        NotesAppCloud = GetComponent<NotesAppCloud>();

        m_wiringDeliveries = 0;
        VideoWallWallpaperIndex = -1;

        // Falls back to the object tagged Player when no controller was set in the inspector; if
        // none is found it stays null and Start skips its player setup.
        if(!m_playerController)
        {
            var tmp = GameObject.FindWithTag("Player");
            if(tmp)
            {
                m_playerController = tmp.GetComponent<PlayerController>();
            }
        }
    }

    public void SetDecoration(PCBS.DecorationID id)
    {
        // Called once, on the first switch only, before each switch is started or stopped.
        if (m_decorationSwitches.Length > 0)
        {
            m_decorationSwitches[0].DisablePostProcessPF();
        }

        for (int i = 0; i < m_decorationSwitches.Length; ++i)
        {
            if (m_decorationSwitches[i] != null)
            {
                // Every switch whose id matches is enabled, including duplicates of that id; all
                // others get StartDecoration(false).
                bool enable = m_decorationSwitches[i].m_id == id;
                m_decorationSwitches[i].StartDecoration(enable);
            }
        }
    }

    private void Start()
    {
        // Requires a player whose movement is not locked; otherwise the walking state is not set
        // and HideCareerStuff never runs.
        if (PlayerController && !PlayerController.IsMovementLocked)
        {
            GameController.Get().SetCurrentState(new WalkingState());
            StartCoroutine(HideCareerStuff());
        }

        if(m_rebakeReflectionsInGame)
        {
            // Probes are gathered once here, so probes created later are not rerendered by
            // RebakeReflections.
            m_reflectionProbes = FindObjectsOfType<ReflectionProbe>();
        }
    }

    void OnDestroy()
    {
        // Matches the subscription made in HideCareerStuff; removing a handler that was never
        // added leaves a C# event unchanged.
        CareerStatus.s_onStockChange -= UpdatePCBayPostItVisibility;

        if(MusicManager.Get() != null)
        {
            MusicManager.Get().SetGameplayVolume(1.0f);
        }
    }

    IEnumerator HideCareerStuff()
    {
        // Start can run before the GameController has picked a mode, so this waits one frame at a
        // time until it has.
        while(GameController.Get().m_gameMode == GameMode.NOT_SET)
        {
            yield return new WaitForEndOfFrame();
        }

        // Freebuild only hides objects; every other mode subscribes to stock changes and refreshes
        // the PC-bay post-its once right away.
        if(GameController.Get().m_gameMode == GameMode.FREEBUILD)
        {
            foreach(var go in m_hideInFreebuild)
            {
                go.SetActive(false);
            }
        }
        else
        {
            CareerStatus.s_onStockChange += UpdatePCBayPostItVisibility;

            UpdatePCBayPostItVisibility();
        }
    }

    void UpdatePCBayPostItVisibility()
    {
        if (m_pcBayPostIts != null)
        {
            m_pcBayPostIts.SetActive(CareerStatus.Get().UnlockedPCBay());
        }
    }

    public bool StillWiringDeliveries()
    {
        return m_wiringDeliveries != 0;
    }

    public bool AreHandsFree()
    {
        // Free only when neither a case nor a post-it is carried; GetCarriedTransform checks the
        // case first.
        return GetCarriedTransform() == null;
    }

    public Transform GetCarriedTransform()
    {
        if (m_carryingCase)
        {
            return m_carryingCase.transform;
        }
        else if (m_carryingPostIt)
        {
            return m_carryingPostIt.transform;
        }

        return null;
    }

    public Vector3 GetCarryOffset()
    {
        if (m_carryingCase)
        {
            return m_carryingCase.GetCarryOffset();
        }

        // Offset used when no case is carried: (1, -0.3, 1) × 0.2 = (0.2, -0.06, 0.2).
        return new Vector3(1.0f, -0.3f, 1.0f) * 0.2f;
    }

    public bool CanPickUp()
    {
        return m_carryingCase == null && m_carryingPostIt == null;
    }

    public void PickUpPostIt(PostIt postIt)
    {
        m_carryingPostIt = postIt;
        // Passing false keeps the post-it's local transform, so it sits relative to the camera
        // rather than keeping its world position.
        m_carryingPostIt.transform.SetParent(PlayerController.MainCamera.transform, false);
        // Shrunk to 20% while held; DropPostIt(PostItSlot) divides by 0.2 to restore it. The
        // BenchSlot overload destroys the post-it instead.
        m_carryingPostIt.transform.localScale *= 0.2f;

        OnPickUpPostIt(postIt);
    }

    public void DropPostIt(BenchSlot slot)
    {
        // If the locator refuses, nothing changes and the post-it stays in hand.
        if (slot.m_postItLocator.CanDrop(m_carryingPostIt))
        {
            // An auction post-it starts an auction for the computer in the slot; any other post-it
            // writes its job id into the slot's status.
            if(m_carryingPostIt.IsAuction())
            {
                CareerStatus.Get().StartAuction(slot.GetComputer());
            }
            else
            {
                slot.m_status.jobID = m_carryingPostIt.GetJob().GetId();
            }
            
            slot.UpdatePostIt();

            // update the status check here
            slot.updateStatus = true;

            // The post-it is used up by the slot, so its object is destroyed and the hand
            // reference cleared.
            Destroy(m_carryingPostIt.gameObject);
            m_carryingPostIt = null;

            OnDropPostIt(m_carryingPostIt);
        }
    }

    public PostIt GetCarriedPostIt()
    {
        return m_carryingPostIt;
    }

    public void DropPostIt(PostItSlot slot)
    {
        m_carryingPostIt.transform.localScale /= 0.2f;
        m_carryingPostIt = null;

        OnDropPostIt(m_carryingPostIt);
    }

    public void PickUpCase(Case caseC, ComputerCareerStatus status)
    {
        m_carryingCase = caseC;
        m_carryingStatus = status;
        // Activated before OnPickup so the case is live when reparented under the camera.
        m_carryingCase.gameObject.SetActive(true);
        m_carryingCase.OnPickup();

        m_carryingCase.transform.parent = PlayerController.MainCamera.transform;

        // Colliders stay off while carried and come back on in DropCase.
        m_carryingCase.EnableAllColliders(false);
    }

    public bool CanDropCase(BenchSlot slot)
    {
        bool can = false;
        if (m_carryingCase != null)
        {
            bool isAuctionCase = CareerStatus.Get().GetAuction(m_carryingCase.m_computer) != null;
            // Allowed if the slot has no job, or if the carried PC has no job and is not up for
            // auction. Example: slot job 7, carried job 0, no auction → true; carried job 3 →
            // false.
            can = slot.m_status.jobID == 0 || (m_carryingStatus.jobID == 0 && !isAuctionCase);
        }

        return can;
    }

    public void DropCase(BenchSlot slot)
    {
        Case oldCase = slot.GetCaseInSlot();

        ComputerCareerStatus oldStat = slot.m_status;

        // we're dropping a PC here that has no Job ticket and the slot does, so we need to use the status that is in the slot
        if(slot.m_status.jobID != 0 && m_carryingStatus.jobID == 0 && oldCase == null)
        {
            // Only into an empty slot: the slot's job status then follows the jobless case being
            // dropped.
            m_carryingStatus = slot.m_status;
        }

        slot.SetCaseInSlot(m_carryingCase, m_carryingStatus);

        m_carryingCase.transform.parent = slot.transform;
        m_carryingCase.transform.localPosition = Vector3.zero;
        m_carryingCase.transform.localRotation = Quaternion.identity;

        m_carryingCase.EnableAllColliders(true);

        Tutorial.OnDropPC(slot);

        // In the IT support DLC, dropping on a workbench moves the job's card from backlog to in
        // progress; the "as" cast yields null for a non-ITSupportJob.
        if(GameController.IsITSupportDLC() && slot.m_type == BenchSlotType.WORKBENCH)
        {
            var job = CareerStatus.Get().GetJob(m_carryingStatus.jobID) as ElraTor.ITSupportJob;
            ElraTor.SceneOnlySingleton<ElraTor.ITSupportStoryDLC>.Instance.TikkitBoard.TryMoveJobCardToInProgress(job, ElraTor.TikkITListType.Backlog);
        }

        // Cleared before picking up the previous occupant, so this swaps cases: dropping A onto a
        // slot holding B leaves B, with its old status, in hand.
        m_carryingCase = null;

        if(oldCase)
        {
            PickUpCase(oldCase, oldStat);
        }

        Get().slsys.FreebuildAutoSave();
    }

    public void StoreCarriedCase()
    {
        // Stored with the current status, then the reference is cleared; m_carryingStatus is left
        // as is.
        slsys.AddComputerToStorage(m_carryingCase, m_carryingStatus);
        Destroy(m_carryingCase);
        m_carryingCase = null;
    }

    public Case GetCarriedCase()
    {
        return m_carryingCase;
    }

    public ComputerSave GetCarriedComputer()
    {
        if (m_carryingCase)
        {
            // Builds a fresh save through slsys, unlike GetCarriedComputerAndDoNothingElse, which
            // returns the case's m_computer field directly.
            return slsys.SaveComputer(m_carryingCase, m_carryingStatus);
        }

        return null;
    }

    public ComputerSave GetCarriedComputerAndDoNothingElse()
    {
        if (m_carryingCase == null)
        {
            return null;
        }
        else 
        {
            return m_carryingCase.m_computer;
        }
    }

    public bool ITSupportAreAllowedToSellThisComputerComputer(out string _noSellReasonLookUp)
    {
        _noSellReasonLookUp = null;

        // Checks run in order: a job-linked PC, then DLC2PreventPCSale, then the sell-penalty
        // check. The first failure sets the localization key and returns false.
        if (m_carryingStatus != null && 0 != m_carryingStatus.jobID)
        {
            _noSellReasonLookUp = "InWorldActions/SELL_SLOT_FORBIDDEN_PRE_MADE";
            return false;
        }

        var pc = GetCarriedComputerAndDoNothingElse();
        if (pc.DLC2PreventPCSale())
        {
            _noSellReasonLookUp = "InWorldActions/SELL_SLOT_FORBIDDEN_PRE_MADE";
            return false;
        }
        var checkResult = ITSupportSelling.CheckAllowedToSellPC(pc);
        if (ITSupportSelling.PenaltyType.NONE != checkResult)
        {
            _noSellReasonLookUp = "InWorldActions/SELL_SLOT_FORBIDDEN_INCOMPLETE";
            return false;
        }
        return true;
    }

    public bool AreAnyPostItSlotFree()
    {
        // In the esports stand-alone test scene, a free slot is always reported.
        if (GameController.IsEsportsDLC() && ElraTor.SceneOnlySingleton<ElraTor.EsportsStoryDLC>.Instance.IsStandAloneTestScene)
            return true;
        
        foreach (var slot in slsys.postItSlots)
        {
            // A post-it slot whose job id is 0 counts as free.
            if (slot.GetJobId() == 0)
                return true;
        }
        return false;
    }

    public void SpawnJobPostItAtAnySlot(Job job)
    {
        foreach (var slot in slsys.postItSlots)
        {
            if (slot.GetJobId() == 0)
            {
                var postIt = m_postItPrefab.Instantiate(job);
                slot.AddPostIt(postIt, false);
                return;
            }
        }
        // Reached only when every slot holds a job; the post-it is not created.
        Debug.LogErrorFormat("No free post it slot for {0}", job.GetSubject());
    }

    public void SpawnJobPostItAtSlot(Job job, PostItSlot slot)
    {
        var postIt = m_postItPrefab.Instantiate(job);
        slot.AddPostIt(postIt, false);
    }

    public void SpawnJobPostItCarried(Job job)
    {
        var postIt = m_postItPrefab.Instantiate(job);
        PickUpPostIt(postIt);
    }

    void PutPCInSlot(ComputerSave pc, BenchSlot slot, int spawnDelay, bool turnOn, bool _showAllErrors)
    {
        // The case loads immediately, but cables are wired later by LoadCablesAfterDelay after
        // spawnDelay frames.
        var caseC = this.slsys.LoadComputer(pc, slot.transform, false, true);
        slot.SetComputer(pc, true);

        StartCoroutine(LoadCablesAfterDelay(pc, caseC, slot, spawnDelay, turnOn, _showAllErrors));
    }


    void    MoveCaseToStorage(BenchSlot _slot)
    {
        var oldCase = _slot.GetCaseInSlot();
        var oldStat = _slot.m_status;
        
        // The slot gets a fresh empty status while the old case and status go to storage together.
        _slot.SetCaseInSlot(null, new ComputerCareerStatus());

        slsys.AddComputerToStorage(oldCase, oldStat);
    }
    

    void    MoveCaseFromDeliveryToStorage()
    {
        foreach (var slot in slsys.benchSlots)
        {
            if (slot.m_type == BenchSlotType.DELIVERY && !slot.IsSlotAvailable)
            {
                var pc = (ComputerSave)slot.GetComputerButDontDoAnythingElseWithIt(); 
                // Only the first occupied delivery slot holding an empty case is moved (then
                // break), and the DLC dialogue or message is requested once.
                if (pc.IsEmptyCase())
                {
                    MoveCaseToStorage(slot);
                    if (GameController.IsEsportsDLC())
                    {
                        ElraTor.SceneOnlySingleton<EsportsStoryDLC>.Instance.RequestMoveCaseDialogue();
                    }
                    else if (GameController.IsITSupportDLC())
                    {
                        ElraTor.SceneOnlySingleton<ITSupportStoryDLC>.Instance.StoryScheduler.RequestMovedCasesMessage();
                    }
                    break;
                }
            }
        }
    }

    public void MoveAllDeliverySlotPCsToStorage()
    {
        foreach (var slot in slsys.benchSlots)
        {
            // Unlike MoveCaseFromDeliveryToStorage, this moves every occupied delivery slot
            // whatever it holds.
            if (slot.m_type == BenchSlotType.DELIVERY && !slot.IsSlotAvailable)
            {
                var pc = (ComputerSave)slot.GetComputerButDontDoAnythingElseWithIt();

                //move to storage even it it is not a CaseItem
                MoveCaseToStorage(slot);
            }
        }
    }

    bool PutPCInEmptyDeliverySlot(ComputerSave pc, bool _showAllErrors)
    {
        // Counts every bench slot visited, not just delivery ones, so the delay is 3 frames per
        // position: the 4th entry gets 12 frames.
        var loop = 1;
        foreach (var slot in slsys.benchSlots)
        {
            if (slot.m_type == BenchSlotType.DELIVERY && slot.IsSlotAvailable)
            {
                PutPCInSlot(pc, slot, loop * 3 /*slots are not parsed in order*/, false, _showAllErrors);
                return true;
            }
            loop++;
        }
        return false;
    }

    public bool SpawnPC(ComputerSave pc, BenchSlot targetSlot = null, bool _showAllErrors = true)
    {
        // Works on pc.Clone() rather than the caller's object from here on.
        pc = pc.Clone();

        bool pcSpawned = false;
        if (targetSlot == null)
        {
            pcSpawned = PutPCInEmptyDeliverySlot(pc, _showAllErrors);
            // ElraTor DLCs only: frees one delivery slot holding an empty case and retries once.
            if (GameController.IsElraTorDLC() && !pcSpawned)
            {
                MoveCaseFromDeliveryToStorage();
                pcSpawned = PutPCInEmptyDeliverySlot(pc, _showAllErrors);
                if (!pcSpawned)
                {
                    Debug.LogError("WorkshopController:SpawnPC:Unable to spawn a PC, this is probably going to cause problems...");
                }
            }
        }
        else
        {
            // A targeted spawn waits 1–3 frames (Random.Range(0,3) gives 0..2), turns the PC on
            // and returns true without checking the slot.
            PutPCInSlot(pc, targetSlot, 1 + UnityEngine.Random.Range(0,3), true, _showAllErrors);
            return true;
        }

        if (pcSpawned == false)
        {
            if (_showAllErrors)
                Debug.LogWarning("WorkshopController:SpawnPC:Unable to find a free Delivery slot for a PC, it will not appear...");
        }

        return pcSpawned;
    }

    private IEnumerator LoadCablesAfterDelay(ComputerSave save, Case caseC, BenchSlot slot, int frames,
                                             bool autoTurnOn, bool _showAllErrors)
    {
        // Counted before the wait so StillWiringDeliveries reports true during the delay.
        m_wiringDeliveries++;

        for (int i = 0; i < frames; ++i)
        {
            yield return new WaitForEndOfFrame();
        }

        if (caseC != null)
        {
            // After cables load, it waits 15 more frames and rechecks the case, since Unity treats
            // a destroyed object as null.
            yield return slsys.LoadCables(save, caseC, _showAllErrors);

            for (int i = 0; i < 15; ++i)
            {
                yield return new WaitForEndOfFrame();
            }

            if (caseC != null)
            {
                slot.SetCaseInSlot(caseC, save.m_status);
            }
        }

        // Only targeted spawns pass true: the motherboard is switched on, lighting hides the
        // computer, and the station's virtual PC jumps straight to its OS.
        if (autoTurnOn)
        {
            var motherboard = caseC ? caseC.GetMotherboard() : null;
            if (motherboard != null)
            {
                motherboard.TurnOn();

                RealIllumination.HideComputer();

                var station = slot.GetComponentInParent<WorkStation>();
                var virtualPC = station.GetComponentInChildren<VirtualComputer>();
                virtualPC.JumpStraightToOS(false);
            }
        }

        m_wiringDeliveries--;
    }

    public bool SpawnCase(PartInstance part)
    {
        foreach (var slot in slsys.benchSlots)
        {
            // Free here means a delivery slot with no child transforms, not IsSlotAvailable; the
            // "empty" prebuild gets the given part as its case.
            if (slot.m_type == BenchSlotType.DELIVERY && slot.transform.childCount == 0)
            {
                var pc = CareerDesc.GetPreBuild("empty", true).GenerateComputer();
                pc.caseID = part;
                slsys.LoadComputerToSlot(pc, slot, true);
                return true;
            }
        }

        return false;
    }

    public ComputerSave GetComputerForJob(Job job)
    {
        return slsys.GetComputerForJob(job);
    }

    public int GetComputerStorageIDForJob(Job job)
    {
        return slsys.GetComputerStorageIDForJob(job);
    }

    public int GetBenchSlotIDForJob(Job job)
    {
        return slsys.GetBenchSlotIDForJob(job);
    }

    public void ActivateWorkingOnWorkbench(int workbenchSlotID)
    {
        // workbenchSlotID indexes slsys.benchSlots directly.
        PlayerController.SetPosition(slsys.benchSlots[workbenchSlotID].PlayerResetPosition.transform, true, false);
    }

    public void ActivateWhiteboard()
    {
        PlayerController.SetPosition(whiteboardLocator, true, false);
    }

    public void RebakeReflections()
    {
        // Does nothing unless the flag is set and Start has gathered the probes.
        if(m_rebakeReflectionsInGame)
        {
            if (m_reflectionProbes != null)
            {
                for (int i = 0; i < m_reflectionProbes.Length; ++i)
                {
                    m_reflectionProbes[i].RenderProbe();
                }
            }
        }
    }

    public void TeleportPlayer(Transform _newTransform)
    {
        PlayerController.SetPosition(_newTransform, true, true);
    }
}
