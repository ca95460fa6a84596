/*
 * Toggles the motherboard of the case the button sits in, turning a running PC off and a stopped
 * one on; with no case or motherboard a press does nothing.
 */
using cakeslice;
using UnityEngine;

// The case's power button.
public class PowerButton : MonoBehaviour, ISelectable
{
    public void Press()
    {
        Case c = GetComponentInParent<Case>();
        Motherboard mb = c ? c.GetMotherboard() : null;
        if (!mb)
        {
            return;
        }
        if (mb.GetComputerRunning())
        {
            mb.TurnOff();
        }
        else
        {
            mb.TurnOn();
        }
    }

    public void SetHighlighted(bool highlighted)
    {
        CBlocker.Highlight(gameObject, highlighted, CustomOutline.REMOVABLE);
    }

    public void SetSelected(bool selected, bool showBlockingState)
    {
        SetHighlighted(selected);
    }
}
