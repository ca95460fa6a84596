/*
 * Names the game's states, from None and UI through walking, inventory, monitor and browsing
 * states to the DLC and DLC2 states.
 */
namespace PCBS
{
    public enum GameState
    {
        None,
        UI,
        WalkingState,
        InventoryState,
        LookingAtMonitorState,
        WebBrowsingState,
        WorkingOnComputerStateBase,
        LookoutState,
        SwapPeripheralState,
        DLC_UsingPhoneState,
        DLC_ArenaState,
        DLC_UI_Onboarding,
        DLC2_GoingOffsiteState,
        DLC2_MothershipCustomisationState,
        DLC2_MothershipManifestState,
        DLC2_PlayerAnimation,
        DLC2_UsingPrinterState
    }
}
