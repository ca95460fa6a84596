/*
 * Shows the inventory screen as a game state, either for a case being worked on or for a
 * peripheral slot with a preset shop category. On entry it pauses the game, adds parts for the
 * case's empty removable slots to the career inventory, opens the inventory UI and anchors cursor
 * gravity to its canvas. On exit it removes sub-part items from the inventory, clears cursor
 * gravity, unpauses and hides the UI. While a case is set, Tick lets a keyboard-and-mouse player
 * jump straight back to the case with the disassembly or cabling key.
 */
using System.Linq;
using PCBS;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class InventoryState : State
{
	private Case m_forCase;
	private PeripheralSlot m_forPeripheralSlot;
	private Inventory m_inventory;
	/// <summary>
	/// None means no category is forced when the inventory opens; only the peripheral-slot
	/// constructor sets a real one.
	/// </summary>
	private PartDesc.ShopCategory m_forCategory = PartDesc.ShopCategory.None;
	public InventoryState(Case forCase = null)
	{
		m_forCase = forCase;
	}

	public InventoryState(PartDesc.ShopCategory category, PeripheralSlot forPeripheralSlot)
	{
		m_forCategory = category;
		m_forPeripheralSlot = forPeripheralSlot;
	}

	public override GameState GetState()
	{
		return GameState.InventoryState;
	}

	public override void Tick()
	{
		ctrl.ShowWaitingTutorial();
		InputModule.SetCursorVisible(true);
		if (m_forCase != null && UnityExt.GameHasFocus())
		{
			if (PCBSInput.m_inputMode == PCBSInput.Mode.KM)
			{
				if (PCBSInput.m_disassemblyMode.IsDown() || PCBSInput.m_cablingMode.IsDown())
				{
					// The flag is set before going back so the previous working state knows which
					// key was pressed; it is true only when the cabling key is down.
					WorkingOnComputerState.s_switchToCabling = PCBSInput.m_cablingMode.IsDown();
					ctrl.GoToPreviousState();
				}
			}
		}
	}

	public override void OnStateEnter()
	{
		m_inventory = WorkshopUI.m_inventory;

		RealIllumination.ShowKeyCategories("Default");
		if (m_forCase != null)
			GenerateCasePartsInInventory();
		ctrl.PauseGame();
		m_inventory.ShowInventory(m_forCase, m_forPeripheralSlot);
		// Applied after ShowInventory so the requested category selects a tab on the inventory
		// that was just opened.
		if (m_forCategory != PartDesc.ShopCategory.None)
			m_inventory.SetCategory(m_forCategory);
		CheckForAviableTutorials();
        var canvas = m_inventory.GetComponentInParent<Canvas>();
        InputModule.s_cursorGravity.SetGravityRoot(canvas);
	}

	private void CheckForAviableTutorials()
	{
		if (CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.WaterShop))
			GameController.Get().ShowTutorial(GameTutorial.CWC_INVENTORY);
		if (CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.PeripheralShop) && WorkshopManager.IsSwapActive)
			GameController.Get().ShowTutorial(GameTutorial.PERIPHERALS_INVENTORY);
	}

	public override void OnStateExit()
	{
		RemoveCasePartsFromInventory();
        InputModule.s_cursorGravity.SetGravityRoot(null);
        ctrl.UnpauseGame();
        m_inventory.HideInventory();
    }

	private void GenerateCasePartsInInventory()
	{
		if (m_forCase == null) return;
		ComputerSave save = m_forCase.m_computer;
		PartInstance caseID = save.caseID;
		Case prefabCase = PartsDatabase.GetPrefab(save.caseID.GetPartId()).GetComponent<Case>();
		// Each of the three slot groups pairs the saved per-slot flags with the prefab's slot
		// array by index.
		GenerateCasePartsInInventory(caseID, save.miscCaseSlots, prefabCase.miscSlots);
		GenerateCasePartsInInventory(caseID, save.casePciCovers, prefabCase.pciCoverSlots);
		GenerateCasePartsInInventory(caseID, save.optionalCaseSlots, prefabCase.optionalSlots);
	}

	private void GenerateCasePartsInInventory(PartInstance caseID, bool[] saveSlots, Slot[] slots)
	{
		// The bound is the shorter array, so a save with 4 flags against a prefab with 6 slots
		// checks only indices 0 to 3.
		for (int i = 0; i < Mathf.Min(saveSlots.Length, slots.Length); i++)
		{
			if (!saveSlots[i] && !slots[i].leaveAttachedWhenRemoved)
			{
				// The generated part id is the case's part id, a slash, then the slot's part type;
				// the new flag is copied from the case.
				var generatedPart = new PartInstance(caseID.GetPartId() + "/" + slots[i].partType);
				if (caseID.IsNew()) generatedPart.SetNew();
				CareerStatus.Get().AddItemToInventory(generatedPart);
			}
		}
	}

	private void RemoveCasePartsFromInventory()
	{
		// ToArray snapshots the matches first, so removing items does not alter the sequence being
		// enumerated.
		PartInstance[] partsToRemove = CareerStatus.Get().GetInventory().Where(x => x.GetPart().m_subPart != null).ToArray();
		foreach(var instance in partsToRemove)
		{
			CareerStatus.Get().RemoveItemFromInventory(instance);
		}
	}
}
