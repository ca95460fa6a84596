/*
 * Base for job objectives: Create turns an ObjectiveDesc row into the subclass for its Type, and
 * each subclass implements TestSatisifiedBy and GetTagContents. The job calls UpdateSatisifiedBy
 * to test a computer save, and the result is cached for IsSatisified. The virtual hooks let
 * subclasses condition random start and finish computers, unlock parts and tick. Two static lists
 * decide which types a diagnose objective hides and which must start unmet, and both skip
 * objectives already marked hidden. GetObjectUIVisibility combines those checks with a debug flag
 * and the active DLC to pick how the UI shows an objective.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElraTor;
using UnityEngine;

// One goal of a job, made from an ObjectiveDesc row; the subclass for each Type does the checking.
[Serializable]
public abstract class Objective
{
    /// <summary>
    /// Every value has a case in Create; a value added without one makes Create log an error and
    /// return null.
    /// </summary>
    public enum Type
    {
        BOOT_TO_OS,
        RETURN_PC,
        TIME_LIMIT,
        RUN_SCAN,
        DIAGNOSE,
        CLEAN,
        BENCHMARK_SCORE,
        RUN_BENCHMARK,
        USE_BRAND,
        UPGRADE_PART,
        STORAGE,
        SPEND_LESS_THAN,
        REPLACE_PART,
        RAM,
        OVERCLOCK_CPU,
        OVERCLOCK_GPU,
        OPEN_CASE,
        INSTALL_PART,
        INSTALL_LIGHTS,
        CAN_RUN,
        CAN_PLAY,
        APPLY_THERMAL_PASTE,
        ALL_NEW_PARTS,
        CWC_CPU,
        CWC_GPU,
        CWC_CPU_AND_GPU,
        CABLES,
        CASE_TEMP,
        DOUBLE_GPU,
        DOUBLE_GPU_READY_CASE,
        LOOP_COLOUR,
        MEET_BUDGET,
        NO_THERMAL_THROTTLE,
        REPLACE_COOLANT,
        STABLE,
        ESPORTS_AT_LEAST_ONE_COLOURED_CABLE,
        ESPORTS_DLC_X_BRAND_PARTS,
        ESPORTS_DLC_CLEAN_LIQUID,
        ESPORTS_DLC_MUST_BE_SAT,
        ESPORTS_DLC_SIT_NEXT_TO,
        ESPORTS_DLC_COOLANT_COLOUR,
        ESPORTS_DLC_HAS_SPECIFIC_PERIPHERAL,
        ESPORTS_DLC_INSTALL_PIPES,
        ESPORTS_DLC_INSTALL_SPECIFIC_PART,
        ESPORTS_DLC_INSTALLED_AND_PLAYABLE,
        ESPORTS_DLC_LIGHTING_EFFECT,
        ESPORTS_DLC_NO_LIGHTS,
        ESPORTS_DLC_CHANGE_LIGHTS,
        ESPORTS_DLC_OVERCLOCK_CPU_MAX_PERCENT,
        ESPORTS_DLC_OVERCLOCK_GPU_MAX_PERCENT,
        ESPORTS_DLC_PC_ON_STAGE,
        ESPORTS_DLC_PART_MUST_BE_BRAND,
        ESPORTS_DLC_REPLACE_MISSING_PART,
        ESPORTS_DLC_REPLACE_PERIPHERAL,
        ESPORTS_DLC_RUN_OCCT_WITHOUT_THROTTLE,
        ESPORTS_DLC_SPEND_MORE_THAN,
        ITSUPPORT_INSTALL_HDD_SPEED,
        ITSUPPORT_INSTALL_PSU_WATTS,
        ITSUPPORT_INSTALL_RGB_PART,
        ITSUPPORT_INSTALL_RANDOM_PART_OF_TYPE,
        ITSUPPORT_MISSING_CABLES,
        ITSUPPORT_PRINTER,
        ITSUPPORT_RUN_DISC_DEFRAG,
        ITSUPPORT_RUN_DISC_SCAN,
        ITSUPPORT_RUN_NETWORK_ANALYSE,
        ITSUPPORT_RUN_REFORMAT,
        ITSUPPORT_SET_PC_BOOT_AUDIO,
        ITSUPPORT_SET_PART_RGB_VALUE,
        ITSUPPORT_DLC_UNINSTALL_SOFTWARE,
        ITSUPPORT_INSTALL_WALLPAPER
    }

    /// <summary>
    /// Returned by GetObjectUIVisibility: the two Diagnose values are for types a diagnose
    /// objective hides, and the others are for regular and hidden objectives.
    /// </summary>
    public enum ObjectiveVisibilty
    {
        ShowAsVisible,
        ShowAsVisibleButOptional,
        DoNotShow,
        DiagnoseSubObjectiveHidden,
        DiagnoseSubObjectiveVisible
    }

    // Repair tasks that a diagnose objective keeps to itself: the player has to find them.
    private static readonly Type[] s_hiddenByDiagnose = { Type.REPLACE_PART, Type.RUN_SCAN, Type.CLEAN, Type.REPLACE_COOLANT, Type.APPLY_THERMAL_PASTE,
        Type.ESPORTS_DLC_REPLACE_MISSING_PART, Type.ITSUPPORT_RUN_DISC_SCAN, Type.ITSUPPORT_RUN_DISC_DEFRAG, Type.ITSUPPORT_RUN_NETWORK_ANALYSE,
        Type.ITSUPPORT_DLC_UNINSTALL_SOFTWARE, Type.ITSUPPORT_MISSING_CABLES };

    // Goals that random generation sets up unmet; a job whose start PC already meets one is thrown away.
    private static readonly Type[] s_mustStartIncomplete = { Type.RUN_SCAN, Type.CLEAN, Type.BENCHMARK_SCORE, Type.UPGRADE_PART, Type.STORAGE,
        Type.REPLACE_PART, Type.RAM, Type.OVERCLOCK_CPU, Type.OVERCLOCK_GPU, Type.INSTALL_PART, Type.CAN_RUN, Type.CAN_PLAY, Type.CWC_CPU,
        Type.CWC_GPU, Type.CWC_CPU_AND_GPU, Type.DOUBLE_GPU, Type.REPLACE_COOLANT };

    protected ObjectiveDesc m_desc;
    protected Type m_type;
    /// <summary>
    /// Set only through SetHidden in this class; once set, the objective drops out of both
    /// static-list checks.
    /// </summary>
    protected bool m_hidden;
    /// <summary>
    /// Either this flag or a subclass's TestInvalid makes IsInvalid true.
    /// </summary>
    protected bool m_invalid;
    /// <summary>
    /// Last result of UpdateSatisifiedBy; it stays false until that method first runs.
    /// </summary>
    private bool m_satisfied;
    /// <summary>
    /// Each objective gets its own instances at construction, and this class never reassigns them.
    /// </summary>
    private EsportsObjective m_esportsObjective = new EsportsObjective();
    private ITSupportObjective m_itSupportObjective = new ITSupportObjective();

    protected Objective(ObjectiveDesc desc)
    {
        m_desc = desc;
        m_type = desc.m_type;
    }

    public static Objective Create(ObjectiveDesc desc, Job job)
    {
        // A null row is logged and yields null, so callers of Create must handle a null objective.
        if (desc == null)
        {
            Debug.LogError("Objective.Create: no objective description");
            return null;
        }
        switch (desc.m_type)
        {
            case Type.BOOT_TO_OS: return new BootToOSObjective(desc, job);
            case Type.RETURN_PC: return new ReturnPCObjective(desc, job);
            case Type.TIME_LIMIT: return new TimeLimitObjective(desc, job);
            case Type.RUN_SCAN: return new RunScanObjective(desc, job);
            case Type.DIAGNOSE: return new DiagnoseObjective(desc, job);
            case Type.CLEAN: return new CleanObjective(desc, job);
            case Type.BENCHMARK_SCORE: return new BenchmarkScoreObjective(desc, job);
            case Type.RUN_BENCHMARK: return new RunBenchmarkObjective(desc, job);
            case Type.USE_BRAND: return new UseBrandObjective(desc, job);
            case Type.UPGRADE_PART: return new UpgradePartObjective(desc, job);
            case Type.STORAGE: return new StorageObjective(desc, job);
            case Type.SPEND_LESS_THAN: return new SpendLessThanObjective(desc, job);
            case Type.REPLACE_PART: return new ReplacePartObjective(desc, job);
            case Type.RAM: return new RamObjective(desc, job);
            // Several types share a class here (both overclock types, CAN_RUN with CAN_PLAY, the
            // three CWC types, the two max-percent types), so that class sees the exact type only
            // through m_type.
            case Type.OVERCLOCK_CPU:
            case Type.OVERCLOCK_GPU: return new OverclockObjective(desc, job);
            case Type.OPEN_CASE: return new OpenCaseObjective(desc, job);
            case Type.INSTALL_PART: return new InstallPartObjective(desc, job);
            case Type.INSTALL_LIGHTS: return new InstallLightsObjective(desc, job);
            case Type.CAN_RUN:
            case Type.CAN_PLAY: return new CanPlayObjective(desc, job);
            case Type.CWC_CPU:
            case Type.CWC_GPU:
            case Type.CWC_CPU_AND_GPU: return new CustomWaterCooledCPUObjective(desc, job);
            case Type.CABLES: return new CablesObjective(desc, job);
            case Type.CASE_TEMP: return new CaseTempObjective(desc, job);
            case Type.DOUBLE_GPU: return new DoubleGPUObjective(desc, job);
            case Type.DOUBLE_GPU_READY_CASE: return new DoubleGPUReadyCaseObjective(desc, job);
            case Type.LOOP_COLOUR: return new LoopColourObjective(desc, job);
            case Type.MEET_BUDGET: return new MeetBudgetObjective(desc, job);
            case Type.NO_THERMAL_THROTTLE: return new NoThermalThrottleObjective(desc, job);
            case Type.REPLACE_COOLANT: return new ReplaceCoolantObjective(desc, job);
            case Type.STABLE: return new StableObjective(desc, job);
            case Type.ESPORTS_AT_LEAST_ONE_COLOURED_CABLE: return new EsportsAtLeastOneColouredCable(desc, job);
            case Type.ESPORTS_DLC_X_BRAND_PARTS: return new EsportsAtLeastXBrandPartsObjective(desc, job);
            case Type.ESPORTS_DLC_CLEAN_LIQUID: return new EsportsCleanLiquidObjective(desc, job);
            case Type.ESPORTS_DLC_MUST_BE_SAT: return new EsportsCompetitorMustBeSatObjective(desc, job);
            case Type.ESPORTS_DLC_SIT_NEXT_TO: return new EsportsCompetitorSitNextToObjective(desc, job);
            case Type.ESPORTS_DLC_COOLANT_COLOUR: return new EsportsCoolantColourObjective(desc, job);
            case Type.ESPORTS_DLC_HAS_SPECIFIC_PERIPHERAL: return new EsportsHasSpecificPeripheralObjective(desc, job);
            case Type.ESPORTS_DLC_INSTALL_PIPES: return new EsportsInstallPipesObjective(desc, job);
            case Type.ESPORTS_DLC_INSTALL_SPECIFIC_PART: return new EsportsInstallSpecificPartObjective(desc, job);
            case Type.ESPORTS_DLC_INSTALLED_AND_PLAYABLE: return new EsportsInstalledAndPlayableObjective(desc, job);
            case Type.ESPORTS_DLC_LIGHTING_EFFECT: return new EsportsLightEffectObjective(desc, job);
            case Type.ESPORTS_DLC_NO_LIGHTS: return new EsportsNoLightsObjective(desc, job);
            case Type.ESPORTS_DLC_CHANGE_LIGHTS: return new EsportsObjectiveChangeLights(desc, job);
            case Type.ESPORTS_DLC_OVERCLOCK_CPU_MAX_PERCENT:
            case Type.ESPORTS_DLC_OVERCLOCK_GPU_MAX_PERCENT: return new EsportsObjectiveOverclockPercentMaximum(desc, job);
            case Type.ESPORTS_DLC_PC_ON_STAGE: return new EsportsPCOnStageObjective(desc, job);
            case Type.ESPORTS_DLC_PART_MUST_BE_BRAND: return new EsportsPartMustBeBrandObjective(desc, job);
            case Type.ESPORTS_DLC_REPLACE_MISSING_PART: return new EsportsReplaceMissingPartObjective(desc, job);
            case Type.ESPORTS_DLC_REPLACE_PERIPHERAL: return new EsportsReplacePeripheralObjective(desc, job);
            case Type.ESPORTS_DLC_RUN_OCCT_WITHOUT_THROTTLE: return new EsportsRunOCCTWithoutThrottle(desc, job);
            case Type.ESPORTS_DLC_SPEND_MORE_THAN: return new EsportsSpendMoreThanObjective(desc, job);
            case Type.ITSUPPORT_INSTALL_HDD_SPEED: return new ITSupportInstallHddSpeedValueObjective(desc, job);
            case Type.ITSUPPORT_INSTALL_PSU_WATTS: return new ITSupportInstallPSUWattsValueObjective(desc, job);
            case Type.ITSUPPORT_INSTALL_RGB_PART: return new ITSupportInstallRGBPartObjective(desc, job);
            case Type.ITSUPPORT_INSTALL_RANDOM_PART_OF_TYPE: return new ITSupportInstallRandomPartOfType(desc, job);
            case Type.ITSUPPORT_MISSING_CABLES: return new ITSupportMissingCablesObjective(desc, job);
            case Type.ITSUPPORT_PRINTER: return new ITSupportPrinterObjective(desc, job);
            case Type.ITSUPPORT_RUN_DISC_DEFRAG: return new ITSupportRunDiscDefragObjective(desc, job);
            case Type.ITSUPPORT_RUN_DISC_SCAN: return new ITSupportRunDiscScanObjective(desc, job);
            case Type.ITSUPPORT_RUN_NETWORK_ANALYSE: return new ITSupportRunNetworkAnalyseObjective(desc, job);
            case Type.ITSUPPORT_RUN_REFORMAT: return new ITSupportRunReformatObjective(desc, job);
            case Type.ITSUPPORT_SET_PC_BOOT_AUDIO: return new ITSupportSetPCBootAudioObjective(desc, job);
            case Type.ITSUPPORT_SET_PART_RGB_VALUE: return new ITSupportSetPartRGBValue(desc, job);
            case Type.ITSUPPORT_DLC_UNINSTALL_SOFTWARE: return new ITSupportUninstallObjective(desc, job);
            case Type.ITSUPPORT_INSTALL_WALLPAPER: return new ITSupportWallpaperObjective(desc, job);
        }
        // Reached only for a value without a case; the log message names both the type and the row
        // id.
        Debug.LogErrorFormat("Objective.Create: no objective class for type {0} ({1})", desc.m_type, desc.m_id);
        return null;
    }

    /// <summary>
    /// Hides object.GetType with the objective's Type value; a call made through an object-typed
    /// reference still returns the runtime class instead.
    /// </summary>
    public new Type GetType()
    {
        return m_type;
    }

    public Type GetObjectiveType()
    {
        return m_type;
    }

    public string GetDescID()
    {
        return m_desc.m_id;
    }

    public EsportsObjective GetEsportsObjective()
    {
        return m_esportsObjective;
    }

    public ITSupportObjective GetITSupportObjective()
    {
        return m_itSupportObjective;
    }

    /// <summary>
    /// Each subclass decides, from the job and a computer save, whether the goal holds right now;
    /// UpdateSatisifiedBy is the caching wrapper around it.
    /// </summary>
    public abstract bool TestSatisifiedBy(Job job, ComputerSave save);

    public abstract string GetTagContents(Job job);

    // Tests the PC and keeps the answer for IsSatisified; a latching objective stays met once met.
    public bool UpdateSatisifiedBy(Job job, ComputerSave save)
    {
        // The old result counts only while LatchSatisfied is true, and the test runs on every call
        // because | does not short-circuit. Example: met before, latching, test false now gives
        // (true && true) | false, which stays true; without latching, (true && false) | false
        // turns false.
        m_satisfied = (m_satisfied && LatchSatisfied()) | TestSatisifiedBy(job, save);
        return m_satisfied;
    }

    public bool IsSatisified()
    {
        return m_satisfied;
    }

    /// <summary>
    /// Objectives that don't override this can become unmet again when the PC changes.
    /// </summary>
    public virtual bool LatchSatisfied()
    {
        return false;
    }

    public bool IsInvalid()
    {
        return m_invalid || TestInvalid();
    }

    public virtual bool TestInvalid()
    {
        return false;
    }

    public bool MustStartIncomplete()
    {
        // A hidden objective never counts, even when its type is in the list.
        return !m_hidden && s_mustStartIncomplete.Contains(m_type);
    }

    public bool IsHidden()
    {
        return m_hidden;
    }

    public void SetHidden()
    {
        m_hidden = true;
    }

    public bool IsObjectiveTypeHiddenByDiagnose()
    {
        return !m_hidden && s_hiddenByDiagnose.Contains(m_type);
    }

    /// <summary>
    /// Gives the same answer as IsObjectiveTypeHiddenByDiagnose; both check the type list, not
    /// whether the job has a diagnose objective.
    /// </summary>
    public bool IsHiddenByDiagnose()
    {
        return IsObjectiveTypeHiddenByDiagnose();
    }

    public ObjectiveVisibilty GetObjectUIVisibility(Job job)
    {
        // Checked first, so a diagnose sub-objective gets a Diagnose value whatever its other
        // settings; objectives with m_hidden set never take this branch, because the type check
        // excludes them.
        if (job.HasDiagnoseObjective() && IsObjectiveTypeHiddenByDiagnose())
        {
            return DebugVars.s_showHiddenObjectives ? ObjectiveVisibilty.DiagnoseSubObjectiveVisible : ObjectiveVisibilty.DiagnoseSubObjectiveHidden;
        }
        if (!m_hidden)
        {
            return ObjectiveVisibilty.ShowAsVisible;
        }
        // A hidden objective shows as optional when the debug flag is on, or in the esports DLC
        // when its esports data says not to hide it, or in the IT support DLC when easy mode asks
        // for hidden objectives; otherwise it gets DoNotShow.
        bool show = DebugVars.s_showHiddenObjectives;
        if (GameController.IsEsportsDLC())
        {
            show |= !m_esportsObjective.ShouldBeHiddenOnUI();
        }
        else if (GameController.IsITSupportDLC())
        {
            show |= SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.EasyModeData.ShowHiddenObjectives;
        }
        return show ? ObjectiveVisibilty.ShowAsVisibleButOptional : ObjectiveVisibilty.DoNotShow;
    }

    // The "Objectives/<TYPE>" term with the tag in slot 0, then the post text.
    public virtual string GetDescription(Job job)
    {
        // Example: a RAM objective whose tag is 16 builds the key Objectives/RAM, localizes it,
        // puts 16 into {0}, then appends the post text, which is empty by default.
        return string.Format(("Objectives/" + m_type).Localized(), GetTagContents(job)) + GetObjectivePostText(job);
    }

    public virtual string GetObjectivePostText(Job job)
    {
        return string.Empty;
    }

    public virtual string GetObjParam()
    {
        // The first Param cell, or an empty string when the row has none.
        return m_desc.m_params.FirstOrDefault() ?? string.Empty;
    }

    // The parameter this objective took, so that another objective of the same type takes a different one.
    public virtual string EliminateDupeParam()
    {
        // Null by default, which the case-insensitive comparison in ObjectiveDesc never matches
        // against a non-empty param, so such objectives reserve nothing.
        return null;
    }

    public virtual bool StartWaterCooled()
    {
        return false;
    }

    public virtual PartDesc.Type InstalledInferiorPart(ComputerSave save, Job job)
    {
        // The default returns the COUNT value rather than a real part type.
        return PartDesc.Type.COUNT;
    }

    /// <summary>
    /// The hooks from here down do nothing in this class; each subclass overrides only the steps it
    /// needs.
    /// </summary>
    public virtual void ConditionComputer(ComputerSave save)
    {
    }

    public virtual void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
    }

    public virtual void ConditionRandomComputerAfterOSInstall(Job job, ComputerSave start, ComputerSave finish)
    {
    }

    public virtual void DeriveRandomTarget(ComputerSave finish)
    {
    }

    public virtual void UnlockReplaceableParts(ComputerSave save)
    {
    }

    // Frees the job lock on the PC's parts of these types, so the player may swap them.
    protected void UnlockReplaceableParts(ComputerSave save, params PartDesc.Type[] types)
    {
        foreach (PartInstance part in save.GetAllParts())
        {
            // Null entries in the part list are skipped, and parts of other types keep their lock.
            if (part != null && types.Contains(part.GetPart().m_type))
            {
                part.UnlockJob();
            }
        }
    }

    public virtual void OnAccept(Job job)
    {
    }

    public virtual void FinaliseObjective()
    {
    }

    public virtual void FixForVersion(Job job, int version)
    {
    }

    public virtual void Tick()
    {
    }

    public virtual void DLC2CleanUpObjectiveAfterJob()
    {
    }

    // Up to count different types drawn at random from the part type names given.
    protected List<PartDesc.Type> ChooseRandomTypes(int count, List<string> types)
    {
        // Each name is parsed against PartDesc.s_typeNames before the draw, with the row id
        // supplied for error reports.
        return ChooseRandomTypes(count, types.Select(x => (PartDesc.Type)HTMLTableReader.GetEnumFromString(() => m_desc.m_id, PartDesc.s_typeNames, x)).ToArray());
    }

    protected List<PartDesc.Type> ChooseRandomTypes(int count, params PartDesc.Type[] types)
    {
        // Duplicates are removed first, and the loop also stops when the pool runs dry, so fewer
        // than count may come back. Example: count 3 from A, A and B builds a pool of just A and
        // B; count 0 returns an empty list.
        List<PartDesc.Type> pool = types.Distinct().ToList();
        List<PartDesc.Type> chosen = new List<PartDesc.Type>();
        while (chosen.Count < count && pool.Count > 0)
        {
            chosen.Add(pool.RemoveRandom());
        }
        return chosen;
    }
}
