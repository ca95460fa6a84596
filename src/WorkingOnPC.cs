/*
 * SetMode turns a mode into the panel's look. COMBO_DISASSEMBLY counts as disassembly, and any
 * mode other than disassembly, cabling or piping lights the assembly button. The current-item
 * label shows the cable type while cabling, the pipe type while piping and otherwise the selected
 * item's part, falling back to the localised inventory text. That label is hidden in disassembly,
 * and the secondary button appears only while piping.
 */
using UnityEngine;
using UnityEngine.UI;

// The bench UI: mode buttons, the current item (cable, pipe or part) with its secondary pipe-connector button, and the busy and no-space notes.
public class WorkingOnPC : MonoBehaviour
{
    public WorkingOnPCButton assemblyModeButton;
    public WorkingOnPCButton disassemblyModeButton;
    public WorkingOnPCButton cablingModeButton;
    public WorkingOnPCButton pipingModeButton;
    public WorkingOnPCButton powerOnButton;
    public Button currentItemButton;
    public Button secondaryItemButton;
    public GameObject busyWait;
    public HourglassUI busyProgress;
    public GameObject noSpaceWarning;

    public void SetMode(WorkingOnComputerState.Mode _mode)
    {
        bool disassembly = _mode == WorkingOnComputerState.Mode.DISASSEMBLY || _mode == WorkingOnComputerState.Mode.COMBO_DISASSEMBLY;
        bool cabling = _mode == WorkingOnComputerState.Mode.CABLING;
        bool piping = _mode == WorkingOnComputerState.Mode.PIPING;
        assemblyModeButton.SetOn(!disassembly && !cabling && !piping);
        disassemblyModeButton.SetOn(disassembly);
        cablingModeButton.SetOn(cabling);
        pipingModeButton.SetOn(piping);
        GameController gc = GameController.Get();
        PartDesc item = cabling ? gc.GetCableType() : piping ? gc.GetPipeType() : gc.selectedItem?.GetPart();
        currentItemButton.gameObject.SetActive(!disassembly);
        SetLabel(currentItemButton, item != null ? item.m_uiName : "Inventory/Inventory".Localized());
        secondaryItemButton.gameObject.SetActive(piping);
        // With no pipe connector type, the secondary label keeps its previous text.
        if (piping && gc.GetPipeConnectorType() != null)
        {
            SetLabel(secondaryItemButton, gc.GetPipeConnectorType().m_uiName);
        }
    }

    private static void SetLabel(Button _button, string _text)
    {
        // Inactive children are searched too, so a hidden label still gets its text.
        Text label = _button.GetComponentInChildren<Text>(true);
        if (label)
        {
            label.text = _text;
        }
    }
}
