/*
 * Static hooks, called from gameplay events, decide which tutorial hint or onboarding message to
 * show at each moment. The decision rests on the career state, the job held by a workstation's
 * slot and the hardware state of the PC on it. Base-game hints go through
 * GameController.ShowTutorial and IT support DLC messages go through ITSupportLegacyTutorial.Show.
 * Steps the player has already met are marked with CareerStatus.CheckTutorial or
 * ITSupportLegacyTutorial.MarkDone. Several hooks walk an ordered chain of checks (power plugged,
 * USB inserted, power on) and stop at the first unmet step, so only the next needed action is
 * hinted. A slot jobID of 0 always means no job.
 */
using ElraTor;
using PCBS;
using System;
using System.Linq;

public class Tutorial
{
    /// <summary>
    /// Walks up from t to the nearest WorkStation. It returns that station only when its slot holds
    /// a job (jobID not 0) and the job has an objective of the given type; otherwise it returns
    /// null. Callers test the result with Unity's object truthiness.
    /// </summary>
    private static WorkStation GetWorkStationIfJob(UnityEngine.Transform t, Objective.Type type)
    {
        WorkStation ws = t.GetComponentInParent<WorkStation>();
        if (!ws)
            return null;

        // A jobID of 0 means the slot is empty of work, so GetJob is never called with it.
        if (ws.m_slot.m_status.jobID == 0)
            return null;

        var job = CareerStatus.Get().GetJob(ws.m_slot.m_status.jobID);
        if (!job.HasObjective(type, false))
            return null;


        return ws;
    }

    /// <summary>
    /// Returns true only in career mode while WantsTutorial still reports true for COLLECT_REWARD.
    /// </summary>
    public static bool ShowVerboseControls()
    {
        var gc = GameController.Get();
        var stat = CareerStatus.Get();
        return gc.m_gameMode == GameMode.CAREER && stat.WantsTutorial(GameTutorial.COLLECT_REWARD);
    }

    /// <summary>
    /// The CWC edit-mode hint depends only on the water shop tab being unlocked. It is shown before
    /// the workstation and job lookups, so it fires even for a case with no station or no job. The
    /// job-based hints are then handed to the private overload.
    /// </summary>
    public static void OnEnterWorkState(Case caseC)
    {
        if (!caseC)
            return;

        if (CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.WaterShop))
        {
            GameController.Get().ShowTutorial(GameTutorial.CWC_EDIT_MODE);
        }

        WorkStation ws = caseC.GetComponentInParent<WorkStation>();
        if (!ws)
            return;

        int jobID = ws.m_slot.m_status.jobID;
        if (jobID == 0)
        {
            return;
        }

        Job job = CareerStatus.Get().GetJob(jobID);

