/// <summary>
/// One-off events a save records, stored as bits that combine.
/// </summary>
[System.Flags]
public enum SaveGameFlags
{
    WelcomeNoteCreated = 1,
    EverInteractedWithInventoryPanelSwitcher = 2
}
