/*
 * Swaps the peripheral in one slot, using the inventory as a picker. The first entry opens an
 * InventoryState for the slot's shop category. On later entries, an item left in ctrl.selectedItem
 * is swapped into the slot; otherwise the state simply goes back.
 */
using UnityEngine;

public class SwapPeripheralState : State
{
    private PeripheralSlot m_slot;

    public SwapPeripheralState(PeripheralSlot forSlot)
    {
        m_slot = forSlot;
        m_showInventory = true;

        // Clears any leftover selection, so the first entry opens the inventory instead of
        // swapping.
        ctrl.selectedItem = null;
    }

    bool m_showInventory;

    public override void Tick()
    {
    }

    public override PCBS.GameState GetState()
    {
        return PCBS.GameState.SwapPeripheralState;
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        var selectedItem = ctrl.selectedItem;
        if (selectedItem != null)
        {
            m_slot.SwapPerif(selectedItem);
            ctrl.selectedItem = null;
            ctrl.GoToPreviousState();
        }
        else if (m_showInventory)
        {
            GoToInventory();
            // Cleared so that returning from the inventory without a pick goes back instead of
            // reopening it.
            m_showInventory = false;
        }
        else
        {
            ctrl.GoToPreviousState();
        }
    }

    private void GoToInventory()
    {
        ctrl.SetCurrentState(new InventoryState(category: m_slot.ShopCategory, forPeripheralSlot: m_slot));
    }
}
