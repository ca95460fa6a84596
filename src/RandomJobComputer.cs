/*
 * Builds randomized computer saves from a static pool of shop-available parts sorted by ascending
 * quality. Each entry point first resets the pool. GenerateComputer then picks parts in a fixed
 * order, and each pick is checked for compatibility against the parts already placed, so the order
 * matters. FilterParts and InstallReservoir narrow the pool in between, and later picks only see
 * the reduced set. Generate also clones the result as a start state, lets the job and its
 * objectives condition both copies, and counts the parts used; GetPart reads those counts when it
 * orders candidates. The upgrade and requirement helpers replace single parts from the same pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// All state is static, so every caller shares one pool, and any entry point that calls
/// UseAllAvailableParts resets it for everyone.
/// </summary>
public static class RandomJobComputer
{
    /// <summary>
    /// Used both as the retry limit in GenerateComputer and as the exclusive upper bound of every
    /// percentage roll, so Random.Range(0, 100) yields 0 to 99 and is compared against the chance
    /// constants.
    /// </summary>
    const int m_kFailsafeTries = 100;

    /// <summary>
    /// Kept in ascending quality order; GetPart, GetBestPart, SelectFirst and BuildBestPossibleRig
    /// read "first" as the lowest-quality match and "last" as the highest.
    /// </summary>
    private static PartDesc[] s_currentParts;

    #region GENERATE_METHODS

    /// <summary>
    /// Returns null if no machine could be generated, if the start copy is not valid for the job,
    /// or if the result collides physically. partCost is the summed price of parts in comp that
    /// GetNewParts reports as new relative to startComp.
    /// </summary>
    public static ComputerSave Generate(Job job, List<Objective> objectives, out int partCost)
    {
        UseAllAvailableParts();

        // generate psu, cpu, ram and graphics
        ComputerSave comp = null;
        ComputerSave startComp = null;

        partCost = 0;
        // Saved so that the override below lasts for exactly one GenerateComputer call and is
        // restored before the first possible return.
        int tempWaterChance = CareerConstants.s_customWaterChance;
        // the job has to be water cooled or the water computer is not guaranteed to have a reservoir
        foreach (Objective o in objectives)
        {
            // Setting the chance to 100 makes the roll Range(0, 100) < 100 true on every attempt.
            // A reservoir loop is then tried whenever the pool has a reservoir, the save has
            // reservoir slots and the case allows water-cooling jobs.
            if (o.StartWaterCooled())
                CareerConstants.s_customWaterChance = m_kFailsafeTries;
        }

        comp = GenerateComputer();
        CareerConstants.s_customWaterChance = tempWaterChance;

        if (comp == null)
            return null;

        // At this point both copies hold the same parts; objectives then condition them
        // separately, and the differences later drive partCost.
        startComp = comp.Clone();

        // Narrows the pool to parts compatible with the generated machine, so any later pick
        // through this class only sees parts that fit it.
        FilterParts(startComp);

        foreach (Objective o in objectives)
            o.ConditionRandomComputer(job, comp, startComp);

        foreach (Objective o in objectives)
            o.DeriveRandomTarget(startComp);

        job.AddAdditionalRandomObjectives(comp, startComp);

        job.GenerateHiddenObjectives(comp, startComp);

        // For build jobs the returned computer is replaced by one from the "empty" pre-build,
        // while startComp keeps the generated parts.
        if (job.GetJobType() == JobDesc.Type.BUILD)
            comp = CareerDesc.GetPreBuild("empty").GenerateComputer();
        else
            InstallOS(comp);

        foreach (Objective o in objectives)
            o.ConditionRandomComputerAfterOSInstall(job, comp, startComp);

        // Computed after the post-OS conditioning, so parts added there are counted too.
        partCost = ComputerSave.GetNewParts(comp, startComp).Sum(x => x.GetPart().m_price);

        // Loops are fixed on the start copy before both copies are finished.
        startComp.FixLoops();
        comp.Finish(false);
        startComp.Finish(false);

        // If software is still null after finishing (for example on the pre-build path), a random
        // client OS and user files are installed.
        if(comp.m_software == null)
            InstallOS(comp);

        if (!startComp.IsValidForJob(job) || comp.PhysicalComputerHasCollisions(job.GetDesc()))
            return null;

        // Only computers that passed validation are counted in partOcurrences.
        SaveOcurrences(comp);

        return comp;
    }

    /// <summary>
    /// Uses the full pool with no job conditioning; the OS is already installed inside
    /// GenerateComputer, and the result can be null.
    /// </summary>
    public static ComputerSave GenerateRandom()
    {
        UseAllAvailableParts();
        ComputerSave comp = GenerateComputer();
        return comp;
    }

    public static ComputerSave GeneratePCBay()
    {
        UseAllAvailableParts();
        ComputerSave comp = GenerateComputer();
        // Applies software from a random "empty" root pre-build after GenerateComputer has already
        // installed a client one.
        CareerDesc.GetPreBuildFromRoot("empty").ChooseRandom().SetSoftware(comp);
        return comp;
    }

    /// <summary>
    /// Preset case, motherboard or PSU are copied in, and GetPartOrCurrentIfInstalled keeps them
    /// instead of picking new ones.
    /// </summary>
    public static ComputerSave GenerateRandomKeep(ComputerSave save, bool keepCase, bool keepMb, bool keepPSU)
    {
        UseAllAvailableParts();
        ComputerSave comp = new ComputerSave();
        if (keepCase)
            comp.caseID = save.caseID;
        if (keepMb)
            comp.motherboardID = save.motherboardID;
        if (keepPSU)
            comp.psuID = save.psuID;
        // Calls the single-attempt overload directly, so there are no retries and no InstallOS;
        // client software is applied on the next line instead.
        comp = GenerateComputer(comp);
        CareerDesc.GetPreBuildFromRoot("client").ChooseRandom().SetSoftware(comp);
        return comp;
    }

    /// <summary>
    /// Rebuilds the pool from every part that is not excluded and is available in the shop. Under
    /// the IT support DLC, a part also needs its DLC2 generation flag.
    /// </summary>
    private static void UseAllAvailableParts()
    {
        if (GameController.IsITSupportDLC())
            s_currentParts = PartsDatabase.GetAllParts().Where(x => !x.m_excludeFromRandomJobs && CareerStatus.Get().IsAvailableInShop(x) && x.IncludeInDLC2RandomPCGeneration).OrderBy(x => x.GetQuality()).ToArray();
        else
            s_currentParts = PartsDatabase.GetAllParts().Where(x => !x.m_excludeFromRandomJobs && CareerStatus.Get().IsAvailableInShop(x)).OrderBy(x => x.GetQuality()).ToArray();
    }

    /// <summary>
    /// Empties the first PCI slot and all RAM slots during the check and restores them afterwards.
    /// Candidate GPUs and RAM are then tested against free slots rather than against the parts
    /// already there. Only slot 0 is cleared, so a second GPU stays in place during the check.
    /// </summary>
    public static void FilterParts(ComputerSave filter)
    {
        // do not filter pci slots because it filters gpu completely
        string idontcarewhy = null;
        PartInstance pciSlot = filter.pciSlots[0];
        filter.pciSlots[0] = null;
        PartInstance[] ramSlots = filter.ramSlots;
        filter.ramSlots = new PartInstance[0];
        // The failure reason is discarded; only the verdict is used.
        s_currentParts = s_currentParts.Where(x => x.GetCompatiblity(filter, out idontcarewhy) == Compatibility.COMPATIBLE).ToArray();
        filter.pciSlots[0] = pciSlot;
        filter.ramSlots = ramSlots;
    }

    /// <summary>
    /// Filters stack: each call narrows the current pool further until the next
    /// UseAllAvailableParts.
    /// </summary>
    public static void FilterParts(Func<PartDesc, bool> predicate)
    {
        s_currentParts = s_currentParts.Where(predicate).ToArray();
    }

    /// <summary>
    /// Post-increment means the condition is checked with values 0 through 100 after each failed
    /// attempt, allowing up to 101 attempts before giving up.
    /// </summary>
    static ComputerSave GenerateComputer()
    {
        ComputerSave comp = null;

        int failSafe = 0;
        do
        {
            comp = GenerateComputer(new ComputerSave());
            if (comp != null)
                break;
        } while (failSafe++ < m_kFailsafeTries);

        if (failSafe >= m_kFailsafeTries)
            Job.LogPCOrJobErrorFormat(false, "GenerateComputer: Couldn't generate a computer");

        if (comp != null)
            InstallOS(comp);

        return comp;
    }

    /// <summary>
    /// Picks a random client pre-build's software, then adds random user files.
    /// </summary>
    static void InstallOS(ComputerSave comp)
    {
        CareerDesc.GetPreBuildFromRoot("client").ChooseRandom().SetSoftware(comp);
        comp.InstallRandomUserFiles();
    }

    /// <summary>
    /// Picks parts in dependency order, because each GetPart checks compatibility against what is
    /// already in the save. Returns null only when no motherboard fits the case.
    /// </summary>
    static ComputerSave GenerateComputer(ComputerSave comp)
    {
        comp.defaultCableId = GetPart(comp, PartDesc.Type.CABLE).GetPartId();

        comp.caseID = GetPartOrCurrentIfInstalled(comp, PartDesc.Type.CASE);
        comp.motherboardID = GetPartOrCurrentIfInstalled(comp, PartDesc.Type.MOTHERBOARD);
        if (comp.motherboardID == null)
        {
            Job.LogPCOrJobErrorFormat(false, "Couldn't find a compatible motherboard for the case: " + comp.caseID.GetPartId());
            return null;
        }
        Case casePrefab = (PartsDatabase.GetPrefab(comp.caseID.GetPartId())).GetComponent<Case>();
        // Forced true when the case disallows motherboard GPU slots. Otherwise it needs case GPU
        // slots and a roll above 50, which happens for 51..99, that is 49 of 100 values.
        comp.gpuSlotsInCase = casePrefab.m_disallowMotherboardGPUSlots || (casePrefab.gpuSlots.Length > 0 && UnityEngine.Random.Range(0, m_kFailsafeTries) > 50);
        // InitForCase and InitForMB both run before any slot array below is indexed.
        comp.InitForCase(casePrefab);

        Motherboard motherboard = (PartsDatabase.GetPrefab(comp.motherboardID.GetPartId())).GetComponent<Motherboard>();
        comp.InitForMB(casePrefab, motherboard);

        InstantiateFans(comp, casePrefab, motherboard);

        comp.psuID = GetPartOrCurrentIfInstalled(comp, PartDesc.Type.PSU);
        comp.cpuID = GetPart(comp, PartDesc.Type.CPU);

        PartInstance reservoir = null;

        // The reservoir is installed before the GPU is picked, so a GPU length limit from its slot
        // already applies to the GPU pick below.
        if (UnityEngine.Random.Range(0, m_kFailsafeTries) < CareerConstants.s_customWaterChance && s_currentParts.Any(x => x.m_type == PartDesc.Type.RESERVOIR) && comp.reservoirSlots.Any() && comp.caseID.GetPart().m_useForWCJobs)
        {
            reservoir = GetReservoir(comp, casePrefab);
            InstallReservoir(reservoir, comp, casePrefab);
        }

        // A second GPU is only tried when the board has more than one PCI slot and the double-GPU
        // roll succeeds.
        comp.pciSlots[0] = GetPart(comp, PartDesc.Type.GPU);
        if (comp.pciSlots.Length > 1 && UnityEngine.Random.Range(0, m_kFailsafeTries) < CareerConstants.s_doubleGPUChance)
            comp.pciSlots[1] = GetPart(comp, PartDesc.Type.GPU);

        // An HDD always goes in storage slot 0; at most one extra drive (SSD or M.2) is added
        // below.
        comp.storageSlots[0] = GetPart(comp, PartDesc.Type.HDD);

        if (UnityEngine.Random.Range(0, m_kFailsafeTries) < CareerConstants.s_SSDChance)
        {
            PartInstance part = GetPart(comp, PartDesc.Type.SSD);
            // M.2 is only considered when the motherboard prefab has M.2 slots.
            PartInstance m2 = motherboard.m2Slots.Length > 0 ? GetPart(comp, PartDesc.Type.M2) : null;
            if (part != null && m2 != null)
            {
                // When both drives are available, a 50/50 roll keeps one: 0..49 drops the SSD and
                // keeps the M.2, 50..99 keeps the SSD.
                if (UnityEngine.Random.Range(0, m_kFailsafeTries) < 50)
                    part = null;
                else
                    m2 = null;
            }

            if (part != null)
                comp.storageSlots[1] = part;
            else if (m2 != null)
                comp.m2Slots[0] = m2;
        }

        // Only the first RAM slot gets a stick.
        comp.ramSlots[0] = GetPart(comp, PartDesc.Type.RAM);

        comp.thermalPasteApplied = true;

        bool isFinished = false;

        // The CPU block is always part of the loop; GPUs are swapped for water-cooled ones only if
        // the roll succeeds and the pool has any. If the loop cannot be installed, the all-in-one
        // cooler roll below runs instead.
        if (reservoir != null)
        {
            bool wcgpu = UnityEngine.Random.Range(0, m_kFailsafeTries) < CareerConstants.s_waterCooledGPUChance && s_currentParts.Any(x => x.m_type == PartDesc.Type.WATER_COOLED_GPU);
            bool cpu = true;
            isFinished = FinishLoop(comp, reservoir, casePrefab, cpu, wcgpu);
        }
        if (!isFinished)
        {
            if (s_currentParts.Any(x => x.m_type == PartDesc.Type.LIQUID_COOLER) && UnityEngine.Random.Range(0, m_kFailsafeTries) < CareerConstants.s_waterCoolChance)
            {
                PartInstance wc = GetPart(comp, PartDesc.Type.LIQUID_COOLER);
                comp.InstallWaterCooler(wc, casePrefab);
            } 
        }
        // An air cooler is the fallback whenever neither water path left an active CPU cooler.
        if (comp.GetActiveCPUCooler() == null)
            comp.cpuCoolerID = GetPart(comp, PartDesc.Type.AIR_COOLER);

        foreach (PartInstance p in comp.GetAllParts())
        {
            p.AutoInstantiatePartsPending = false;
        }

        return comp;
    }

    /// <summary>
    /// Clears every occupied PCI slot and refills from index 0. Example: GPUs in slots 0 and 2 are
    /// removed and the replacements go into slots 0 and 1. A slot stays empty if no compatible
    /// water-cooled GPU exists, and each replacement is also added to the loop.
    /// </summary>
    static void SwapGPUsForWaterCooled(ComputerSave comp, List<PartInstance> loop)
    {
        int cnt = 0;
        for (int i = 0; i < comp.pciSlots.Length; i++)
        {
            if (comp.pciSlots[i] != null)
            {
                comp.pciSlots[i] = null;
                cnt++;
            }
        }
        for (int i = 0; i < cnt; i++)
        {
            var gpu = GetPart(comp, PartDesc.Type.WATER_COOLED_GPU);
            if (gpu != null)
            {
                comp.pciSlots[i] = gpu;
                loop.Add(gpu);
            }
        }
    }

    /// <summary>
    /// A case's preset fan is only installed when a case cable starting at that fan slot's generic
    /// connector ends at one of the motherboard's power connectors.
    /// </summary>
    static void InstantiateFans(ComputerSave comp, Case casePrefab, Motherboard mbPrefab)
    {
        var cables = casePrefab.GetComponentsInChildren<Cable>();
        var mbPowerCon = mbPrefab.GetComponentsInChildren<PowerConnector>();
        for (int i = 0; i < casePrefab.caseFanSlots.Length; ++i)
        {
            var fanSlot = casePrefab.caseFanSlots[i];
            if (fanSlot.m_autoInstantiatePartID != "")
            {
                var connector = Cable.genericIds[6][fanSlot.slotOrderNumber];
                bool connected = false;
                foreach (var cable in cables)
                {
                    if (cable.GetOriginPoints().Contains(connector))
                    {
                        foreach (var conn in mbPowerCon)
                        {
                            if (cable.GetEndPoints().Contains(conn.id))
                            {
                                connected = true;
                                break;
                            }
                        }
                    }
                    // Stops scanning cables once one connection is found.
                    if (connected) break;
                }
                if (connected)
                {
                    comp.caseFanSlots[i] = new PartInstance(fanSlot.m_autoInstantiatePartID);
                    if (fanSlot.m_autoInstantiateDecorationID != "")
                        comp.caseFanSlots[i].SetDecorationId(fanSlot.m_autoInstantiateDecorationID);
                }
            }
        }
    }

    /// <summary>
    /// Chooses one reservoir slot at random, removes the parts that block it, and applies that
    /// slot's GPU length limit to the pool. Example: a limit of 300 keeps a 280 GPU and drops a 320
    /// one. The narrowing stays in effect until the pool is reset.
    /// </summary>
    public static void InstallReservoir(PartInstance reservoir, ComputerSave comp, Case casePrefab)
    {
        int slotIdx = UnityEngine.Random.Range(0, casePrefab.reservoirSlots.Length);
        comp.reservoirSlots[slotIdx] = reservoir;

        comp.RemovePartsBlocking(casePrefab, casePrefab.reservoirSlots[slotIdx], casePrefab.reservoirSlots[slotIdx]);
        int gpuLimit = casePrefab.reservoirSlots[slotIdx].m_restrictGPULength;
        if (gpuLimit > 0)
        {
            FilterParts(x =>
            {
                if (x.m_type == PartDesc.Type.GPU || x.m_type == PartDesc.Type.WATER_COOLED_GPU)
                {
                    PartDescGPU gpu = x as PartDescGPU;
                    return gpu.m_length <= gpuLimit;
                }
                return true;
            });
        }
    }

    /// <summary>
    /// Sets default pipe, connector and coolant ids from the pool, then builds the loop list in
    /// order: reservoir, radiator, optional CPU block, then any water-cooled GPUs. Returns whether
    /// InstallCustomWaterCooling accepted the loop.
    /// </summary>
    public static bool FinishLoop(ComputerSave comp, PartInstance reservoir, Case casePrefab, bool installCPU, bool swapGPUs)
    {
        // if we get here, waterwheel parts are available so we can assume the case has all the pipe connectors
        comp.defaultPipeId = GetPart(comp, PartDesc.Type.PIPES).GetPartId();
        comp.defaultPipeConnectorId = GetPart(comp, PartDesc.Type.PIPE_CONNECTORS).GetPartId();
        comp.defaultCoolantId = GetPart(comp, PartDesc.Type.PIPE_COOLANT).GetPartId();

        List<PartInstance> loop = new List<PartInstance>() { reservoir, GetPart(comp, PartDesc.Type.RADIATOR) };
        if (installCPU)
            loop.Add(GetPart(comp, PartDesc.Type.CPU_BLOCK));

        if (swapGPUs)
            SwapGPUsForWaterCooled(comp, loop);

        return comp.InstallCustomWaterCooling(loop, casePrefab);
    }

    /// <summary>
    /// Returns a part already set on the save, such as one kept by GenerateRandomKeep, instead of
    /// picking a new one.
    /// </summary>
    public static PartInstance GetPartOrCurrentIfInstalled(ComputerSave forComputer, PartDesc.Type type)
    {
        PartInstance savedPart = forComputer.GetPart(type);
        if (savedPart != null)
            return savedPart;
        return GetPart(forComputer, type);
    }

    public static PartInstance GetPart(ComputerSave forComputer, PartDesc.Type type)
    {
        return GetPart(forComputer, type, s_currentParts);
    }

    /// <summary>
    /// failReason ends up holding whatever the last evaluated candidate reported, and only matters
    /// when nothing fits. With more than three fits, parts sharing the lowest or highest quality
    /// are dropped. Example: qualities 1,2,2,3,5 leave 2,2,3, while 1,1,5,5 leave nothing, so all
    /// four are kept. The rest are ordered by usage count, highest first, before the slope pick.
    /// </summary>
    static PartInstance GetPart(ComputerSave forComputer, PartDesc.Type type, PartDesc[] candidates)
    {
        string failReason = "";
        PartDesc[] parts = candidates.Where(x => (x.m_type == type && x.GetCompatiblity(forComputer, out failReason) == Compatibility.COMPATIBLE)).ToArray();

        if (parts.Length == 0)
        {
            Job.LogPCOrJobWarningFormat(false, "Can't fit any {0} to random computer because {1}", type, failReason);
            return null;
        }

        PartDesc selectedPart;
        if (parts.Length > 3)
        {
            // Because candidates keep the pool's ascending order, the first and last entries hold
            // the minimum and maximum quality.
            float minQuality = parts[0].GetQuality();
            float maxQuality = parts[parts.Length - 1].GetQuality();

            PartDesc[] middleParts = parts.Where(x => x.GetQuality() > minQuality && x.GetQuality() < maxQuality).ToArray();
            if (middleParts.Any())
                parts = middleParts;

            selectedPart = parts.OrderByDescending(x => partOcurrences.ContainsKey(x) ? partOcurrences[x] : 0).ChooseRandomSlope(10f);
        }
        else
            selectedPart = parts.ChooseRandom();

        return new PartInstance(selectedPart.m_id);
    }

    /// <summary>
    /// Ascending pool order makes the last compatible match the highest-quality one.
    /// </summary>
    public static PartInstance GetBestPart(ComputerSave forComputer, PartDesc.Type type)
    {
        string idontcarewhy = null;
        PartDesc[] parts = s_currentParts.Where(x => (x.m_type == type && x.GetCompatiblity(forComputer, out idontcarewhy) == Compatibility.COMPATIBLE)).ToArray();

        if (parts.Length == 0)
        {
            Job.LogPCOrJobWarningFormat(false, "Can't fit any " + type + " to random computer");
            return null;
        }

        return new PartInstance(parts.Last().m_id);
    }

    /// <summary>
    /// Uses the largest height limit across all reservoir slots, where 0 means no limit. Example:
    /// slots limited to 0 and 150 give 150, and reservoirs up to 150 tall qualify even though
    /// InstallReservoir may later pick the other slot.
    /// </summary>
    public static PartInstance GetReservoir(ComputerSave forComputer, Case casePrefab)
    {
        if (casePrefab.reservoirSlots.Length == 0)
            return null;

        float maxHeight = casePrefab.reservoirSlots.Max(x => x.m_reservoirMaxHeight);

        return GetPart(forComputer, PartDesc.Type.RESERVOIR, s_currentParts.Where(x => x.m_type == PartDesc.Type.RESERVOIR && (maxHeight == 0 || (x as PartDescReservoir).m_height <= maxHeight)).ToArray());
    }

    /// <summary>
    /// Picks uniformly among same-type parts of strictly higher quality, without a compatibility
    /// check; returns null if none exists.
    /// </summary>
    public static PartInstance Upgrade(PartInstance part)
    {
        float oldQuality = part.GetPart().GetQuality();
        PartDesc.Type type = part.GetPart().m_type;
        return Change(part, (x) => x.m_type == type && x.GetQuality() > oldQuality);
    }

    /// <summary>
    /// Mirror of Upgrade for strictly lower quality.
    /// </summary>
    public static PartInstance Downgrade(PartInstance part)
    {
        float oldQuality = part.GetPart().GetQuality();
        PartDesc.Type type = part.GetPart().m_type;
        return Change(part, (x) => x.m_type == type && x.GetQuality() < oldQuality);
    }

    static PartInstance Change(PartInstance part, Func<PartDesc, bool> predicate)
    {
        var parts = s_currentParts.Where(predicate).ToArray();
        if (parts.Length == 0)
        {
            Job.LogPCOrJobWarningFormat(false, "Can't fit any part to random computer");
            return null;
        }

        PartDesc selectedPart = parts[UnityEngine.Random.Range(0, parts.Length)];
        return new PartInstance(selectedPart.m_id);
    }

    /// <summary>
    /// Because the pool is sorted ascending, this returns the lowest-quality part of the type that
    /// passes the predicate.
    /// </summary>
    public static PartInstance SelectFirst(PartInstance part, PartDesc.Type type, Func<PartDesc, bool> predicate)
    {
        var parts = s_currentParts.Where(x => x.m_type == type).Where(predicate).ToArray();
        if (parts.Length == 0)
        {
            Job.LogPCOrJobWarningFormat(false, "Can't fit any " + type + " to random computer");
            return null;
        }

        PartDesc selectedPart = parts.First();
        return new PartInstance(selectedPart.m_id);
    }

    /// <summary>
    /// Fills empty, unblocked case fan slots with random fitting case fans until the target count
    /// is used up. Save fan slots are indexed in parallel with the prefab's caseFanSlots.
    /// </summary>
    public static void UpgradeCooling(ComputerSave save)
    {
        // upgrade case fans
        if (save.caseID == null)
            return;
        Case casePrefab = (PartsDatabase.GetPrefab(save.caseID.GetPart())).GetComponent<Case>();
        Slot[] fanSlots = casePrefab.caseFanSlots;
        Slot[] radiatorSlots = casePrefab.radiatorSlots;
        // The integer Range excludes its upper bound. Example: 4 fan slots give a target of 1 to 3
        // fans.
        int numFansToUpgrade = UnityEngine.Random.Range(1, fanSlots.Length);

        // Computed once so the blocker lookups in the loop reuse it.
        var prefabSlots = save.SlotPairs(casePrefab).ToArray();
        
        for (int i = 0; i < fanSlots.Length; ++i)
        {
            bool blocked = false;
            if (save.caseFanSlots[i] != null)
                blocked = true;
            else
            {
                foreach(var blocker in fanSlots[i].blockedBy)
                {
                    Slot s = blocker as Slot;
                    if(s != null && save.GetPartForPrefabSlot(s, casePrefab, prefabSlots) != null)
                    {
                        blocked = true;
                        break;
                    }
                }
            }
            
            if (!blocked)
            {
                PartDesc selectedFan = s_currentParts.Where(x => x.m_type == PartDesc.Type.CASE_FAN && fanSlots[i].CanInstallFanOrRadiator(casePrefab, x as PartDescCooler, radiatorSlots)).ChooseRandom();
                if (selectedFan != null)
                {
                    save.caseFanSlots[i] = new PartInstance(selectedFan.m_id);
                    --numFansToUpgrade;
                    if (numFansToUpgrade == 0)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Tries to upgrade the save in place first. Otherwise it builds the best possible rig, narrows
    /// the pool to it, upgrades that, and replaces the caller's save through ref. Returns false
    /// only when no best rig can be built.
    /// </summary>
    public static bool UpgradeToRun(ref ComputerSave save, ProgramRequirementsDesc d)
    {
        if (InternalUpgradeToRun(save, d))
            return true;

        ComputerSave bestRig = BuildBestPossibleRig();
        if (bestRig == null)
            return false;
        // BuildBestPossibleRig has already reset the pool, so this narrows the full pool to parts
        // compatible with the new rig.
        FilterParts(bestRig);
        InternalUpgradeToRun(bestRig, d);
        save = bestRig;

        return true;
    }

    /// <summary>
    /// Compares Test() scores and swaps in the cheapest part that strictly beats the requirement. A
    /// SelectFirst miss sets the slot to null, which makes the final check return false.
    /// </summary>
    public static bool InternalUpgradeToRun(ComputerSave save, ProgramRequirementsDesc d)
    {
        if (save.cpuID != null && ((PartDescCPU)save.cpuID.GetPart()).Test() < d.m_cpu.Test())
        {
            save.cpuID = SelectFirst(save.cpuID, PartDesc.Type.CPU, (x) =>
            {
                return ((PartDescCPU)x).Test() > d.m_cpu.Test();
            });
        }

        if (save.pciSlots[0] != null)
        {
            PartDescGPU gpu = save.pciSlots[0].GetPart() as PartDescGPU;
            if (gpu.Test() < d.m_gpu.Test() || gpu.m_vramGb < d.m_gpu.m_vramGb)
            {
                save.pciSlots[0] = SelectFirst(save.pciSlots[0], PartDesc.Type.GPU, (x) =>
                {
                    return ((PartDescGPU)x).Test() > d.m_gpu.Test() && ((PartDescGPU)x).m_vramGb >= d.m_gpu.m_vramGb;
                });
            }
        }

        // Splits the requirement across the sticks. The first pass replaces slot 0 and the
        // occupied slots; if no stick qualifies, the second pass divides by every slot and fills
        // them all. Example: 16 needed with 2 of 4 slots filled asks for sticks above 8, then
        // above 4 across all 4 slots.
        if (save.GetRAM() < d.m_ram)
        {
            int filledRam = save.ramSlots.Count(x => x != null);
            for (int i = 0; i < 2; i++)
            {
                PartInstance ram = SelectFirst(save.ramSlots[0], PartDesc.Type.RAM, (x) =>
                {
                    return ((PartDescRAM)x).m_sizeGb > d.m_ram / filledRam;
                });
                if (ram != null)
                {
                    save.ramSlots[0] = ram;
                    for(int j = 1; j < save.ramSlots.Length; ++j)
                    {
                        if (i == 1 || save.ramSlots[j] != null) // only fill existing slots if it has to move to one stick only
                            save.ramSlots[j] = new PartInstance(ram.GetPartId());
                    }
                    break;
                }
                else
                    filledRam = save.ramSlots.Length;
            }
        }

        if (save.GetStorage() < d.m_storage)
        {
            // A single HDD strictly larger than the requirement replaces storage slot 0.
            save.storageSlots[0] = SelectFirst(save.ramSlots[0], PartDesc.Type.HDD, (x) =>
            {
                return ((PartDescStorage)x).m_sizeGb > d.m_storage;
            });
        }

        // Success means CPU, first GPU, first RAM stick and first drive are all present.
        return save.cpuID != null && save.pciSlots[0] != null && save.ramSlots[0] != null && save.storageSlots[0] != null;
    }

    //find the most powerful computer
    public static ComputerSave BuildBestPossibleRig()
    {
        // Walks CPUs from highest quality down. For each, it takes the best motherboard with a
        // matching socket and the best case accepting that board size; the first complete trio
        // wins. Other parts use GetBestPart, the case GPU flag gets no random roll, and null is
        // returned if no trio exists.
        UseAllAvailableParts();

        var cpus = s_currentParts.Where(x => x.m_type == PartDesc.Type.CPU).ToArray();
        for (int j = cpus.Length - 1; j >= 0; --j)
        {
            PartDescCPU bestCpu = (PartDescCPU)cpus[j];

            PartDescMotherboard bestCompatMb = s_currentParts.LastOrDefault(x => x.m_type == PartDesc.Type.MOTHERBOARD && (x as PartDescMotherboard).m_socket == bestCpu.m_socket) as PartDescMotherboard;
            if (bestCompatMb == null)
                continue;

            PartDesc bestComCas = s_currentParts.LastOrDefault(x => x.m_type == PartDesc.Type.CASE && (x as PartDescCase).m_motherboardTypes.Contains(bestCompatMb.m_size));
            if (bestComCas == null)
                continue;

            ComputerSave rig = new ComputerSave();
            rig.cpuID = new PartInstance(bestCpu.m_id);
            rig.motherboardID = new PartInstance(bestCompatMb.m_id);
            rig.caseID = new PartInstance(bestComCas.m_id);

            Case casePrefab = (PartsDatabase.GetPrefab(rig.caseID.GetPartId())).GetComponent<Case>();
            rig.gpuSlotsInCase = casePrefab.m_disallowMotherboardGPUSlots;
            rig.InitForCase(casePrefab);

            Motherboard motherboard = (PartsDatabase.GetPrefab(rig.motherboardID.GetPartId())).GetComponent<Motherboard>();
            rig.InitForMB(casePrefab, motherboard);

            rig.psuID = GetBestPart(rig, PartDesc.Type.PSU);

            rig.cpuCoolerID = GetBestPart(rig, PartDesc.Type.AIR_COOLER);

            rig.pciSlots[0] = GetBestPart(rig, PartDesc.Type.GPU);

            rig.storageSlots[0] = GetBestPart(rig, PartDesc.Type.HDD);

            rig.ramSlots[0] = GetBestPart(rig, PartDesc.Type.RAM);

            rig.thermalPasteApplied = true;
            return rig;
        }

        return null;
    }

    /// <summary>
    /// Counts how often each part description appears in a validated computer; GetPart uses these
    /// counts to order its candidates.
    /// </summary>
    static void SaveOcurrences(ComputerSave start)
    {
        PartInstance[] parts = start.GetAllParts().ToArray();
        for (int i = 0; i < parts.Length; i++)
            if (!partOcurrences.ContainsKey(parts[i].GetPart())) partOcurrences.Add(parts[i].GetPart(), 1);
            else partOcurrences[parts[i].GetPart()]++;
    }

    /// <summary>
    /// Lives for the whole program and is never cleared here, so counts build up across every
    /// Generate call.
    /// </summary>
    static Dictionary<PartDesc, int> partOcurrences = new Dictionary<PartDesc, int>();

    #endregion GENERATE_METHODS
}