        OnEnterWorkState(ws, job);
    }

    /// <summary>
    /// Returns true only when a boot drive exists, carries software, and that software is flagged
    /// m_needsScan. A missing drive or missing software counts as not needing a scan.
    /// </summary>
    static bool NeedsScan(WorkStation ws)
    {
        var boot = ws.m_slot.GetComputer().GetBiosConfig().GetBootDrive();
        return boot != null && boot.m_software != null && boot.m_software.m_needsScan;
    }

    /// <summary>
    /// In the IT support DLC, accept-time hints are first replayed for every objective of the job.
    /// The else-if chain then picks at most one base-game hint, in priority order: a START_A PC
    /// ready to return, then diagnose, clean, GPU overclock, CPU overclock and run scan. Any early
    /// return inside that chain also skips the DLC messages and the TUTORIAL_1 handling further
    /// down.
    /// </summary>
    static void OnEnterWorkState(WorkStation ws, Job job)
    {
        GameController gc = GameController.Get();
        if (GameController.IsITSupportDLC())
        {
            foreach(Objective obj in job.GetObjectives())
            {
                OnAcceptObjective(obj);
                
            }
        }
        // RETURN_PC is shown only when the START_A job's PC no longer needs a scan and CheckStatus
        // passes.
        if(job.GetDesc().m_id == "START_A" && !NeedsScan(ws) && ws.m_slot.GetComputer().CheckStatus(out _)) //This is a weird check but these jobs are a mess
        {
            gc.ShowTutorial(GameTutorial.RETURN_PC);
        }
        else if (job.HasObjective(Objective.Type.DIAGNOSE, true))
        {
            gc.ShowTutorial(GameTutorial.DIAGNOSTIC_STATE);
        }
        else if(job.HasObjective(Objective.Type.CLEAN, true))
        {
            gc.ShowTutorial(GameTutorial.CLEAN);
        }
        else if (job.HasObjective(Objective.Type.OVERCLOCK_GPU, true))
        {
            // A USB slot counts as filled only when it holds a component that is not a
            // placeholder. With no such slot, the job-start hint is shown and the method returns.
            // Otherwise CheckTutorial records that step as met.
            var usbs = ws.GetComponentsInChildren<Slot>().Where(x => x.m_slotType == Slot.SlotType.USB && x.GetComponent() && !x.GetComponent().m_isPlaceholder);
            if (!usbs.Any())
            {
                gc.ShowTutorial(GameTutorial.GPU_OVERCLOCK_JOB_START);
                return;
            }
            CareerStatus.Get().CheckTutorial(GameTutorial.GPU_OVERCLOCK_JOB_START);
        }
        else if (job.HasObjective(Objective.Type.OVERCLOCK_CPU, true))
        {
            // This is the same USB test as the GPU branch, applied to CPU overclock jobs.
            var usbs = ws.GetComponentsInChildren<Slot>().Where(x => x.m_slotType == Slot.SlotType.USB && x.GetComponent() && !x.GetComponent().m_isPlaceholder);
            if (!usbs.Any())
            {
                gc.ShowTutorial(GameTutorial.CPU_OVERCLOCK_JOB_START);
                return;
            }
            CareerStatus.Get().CheckTutorial(GameTutorial.CPU_OVERCLOCK_JOB_START);
        }
        else if (job.HasObjective(Objective.Type.RUN_SCAN, true))
        {
            //Check power connected
            foreach (PowerConnector pc in ws.m_connectors)
            {
                // Middle connectors are ignored here. The first other connector found unplugged
                // stops the chain at PLUG_IN.
                if (!pc.IsMiddle() && !pc.IsConnected())
                {
                    gc.ShowTutorial(GameTutorial.PLUG_IN);
                    return;
                }
            }
            // Reaching this line means every non-middle connector is plugged in, so PLUG_IN is
            // checked off before the USB test. The order is plug in, insert USB, power on, and
            // each hint appears only after the previous step is met.
            CareerStatus.Get().CheckTutorial(GameTutorial.PLUG_IN);

            var usbs = ws.GetComponentsInChildren<Slot>().Where(x => x.m_slotType == Slot.SlotType.USB && x.GetComponent() && !x.GetComponent().m_isPlaceholder);
            if (!usbs.Any())
            {
                gc.ShowTutorial(GameTutorial.INSERT_USB);
                return;
            }
            CareerStatus.Get().CheckTutorial(GameTutorial.INSERT_USB);

            //Check power on
            var mb = ws.GetMotherboard();
            // A workstation without a motherboard skips the POWER_ON hint, and that step is still
            // checked off below.
            if (mb && !mb.GetComputerRunning())
            {
                gc.ShowTutorial(GameTutorial.POWER_ON);
                return;
            }
            CareerStatus.Get().CheckTutorial(GameTutorial.POWER_ON);
        }



        // These DLC messages are chosen separately from the base-game chain above and are reached
        // whenever that chain did not return early. CAN_RUN takes priority over the running-apps
        // message.
        if (job.HasObjective(Objective.Type.CAN_RUN, false))
        {
            ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_WILL_IT_RUN);
        }
        else if (job.HasObjective(Objective.Type.RUN_SCAN, Objective.Type.ITSUPPORT_RUN_DISC_SCAN, Objective.Type.ITSUPPORT_RUN_DISC_DEFRAG, Objective.Type.ITSUPPORT_RUN_NETWORK_ANALYSE))
        {
            ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_RUNNING_APPS);
        }

        if (job.GetDesc().m_id == "TUTORIAL_1")
        {
            // UpdateCompletion runs first so that IsSatisified reflects the PC's current state
            // before the unfinished objectives are checked.
            job.UpdateCompletion();
            // Example: an unfinished uninstall-software objective sets installsFFixed. The flow
            // then goes down the USB and power-on branch even if a clean objective is also
            // unfinished, because that branch is tested before deepCleanPopUp.
            bool installsFFixed = job.GetObjectives().Any(x => x.IsSatisified() is false && (x.GetObjectiveType() == Objective.Type.ESPORTS_DLC_INSTALLED_AND_PLAYABLE || x.GetObjectiveType() == Objective.Type.ITSUPPORT_DLC_UNINSTALL_SOFTWARE));
            bool deepCleanPopUp = job.GetObjectives().Any(x => x.IsSatisified() is false && x.GetObjectiveType() == Objective.Type.CLEAN);
            // With no unfinished install or clean objectives left, CheckStatus decides between the
            // replace-parts message and the return-PC message.
            if (!deepCleanPopUp && !installsFFixed)
            {
                if (!ws.m_slot.GetComputer().CheckStatus(out _))
                {
                    ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_REPLACE_PARTS);
                }
                else
                {
                    ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_RETURN_PC);
                }
            }
            else if (installsFFixed)
            {
                var usbs = ws.GetComponentsInChildren<Slot>().Where(x => x.m_slotType == Slot.SlotType.USB && x.GetComponent() && !x.GetComponent().m_isPlaceholder);
                if (!usbs.Any())
                {
                    ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_INSERT_USB);
                    return;
                }
                // MarkDone plays the role of CheckTutorial for DLC messages: a step the player has
                // already met is recorded instead of shown.
                ElraTor.ITSupportLegacyTutorial.MarkDone(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_INSERT_USB);

                var mb = ws.GetMotherboard();
                if (mb && !mb.GetComputerRunning())
                {
                    ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POWER_ON);
                    return;
                }
                ElraTor.ITSupportLegacyTutorial.MarkDone(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POWER_ON);
            }
            else if (deepCleanPopUp)
            {
                ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_CLEAN);
            }
        }

    }

    /// <summary>
    /// The two checks are independent. A job holding both a RUN_SCAN objective and an esports
    /// install objective triggers both messages.
    /// </summary>
    public static void OnEnterMonitor(UnityEngine.GameObject camera)
    {
        if (GetWorkStationIfJob(camera.transform, Objective.Type.RUN_SCAN))
        {
            GameController.Get().ShowTutorial(GameTutorial.INSTALL_VIRUS_SCAN);
        }

        if (GetWorkStationIfJob(camera.transform, Objective.Type.ESPORTS_DLC_INSTALLED_AND_PLAYABLE))
        {
            ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_INSTALL_PROGRAMS);
        }
    }

    /// <summary>
    /// The first accepted BUILD job shows BUILD_ASSIGN and returns. PARTS_ARRIVED is considered
    /// only when no accepted build job exists.
    /// </summary>
    public static void OnEnterWalking()
    {
        var stat = CareerStatus.Get();
        foreach (var job in stat.GetJobs())
        {
            if(job.GetJobType() == JobDesc.Type.BUILD && job.GetStatus() == Job.Status.ACCEPTED)
            {
                GameController.Get().ShowTutorial(GameTutorial.BUILD_ASSIGN);
                return;
            }
        }

        if (stat.DeliveriesWaiting())
        {
            GameController.Get().ShowTutorial(GameTutorial.PARTS_ARRIVED);
            return;
        }
    }

    /// <summary>
    /// END_DAY_CHECK is shown only once WantsTutorial reports false for JOB_COMPLETE.
    /// </summary>
    public static void OnLongWalking()
    {
        var stat = CareerStatus.Get();
        if(!stat.WantsTutorial(GameTutorial.JOB_COMPLETE))
        {
            GameController.Get().ShowTutorial(GameTutorial.END_DAY_CHECK);
        }
    }

    /// <summary>
    /// The esports check runs for any non-null status, including a jobID of 0. The IT support
    /// message also needs a nonzero jobID. Neither check depends on the other.
    /// </summary>
    public static void OnPickUpPC(ComputerSave save)
    {
        if(GameController.IsEsportsDLC() && save.m_status != null)
        {
            EsportsStoryDLC.Instance.Onboarding.CheckEsportsFirstPC(save.m_status.jobID);
        }
        if(GameController.IsITSupportDLC() && save.m_status != null && save.m_status.jobID != 0)
        {
            ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_TAKE_TO_WORKBENCH);
        }
    }

    /// <summary>
    /// Only delivery bench slots holding a job are considered. Completion is refreshed before
    /// IsFinished, so the reward hint reflects the PC as it was dropped.
    /// </summary>
    public static void OnDropPC(BenchSlot slot)
    {
        if (slot.m_type == BenchSlot.Type.DELIVERY && slot.m_status.jobID != 0)
        {
            var stat = CareerStatus.Get();
            var job = stat.GetJob(slot.m_status.jobID);
            job.UpdateCompletion();
            if(job.IsFinished())
            {
                var controller = GameController.Get();
                controller.ShowTutorial(GameTutorial.COLLECT_REWARD);
            }
        }
    }

    /// <summary>
    /// WORK_ON_PC is sent on every job view. The hidden-tasks hint also needs reviews to be
    /// unlocked.
    /// </summary>
    public static void OnViewJob(Job job)
    {
        ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_WORK_ON_PC);
        if (CareerStatus.Get().UnlockedReviews() && job.HasHiddenObjectives())
        {
            GameController.Get().ShowTutorial(GameTutorial.HIDDEN_TASKS);
        }
        // The offsite popup applies only to ITSupportJob instances; for any other job the as-cast
        // yields null and the check is skipped.
        var itJob = job as ITSupportJob;
        if (itJob is not null && itJob.NeedToGoOffsite())
        {
            var controller = ITSupportStoryDLC.Instance;
            controller.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_OFFSITE, false);            
        }
    }

    /// <summary>
    /// ACCEPT_JOB is shown for every accepted job, and BUILD_ACCEPT is shown as well when the job
    /// is a build.
    /// </summary>
    public static void OnAcceptJob(Job job)
    {
        GameController.Get().ShowTutorial(GameTutorial.ACCEPT_JOB);

        if(job.GetJobType() == JobDesc.Type.BUILD)
        {
            GameController.Get().ShowTutorial(GameTutorial.BUILD_ACCEPT);
        }
    }

    public static void OnCollectJob(Job job)
    {
        GameController.Get().ShowTutorial(GameTutorial.JOB_COMPLETE);
    }

    /// <summary>
    /// Maps an objective type to its accept-time hint. The listed types that only break, and the
    /// default case, show nothing. This is also replayed from OnEnterWorkState in the IT support
    /// DLC.
    /// </summary>
    public static void OnAcceptObjective(Objective obj)
    {
        switch (obj.GetObjectiveType())
        {
            case Objective.Type.BOOT_TO_OS:
            case Objective.Type.SPEND_LESS_THAN:
            case Objective.Type.TIME_LIMIT:
            case Objective.Type.RUN_SCAN:
            case Objective.Type.RETURN_PC:
            case Objective.Type.ALL_NEW_PARTS:
            case Objective.Type.CLEAN:
            case Objective.Type.OPEN_CASE:
            case Objective.Type.APPLY_THERMAL_PASTE:
            case Objective.Type.RUN_BENCHMARK:
                break;
            case Objective.Type.CAN_PLAY:
                GameController.Get().ShowTutorial(GameTutorial.ACCEPT_WILL_IT_RUN);
                break;
            case Objective.Type.BENCHMARK_SCORE:
            case Objective.Type.REPLACE_PART:
            case Objective.Type.RAM:
            case Objective.Type.INSTALL_PART:
            case Objective.Type.UPGRADE_PART:
            case Objective.Type.INSTALL_LIGHTS:
            case Objective.Type.STORAGE:
                GameController.Get().ShowTutorial(GameTutorial.BUY_COMPONENTS);
                break;
            case Objective.Type.DIAGNOSE:
                GameController.Get().ShowTutorial(GameTutorial.DIAGNOSTIC_ACCEPT);
                break;
            case Objective.Type.ESPORTS_DLC_PC_ON_STAGE:
                break;
            case Objective.Type.ITSUPPORT_RUN_REFORMAT:
                ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_REFORMAT_OS);
                break;
            default:
                break;
        }
    }



    public static void OnScanComplete(UnityEngine.GameObject focus)
    {
        // Returns early unless the focused object sits under a workstation whose job has a
        // RUN_SCAN objective.
        WorkStation ws = GetWorkStationIfJob(focus.transform, Objective.Type.RUN_SCAN);
        if (!ws)
            return;

        // A failed CheckStatus after the scan leads to the replace-parts hint. A pass checks that
        // hint off and moves on to RETURN_PC.
        if (!ws.m_slot.GetComputer().CheckStatus(out _))
        {
            GameController.Get().ShowTutorial(GameTutorial.REPLACE_PC_PARTS);
            return;
        }
        CareerStatus.Get().CheckTutorial(GameTutorial.REPLACE_PC_PARTS);
        GameController.Get().ShowTutorial(GameTutorial.RETURN_PC);
    }

    public static void OnCheckout(int items)
    {
        // An empty checkout (items 0 or less) shows nothing.
        if(items > 0)
        {
            GameController.Get().ShowTutorial(GameTutorial.TIME_DELIVERY);
        }
    }

    public static void OnDaySummary()
    {
        // END_DAY is shown and END_DAY_CHECK, the hint OnLongWalking can show, is checked off.
        GameController.Get().ShowTutorial(GameTutorial.END_DAY);
        CareerStatus.Get().CheckTutorial(GameTutorial.END_DAY_CHECK);
    }

    public static void OnNextDay()
    {
        ElraTor.ITSupportLegacyTutorial.Show(ElraTor.OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_MORE_JOBS);
    }

    public static void OnLevelUp()
    {
        // Level-up career hints are skipped entirely in the ElraTor campaign.
        if (GameController.IsElraTorDLC()) return;

        // Each unlock check below is independent, so a single level-up can request several hints
        // in sequence.
        var CS = CareerStatus.Get();

        if (CS.UnlockedReviews())
        {
            GameController.Get().ShowTutorial(GameTutorial.REVIEWS);
        }

        if (CS.UnlockedPCBay())
        {
            GameController.Get().ShowTutorial(GameTutorial.PC_BAY_UNLOCK);
        }

        if(CS.IsPartUnlocked("MARKET"))
        {
            GameController.Get().ShowTutorial(GameTutorial.MARKET_APP);
        }

        // Counts the motherboard parts that can overclock and are available in the shop. Example:
        // one such board in stock gives a Count of 1 and the CPU overclocking hint.
        bool overclockCPU = PartsDatabase.GetAllParts().Where(x => x.m_type == PartDesc.Type.MOTHERBOARD && (x as PartDescMotherboard).m_canOverclock && CareerStatus.Get().IsAvailableInShop(x)).Count() > 0;
        if (overclockCPU)
        {
            GameController.Get().ShowTutorial(GameTutorial.CPU_OVERCLOCKING);
        }

        if (CS.IsPartUnlocked("GPUTUNER"))
        {
            GameController.Get().ShowTutorial(GameTutorial.GPU_OVERCLOCKING);
        }

        if(CS.IsPartUnlocked("WATERSHOP"))
        {
            GameController.Get().ShowTutorial(GameTutorial.CWC_UNLOCK);
        }

        // The peripherals hint also requires WorkshopManager.IsSwapActive to be true.
        if (CS.IsPartUnlocked("PERIPHERALSHOP") && WorkshopManager.IsSwapActive == true)
        {
            GameController.Get().ShowTutorial(GameTutorial.PERIPHERALS_UNLOCK);
        }
    }

    public static void OnAuctionStart()
    {
        GameController.Get().ShowTutorial(GameTutorial.FIRST_AUCTION);
    }

    public static void OnAuctionEnd()
    {
        GameController.Get().ShowTutorial(GameTutorial.FIRST_AUCTION_COMPLETE);
    }

    public static void OnDecorations()
    {
        // The decorations popup applies only in the workshop whose id is 1, and only while it is
        // still wanted.
        if (Singleton<WorkshopManager>.Instance.GetCurrentWorkshop().id == 1)
        {
            if (CareerStatus.Get().WantsTutorial(GameTutorial.DECORATIONS_POPUP))
            {
                GameController.Get().ShowTutorial(GameTutorial.DECORATIONS_POPUP);
            }
        }

    }


    public static void OnIntro()
    {
        if (CareerStatus.Get().WantsTutorial(GameTutorial.INTRO))
        {
            GameController.Get().ShowTutorial(GameTutorial.INTRO);
        }
    }

    /// <summary>
    /// Runs the intro check, which is the only starter tutorial invoked here.
    /// </summary>
    public static void ShowStarterTutorials()
    {
        OnIntro();
    }
}
