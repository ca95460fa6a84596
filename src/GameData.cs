/*
 * Shared game-wide declarations: enums for game mode, shutdown causes, part fit, case parts, board
 * form factors, CPU sockets, floors and LED effects; a static bag of heat-model tuning values; a
 * camera lookout struct; and the interfaces that workshop objects implement. These include
 * importing properties from HTML table rows, lighting integration, world interaction and
 * selection, blocking, reviews, email and pins. Nothing here holds behaviour, so changes to enum
 * order or interface signatures affect every implementer and caller.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Passed as errorStack so an importer can build its error context string only when it actually
/// needs to report something.
/// </summary>
public delegate string GetString();
public interface HTMLTableReadable
{
    /// <summary>
    /// Called once per name/value pair read from a table row; the bool result is the implementer's
    /// answer for that pair.
    /// </summary>
    bool ImportProp(string name, string value, GetString errorStack);
}

public enum GameMode
{
    /// <summary>
    /// Pinned to 0, which is the default of an unassigned enum field, so a fresh GameMode reads
    /// NOT_SET; WorkshopController and WorkshopDoor poll each frame until it changes.
    /// </summary>
    NOT_SET = 0,
    CAREER,
    FREEBUILD,
    HOW_TO_BUILD_A_PC,
    DLC_ESPORTS,
    DLC_ITSUPPORT
}

public enum EmergencyShutdownReason
{
    /// <summary>
    /// First member, so default(EmergencyShutdownReason) is NO_SHUTDOWN.
    /// </summary>
    NO_SHUTDOWN,
    WATTAGE,
    CPU_HEAT,
    GPU_HEAT,
    CPU_UNDER_VOLTAGE,
    GPU_UNDER_VOLTAGE,
    RAM_UNDER_VOLTAGE,
}

public enum Compatibility
{
    COMPATIBLE,
    INCOMPATIBLE,
    WONT_FIT
}

public enum CasePartName
{
    None,
    SidePanel,
    FrontPanel,
    BackPanel,
    TopPanel,
    Panel,
    PSUMount,
    DustFilter,
    PCICover,
    FanCover,
    BayCover,
    DriveBay,
    PCILock,
    BeautyPanel,
    ControlPanel,
    PSUShroud,
    PSUCradle,
    Grid,
    Handle,
    GPUSupport,
    FanHub,
}

public enum MotherboardType
{
    UNSPECIFIED,
    MINI_ITX,
    MICRO_ATX,
    S_ATX,
    E_ATX,
    XL_ATX,
    MINI_DTX,
    SSI_EEB,
    SSI_CEB,
	INTEL_NUC,
    INTEL_MINI_STX,
}

public enum CpuSocket
{
    UNSPECIFIED,

    AM3_PLUS,
    AM4,

    FM2,
    FM2_PLUS,

    // intel
    LGA_1151_COFFEE,
    LGA_1151_KABY,
    LGA_1151_SKY,

    LGA_2011_V3,

    // Enthusiast
    LGA_2066,
    TR4,
    sTRX4,

    LGA_1200,

    /// <summary>
    /// Counts the sockets above it including UNSPECIFIED, so it is 13 here; inserting a socket
    /// anywhere before it shifts every later numeric value.
    /// </summary>
    COUNT
}

public enum FloorMaterial
{
    Workshop, Wood, Grass
}

public enum LEDEffect
{
    STATIC,
    BREATHE,
    RAINBOW,
    FLASH,
    RAMP,
    /// <summary>
    /// Equals the number of effects above it (5), usable as a loop bound or array size.
    /// </summary>
    COUNT
}

/// <summary>
/// Mutable globals with no initializers, so every value is 0 until something assigns it; all heat
/// code reads the same copies.
/// </summary>
public static class HeatConstants
{
    public static int s_systemWattage;
    public static float s_roomTemperature;
    public static float s_cpuWattStartScale;
    public static float s_cpuWattStartCelsius;
    public static float s_cpuWattToIdleCelsius;
    public static float s_cpuWattToCelsius;
    public static float s_maxCPUCoolingFactorToIdle;
    public static float s_fanBaseCooling;
    public static float s_fanAirFlowToCPUCoolingFactor;
    public static float s_gpuWattToIdleCelsius;
    public static float s_gpuWattToCelsius;
    public static float s_psuIdleTemp;
    public static float s_psuLoadTemp;
    public static float s_componentHeatToCaseHeat;
    public static float s_noThermalPasteFactor;
    public static float s_fanAirFlowToCaseCoolingFactor;
    public static float s_caseTempFeedbackThreshold;
    public static float s_caseTempFeedbackFactor;
    public static float s_waterCoolingBonus;
    public static float s_customWaterCoolingBonus;
}

/// <summary>
/// Serializable so Unity can show and store the struct inside component fields in the inspector.
/// </summary>
[System.Serializable]
public struct LookoutSettings
{
    public Camera   camera;
    public float    transitionDuration;
    public bool     allowInventory;
}

public interface IRealIlluminationImpl
{
    RealIllumination.ID GetID();

    void                OnAwake();
    void                OnDestroy();
    void                OnUpdate();
    void                ShowComputer(ComputerSim sim);

    void                OnStartComputer(ComputerSim sim);
    void                OnStopComputer(ComputerSim sim);
    void                OnChangeConfig(ComputerSim sim);

    void                ShowKeyCategories(params string[] categories);

    // This returns false iff the controller doesn't exist
    bool IsAvailable();

    bool IsActive();
    void SetActive(bool v);
}

public interface IBadgedApp
{
    bool NeedsBadge();
}

public interface IInteractable
{
    int GetPriority();
    bool IsActive();

    /// <summary>
    /// Two interaction queries: the state-specific one under its own name and the general one;
    /// implementers supply both.
    /// </summary>
    List<WorldInteraction> GetInteractionsForWOCState();
    List<WorldInteraction> GetInteractions();
    void SetSelected(bool selected);
    void SetHighlighted(bool highlighted);
    bool WhileSelected();
    bool AvailableForSelection();
    void OnMouseWheel(float dir);
}

public interface ISelectable
{
    void SetSelected(bool selected, bool showBlockingState);
    void SetHighlighted(bool highlighted);
}

public interface IInstallingState
{
    void SetInstalling(bool installed);
}

public interface IBlocker
{
    /// <summary>
    /// Asked per slot, so one blocker can block some slots and not others.
    /// </summary>
    bool IsBlocking(Slot checkingFor);
    void ShowBlocking(bool on);
}

public interface IFilterPropsOwner
{
    List<string> GetFilterProps();
}

public interface IReview
{
    float GetStars();
    int GetDay();
    string GetReview();
    string GetFrom();
    int GetAvatarId();
}

public interface IEmail
{
    // Content
    string GetFrom();
    string GetSubject();
    string GetBody();
    Sprite GetIcon();

    // Meta
    int GetCreationDay();
    /// <summary>
    /// Creation is kept both as a day number and as a long time value; GetCreationDay alone is an
    /// int.
    /// </summary>
    long GetCreationTime();
    // State checks
    bool IsUnread();
    bool ShowInInbox();

    void UpdateCompletion();
    // Actions
    string GetPositiveAction();
    string GetNegativeAction();
    void OnPositiveAction();
    void OnNegativeAction();
    void OnRead();
}

public interface IPin
{
    string GetUIName();
    void TogglePin();
    bool IsOpen();
    bool IsAnimating();
    void PopOpen();
    void ReplaceBlocker(Slot oldSlot, Slot newSlot);
}
