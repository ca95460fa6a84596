/*
 * Runs the per-frame input of the workshop state in which the player works directly on a computer
 * case. Each HandleInput call first picks a Mode from the carried inventory item or the mode
 * hotkeys. It then raycasts from the cursor and keeps the first hit that FilterSelectable accepts
 * for that mode, and dispatches to one tick method that acts on the selection, often through a
 * long press that hands control to another controller state. OnStateEnter chooses the starting
 * mode from what the player brought back and wires the UI buttons and pin events, and OnStateExit
 * unwires them. In assembly modes, placeholder parts are spawned one slot per frame from a pending
 * queue, and m_caseOpen, recomputed by UpdateCaseOpen, limits what can be selected inside a closed
 * case.
 */
using System;
using System.Collections.Generic;
using cakeslice;
using ElraTor;
using UnityEngine;
using UnityEngine.UI;

public class WorkingOnComputerState : WorkingOnComputerStateBase
{
	/// <summary>
	/// Each mode selects its own branch in FilterSelectable, SetToolTip and the tick dispatch at
	/// the end of HandleInput. The COMBO modes chain installs or uninstalls of linked parts without
	/// waiting for a long press.
	/// </summary>
	public enum Mode
	{
		DISASSEMBLY,
		ASSEMBLY,
		CABLING,
		THERMAL_PASTE,
		CLEAN,
		PIPING,
		FILL_LOOP,
		ESPORTS_CLEAN_LIQUID,
		COMBO_ASSEMBLY,
		COMBO_DISASSEMBLY
	}

	/// <summary>
	/// Read once and cleared by OnStateEnter, which then starts in cabling mode, so code outside
	/// this state can ask for cabling before the state is entered.
	/// </summary>
	public static bool s_switchToCabling;

	private Mode m_mode = Mode.ASSEMBLY;

	/// <summary>
	/// Records whether power connector highlights are on, so HandleInput switches them only when
	/// the mode changes rather than every frame.
	/// </summary>
	private bool m_startedCablingMode;

	/// <summary>
	/// Same role as m_startedCablingMode, for the water connector highlights of piping mode.
	/// </summary>
	private bool m_startedPipingMode;

	/// <summary>
	/// Time.timeSinceLevelLoad when the current placeholder batch began; the busy indicator appears
	/// only once the batch has run longer than 0.5 s.
	/// </summary>
	private float m_placeholderPopulationStartTime;

	/// <summary>
	/// Queue length after the last PopulatePlaceholders call, used as the denominator of the
	/// progress bar.
	/// </summary>
	private int m_totalPlaceholderSlots;

	private bool m_caseOpen;

	/// <summary>
	/// Placeholder objects spawned for the selected item, owned by this state and destroyed by
	/// ClearPlaceholders or RemovePlaceholders.
	/// </summary>
	private List<GameObject> m_placeHolderAddComponent = new List<GameObject>();

	/// <summary>
	/// Slots still waiting for a placeholder, consumed from the front by TickPopulatePlaceholders.
	/// </summary>
	private List<Slot> m_pendingSlotsForPlaceholders = new List<Slot>();

	/// <summary>
	/// Collected when vacuum mode is entered and reused by VacuumTick for both cleaning and the
	/// "was dirty / is clean" checks.
	/// </summary>
	private ComponentDust[] m_allDust;

	/// <summary>
	/// Frame countdown set to 2 by OnPinChange. For example, a value of 2 falls to 1 on the next
	/// HandleInput and to 0 on the one after, which clears the selection and recomputes m_caseOpen.
	/// While placeholders are queued, the early return in HandleInput pauses the countdown.
	/// </summary>
	private int m_clearInFrames;

	/// <summary>
	/// Looping sound handles kept only so they can be stopped on release and in OnStateExit.
	/// </summary>
	private AudioSource m_compressedAirSfx;

	private AudioSource m_cleanDeskSfx;

	private IInteractable m_interactable;

	/// <summary>
	/// Actions offered by the current interactable, tested in order each frame while it stays under
	/// the cursor.
	/// </summary>
	private List<WorldInteraction> m_interactions;

	private const float m_maxRaycastDistance = 2f;

	private const int m_raycastLayerMask = 7864320;

	private bool m_isInputBlocked;

	/// <summary>
	/// Object whose tooltip is showing, so the tooltip can be cleared when the cursor moves to
	/// another object.
	/// </summary>
	private ClickToCleanObject m_prevClickToClean;

	/// <summary>
	/// Reused hit buffer; RaycastNonAlloc fills at most 20 entries, so any hits beyond that are not
	/// seen.
	/// </summary>
	private RaycastHit[] m_rchits = new RaycastHit[20];

	public WorkingOnComputerState(Case caseC, Camera camera)
		: base(caseC, camera)
	{
	}

	/// <summary>
	/// Turning the highlights off and resetting the flag means that, if the mode is still CABLING,
	/// the next HandleInput turns them back on and re-evaluates every connector against the new
	/// power state.
	/// </summary>
	protected override void PowerClicked()
	{
		base.PowerClicked();
		HighlightPowerConnectors(on: false);
		m_startedCablingMode = false;
	}

	protected override bool ShouldShowHighlights()
	{
		return m_mode != Mode.CLEAN;
	}

	protected override void HandleInput()
	{
		// While placeholders are pending, each frame spawns one slot's placeholder and does
		// nothing else: no hotkeys, no selection, no ticks.
		if (m_pendingSlotsForPlaceholders.Count > 0)
		{
			TickPopulatePlaceholders();
			return;
		}
		// The short-circuit decrements only a positive counter, so a value of 0 stays idle.
		if (m_clearInFrames > 0 && --m_clearInFrames == 0)
		{
			SetSelected(null);
			UpdateCaseOpen();
		}
		// Item-driven mode changes happen only from ASSEMBLY; once in a tool mode, the state stays
		// there until a hotkey or button sets another mode.
		if (m_mode == Mode.ASSEMBLY && ctrl.selectedItem != null)
		{
			if (ctrl.selectedItem.GetPart().m_id == "ThermalPaste")
			{
				m_mode = Mode.THERMAL_PASTE;
			}
			else if (ctrl.selectedItem.GetPart().m_id == "Vacuum")
			{
				if (m_mode != Mode.CLEAN && (bool)m_case)
				{
					// Dust is gathered at the moment cleaning starts, so dust objects created
					// later are not part of this cleaning pass.
					m_allDust = m_case.GetComponentsInChildren<ComponentDust>();
				}
				m_mode = Mode.CLEAN;
			}
			else if (ctrl.selectedItem.GetPart().m_type == PartDesc.Type.PIPE_COOLANT)
			{
				m_mode = Mode.FILL_LOOP;
			}
			else if (ctrl.selectedItem.GetPart().m_id == "EsportsSponge")
			{
				m_mode = Mode.ESPORTS_CLEAN_LIQUID;
			}
		}
		// Thermal-paste and fill-loop ticks flag blocking themselves through ShowBlocking, so the
		// base selection's blocking feedback is turned off in those modes.
		m_showBlockingOnSelection = m_mode != Mode.THERMAL_PASTE && m_mode != Mode.FILL_LOOP;
		// Mode hotkeys work only while the panel is shown and input is not blocked; combo assembly
		// blocks them so the chain cannot be interrupted.
		if (WorkshopUI.m_workingOnPC.gameObject.activeSelf && !m_isInputBlocked)
		{
			if (PCBSInput.m_assemblyMode.IsDown())
			{
				// Return at once, because assembly hands control to the inventory state.
				AssemblyButtonClicked();
				return;
			}
			if (PCBSInput.m_disassemblyMode.IsDown())
			{
				SetDisassemblyMode();
			}
			if (PCBSInput.m_cablingMode.IsDown())
			{
				SetCablingMode();
			}
			if (PCBSInput.m_pipingMode.IsDown() && CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.WaterShop))
			{
				SetPipingMode();
			}
		}
		// The inventory key is checked outside the blocked-input test, so it works even during
		// combo assembly.
		if (PCBSInput.m_inventory.IsDown())
		{
			ctrl.SetCurrentState(new InventoryState(m_case));
			return;
		}
		// Placeholders exist only in the assembly modes, so switching to any other mode destroys
		// them.
		if (m_mode != Mode.ASSEMBLY && m_mode != Mode.COMBO_ASSEMBLY)
		{
			ClearPlaceholders();
		}
		if (m_mode == Mode.CABLING && !m_startedCablingMode)
		{
			m_startedCablingMode = true;
			HighlightPowerConnectors(on: true);
		}
		if (m_mode != Mode.CABLING && m_startedCablingMode)
		{
			m_startedCablingMode = false;
			HighlightPowerConnectors(on: false);
		}
		if (m_mode == Mode.PIPING && !m_startedPipingMode)
		{
			m_startedPipingMode = true;
			HighlightWaterConnectors(waterPipe: true);
		}
		if (m_mode != Mode.PIPING && m_startedPipingMode)
		{
			m_startedPipingMode = false;
			HighlightWaterConnectors(waterPipe: false);
		}
		// When the cursor is over UI, the selection is cleared and both the raycast and every tick
		// are skipped for this frame.
		if (ctrl.CursorOverUI())
		{
			SetSelected(null);
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(InputModule.GetLocalCursorPos());
		// m_raycastLayerMask is a bitmask covering layers 19 to 22. The ray range is the 2-unit
		// m_maxRaycastDistance.
		int hitCount = Physics.RaycastNonAlloc(ray, m_rchits, m_maxRaycastDistance, m_raycastLayerMask);
		if (hitCount > 1)
		{
			// Hits are ordered with GameController.CompareRayHits so the loop below stops at the
			// first qualifying hit in that order.
			Array.Sort(m_rchits, 0, hitCount, GameController.CompareRayHits);
		}
		ISelectable selectable = null;
		IInteractable interactable = null;
		// A CaseRayBlocker ends the search, and the first selectable that passes FilterSelectable
		// wins and ends it too. A computer interactable counts only on the camera's own
		// workstation, and a later hit can replace an earlier one.
		for (int i = 0; i < hitCount; i++)
		{
			if (m_rchits[i].collider == null)
			{
				continue;
			}
			if (m_rchits[i].collider.GetComponentInParent<CaseRayBlocker>())
			{
				break;
			}
			ISelectable hitSelectable = m_rchits[i].collider.GetComponentInParent<ISelectable>();
			if (hitSelectable != null && FilterSelectable(hitSelectable))
			{
				selectable = hitSelectable;
				break;
			}
			InteractableComputer hitComputer = m_rchits[i].collider.GetComponentInParent<InteractableComputer>();
			if (hitComputer != null && m_rchits[i].collider.GetComponentInParent<WorkStation>() == m_camera.GetComponentInParent<WorkStation>())
			{
				interactable = hitComputer;
			}
		}
		SetInteractable(interactable);
		// In assembly, installed parts cannot be picked, but a hit on any child of a placeholder
		// resolves to that placeholder. Placeholders are ComponentPC too: they are nulled first
		// and restored by the loop, which uses the MonoBehaviour captured before the nulling.
		if (m_mode == Mode.ASSEMBLY || m_mode == Mode.COMBO_ASSEMBLY)
		{
			MonoBehaviour monoBehaviour = selectable as MonoBehaviour;
			if ((bool)(selectable as ComponentPC))
			{
				selectable = null;
			}
			if ((bool)monoBehaviour)
			{
				foreach (GameObject item in m_placeHolderAddComponent)
				{
					if (monoBehaviour.transform.IsChildOf(item.transform))
					{
						selectable = item.GetComponent<ISelectable>();
						break;
					}
				}
			}
		}
		else if (m_mode == Mode.DISASSEMBLY)
		{
			if (IsFullReservoir(selectable as ComponentPC))
			{
				// Clicking a full reservoir empties its loop rather than removing the part, so no
				// blocking warning is shown for it.
				m_showBlockingOnSelection = false;
			}
			if ((bool)(selectable as WaterPipe))
			{
				// A pipe that hangs under a part selects that part, so disassembly acts on the
				// whole component.
				if ((bool)(selectable as WaterPipe).GetComponentInParent<ComponentPC>())
				{
					selectable = (selectable as WaterPipe).GetComponentInParent<ComponentPC>();
				}
			}
			ComponentPC componentPC = selectable as ComponentPC;
			if (componentPC != null && componentPC.IsInCombo)
			{
				// Combo parts are always highlighted through their first component, while
				// DisassemblyTick acts on the last one.
				selectable = componentPC.FirstComponentInCombo;
			}
		}
		SetSelected(selectable);
		if (DebugVars.s_showSelectedItem)
		{
			if ((bool)(selectable as MonoBehaviour))
			{
				ToolTips.Set(UnityExt.GetPath((selectable as MonoBehaviour).transform), ctrl);
			}
			else
			{
				ToolTips.Clear(ctrl);
			}
		}
		// Priority order: a world interaction first, then the power button, then pins, then the
		// mode's own tick, and only one of them runs per frame.
		if (m_interactable != null)
		{
			foreach (WorldInteraction interaction in m_interactions)
			{
				// Only the first interaction whose Test passes runs this frame.
				if (interaction.Test())
				{
					interaction.m_action();
					break;
				}
			}
		}
		else if (m_selected as PowerButton != null)
		{
			PowerButtonTick();
		}
		else if (m_selected is IPin)
		{
			PinTick();
		}
		else if (m_mode == Mode.THERMAL_PASTE)
		{
			ThermalPasteTick();
		}
		else if (m_mode == Mode.FILL_LOOP)
		{
			FillLoopTick();
		}
		else if (m_mode == Mode.CLEAN)
		{
			VacuumTick(ray);
		}
		else if ((bool)(m_selected as Plug))
		{
			RemoveCableTick();
		}
		else if (m_mode == Mode.DISASSEMBLY)
		{
			DisassemblyTick();
		}
		else if (m_mode == Mode.COMBO_DISASSEMBLY)
		{
			ComboDisassemblyTick();
		}
		else if (m_mode == Mode.ASSEMBLY || m_mode == Mode.COMBO_ASSEMBLY)
		{
			AssemblyTick();
		}
		else if (m_mode == Mode.CABLING)
		{
			CablingTick();
		}
		else if (m_mode == Mode.PIPING)
		{
			PipingTick();
		}
		else if (m_mode == Mode.ESPORTS_CLEAN_LIQUID)
		{
			EsportsCleanDeskTick(ray);
		}
	}

	/// <summary>
	/// A connector is offered for cabling only if it is enabled, a start end, not a middle piece
	/// and not yet connected. It is also refused when it sits inside a closed case, or when it
	/// belongs to a case fan or radiator that IsPoweredFan reports as already powered.
	/// </summary>
	private bool IsPowerConnectorCandidate(PowerConnector pc)
	{
		PartDesc.Type type;
		if (!pc.enabled || pc.IsMiddle() || pc.IsConnected() || !pc.IsUIStart())
		{
			return false;
		}
		if (!m_caseOpen && pc.IsInternal() && (bool)pc.GetComponentInParent<Case>())
		{
			return false;
		}
		ComponentPC part = pc.GetComponentInParent<ComponentPC>();
		if ((bool)part)
		{
			type = part.GetPartInstance().GetPart().m_type;
			if (type == PartDesc.Type.CASE_FAN || type == PartDesc.Type.RADIATOR)
			{
				if (part.IsPoweredFan())
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Decides, for the current mode, whether a raycast hit may become the selection;
	/// HighlightPowerConnectors reuses it to pick which connectors to highlight. Anything under
	/// another workstation is refused, and the power button is always accepted. A null selectable
	/// is accepted in CLEAN mode and in the general branch at the end, but refused in the CABLING,
	/// PIPING, THERMAL_PASTE and FILL_LOOP branches.
	/// </summary>
	private bool FilterSelectable(ISelectable selectable)
	{
		if (selectable != null && (selectable as MonoBehaviour).GetComponentInParent<WorkStation>() != m_workStation)
		{
			return false;
		}
		if ((bool)(selectable as PowerButton))
		{
			return true;
		}
		if (m_mode == Mode.CABLING)
		{
			PowerConnector powerConnector = selectable as PowerConnector;
			// A connector must also have at least one connection candidate, otherwise starting a
			// cable from it would lead nowhere.
			if (!powerConnector || !IsPowerConnectorCandidate(powerConnector) || powerConnector.GetConnectionCandidates().Count == 0)
			{
				return false;
			}
			return true;
		}
		if (m_mode == Mode.PIPING)
		{
			WaterConnector waterConnector = selectable as WaterConnector;
			if (!waterConnector || waterConnector.IsConnected())
			{
				return false;
			}
			return true;
		}
		if (m_mode == Mode.CLEAN)
		{
			if ((bool)(selectable as ComponentPC))
			{
				if (m_caseOpen)
				{
					return true;
				}
				Slot slot = (selectable as ComponentPC).GetComponentInParent<Slot>();
				// With the case closed, only parts in required case-part slots can be cleaned.
				return slot.m_slotType == Slot.SlotType.CASE_PART_REQUIRED;
			}
			// Objects that are not parts are refused in clean mode, so the vacuum only targets
			// components.
			return selectable == null;
		}
		if (m_mode == Mode.THERMAL_PASTE)
		{
			if (selectable != null && m_caseOpen)
			{
				CPU cpu = (selectable as MonoBehaviour).GetComponent<CPU>();
				if ((bool)cpu)
				{
					Motherboard motherboard = cpu.GetComponentInParent<Motherboard>();
					// Paste can go only on a CPU inside an open case whose cooler slot is not
					// blocking it; a missing motherboard or cooler slot counts as not blocking.
					bool coolerBlocking = motherboard != null && motherboard.cpuCoolerSlot != null && motherboard.cpuCoolerSlot.IsBlocking();
					return !coolerBlocking;
				}
			}
			return false;
		}
		if (m_mode == Mode.FILL_LOOP)
		{
			if (m_caseOpen)
			{
				ComponentPC componentPC = selectable as ComponentPC;
				// Only reservoirs whose loop is missing or not yet full can be filled.
				if ((bool)componentPC && componentPC.GetPartInstance().GetPart().m_type == PartDesc.Type.RESERVOIR && (componentPC.m_loop == null || !componentPC.m_loop.IsFull()))
				{
					return true;
				}
			}
			return false;
		}
		// Cables and plugs are selectable only in disassembly, and a plug must resolve to a
		// CableInstance through its m_cable object. With the case closed, a cable whose two ends
		// are both internal is refused.
		if ((bool)(selectable as CableInstance) || (bool)(selectable as Plug))
		{
			if (m_mode != Mode.DISASSEMBLY)
			{
				return false;
			}
			CableInstance cableInstance = selectable as CableInstance;
			if (!cableInstance)
			{
				GameObject cable = (selectable as Plug).m_cable;
				cableInstance = (cable ? cable.GetComponent<CableInstance>() : null);
			}
			if (!cableInstance)
			{
				return false;
			}
			if (!m_caseOpen && cableInstance.m_start.IsInternal() && cableInstance.m_end.IsInternal())
			{
				return false;
			}
		}
		// Pipes are only for disassembly. Outside their own modes, connectors and CPUs are never
		// selectable, and pins are refused in cabling.
		if ((bool)(selectable as WaterPipe))
		{
			if (m_mode != Mode.DISASSEMBLY)
			{
				return false;
			}
		}
		else
		{
			if ((bool)(selectable as PowerConnector))
			{
				return false;
			}
			if ((bool)(selectable as WaterConnector))
			{
				return false;
			}
			if ((bool)(selectable as CPU))
			{
				return false;
			}
			if ((bool)(selectable as CPin))
			{
				if (m_mode == Mode.CABLING)
				{
					return false;
				}
				// With the case closed, pins on parts without a subpart are refused.
				if (!m_caseOpen)
				{
					ComponentPC part = (selectable as CPin).GetComponentInParent<ComponentPC>();
					if ((bool)part && part.GetPartInstance().GetPart().m_subPart == null)
					{
						return false;
					}
				}
			}
			else if (!m_caseOpen && (bool)(selectable as ComponentPC))
			{
				Slot slot = (selectable as ComponentPC).GetComponentInParent<Slot>();
				if (slot.m_slotType != Slot.SlotType.CASE_PART_REQUIRED && slot.m_slotType != Slot.SlotType.CASE_PART_OPTIONAL && slot.m_slotType != Slot.SlotType.USB)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void PowerButtonTick()
	{
		PowerButton powerButton = m_selected as PowerButton;
		if (PCBSInput.m_action.IsDown())
		{
			powerButton.Press();
		}
	}

	private void PinTick()
	{
		IPin pin = m_selected as IPin;
		if (PCBSInput.m_action.IsDown())
		{
			pin.TogglePin();
		}
	}

	/// <summary>
	/// m_selected has already passed FilterSelectable, so it is a CPU part on a motherboard. Any
	/// blocking slot in blockedBy is flashed and makes the CPU outlines show NOT_REMOVABLE. Paste
	/// is applied only when nothing blocks it.
	/// </summary>
	private void ThermalPasteTick()
	{
		if (m_selected != null)
		{
			ComponentPC componentPC = m_selected as ComponentPC;
			CPU cpu = componentPC.GetComponent<CPU>();
			Slot slot = componentPC.GetComponentInParent<Slot>();
			Motherboard motherboard = componentPC.GetComponentInParent<Motherboard>();
			bool blocked = false;
			if (motherboard.cpuCoolerSlot.IsBlocking())
			{
				blocked = true;
			}
			else
			{
				foreach (CBlocker blockedBy in slot.blockedBy)
				{
					if (blockedBy as Slot != null && blockedBy.IsBlocking())
					{
						blockedBy.ShowBlocking();
						blocked = true;
					}
				}
			}
			if (blocked)
			{
				CustomOutline[] outlines = componentPC.GetComponentsInChildren<CustomOutline>();
				foreach (CustomOutline customOutline in outlines)
				{
					customOutline.color = CustomOutline.NOT_REMOVABLE;
				}
			}
			if (!blocked && PCBSInput.m_action.IsDown())
			{
				cpu.SetThermalPasteState();
				m_case.UpdateGameStatus();
			}
		}
	}

	/// <summary>
	/// Filling needs the reservoir, the motherboard's part and the PSU in psuSlot all connected;
	/// the first failed check returns false.
	/// </summary>
	private bool CheckReservoirPower(ComponentPC comp)
	{
		if (!comp.IsConnected())
		{
			return false;
		}
		Motherboard motherboard = m_case.GetMotherboard();
		if (!motherboard || !motherboard.GetComponentInParent<ComponentPC>().IsConnected())
		{
			return false;
		}
		ComponentPC psu = m_case.psuSlot.GetComponent();
		if (!psu)
		{
			return false;
		}
		if (!psu.IsConnected())
		{
			return false;
		}
		return true;
	}

	private void FillLoopTick()
	{
		if (m_selected == null)
		{
			return;
		}
		ComponentPC componentPC = m_selected as ComponentPC;
		string text = null;
		if (!componentPC)
		{
			return;
		}
		// An incomplete loop is reported ahead of a missing pump power connection, and either
		// message blocks the fill.
		if (componentPC.m_loop == null || !componentPC.m_loop.IsComplete())
		{
			text = I2.Loc.ScriptLocalization.WorkingOnPC.LOOP_INCOMPLETE;
		}
		else if (!CheckReservoirPower(componentPC))
		{
			text = I2.Loc.ScriptLocalization.WorkingOnPC.PUMP_NOT_POWERED;
		}
		PartDesc part = componentPC.GetPartInstance().GetPart();
		if (!string.IsNullOrEmpty(text))
		{
			ToolTips.Set(text, componentPC);
			componentPC.ShowBlocking();
			return;
		}
		ToolTips.Set(string.Format(I2.Loc.ScriptLocalization.WorkingOnPC.Fill, part.m_uiTypeName), componentPC, part.m_uiName, part.m_uiTypeFunction);
		if (PCBSInput.m_action.IsDown())
		{
			// The fluid used is the selected inventory item's part.
			m_case.m_loops.FillLoop(componentPC, ctrl.selectedItem.GetPart());
			m_case.UpdateGameStatus();
		}
	}

	private void VacuumTick(Ray mouseRay)
	{
		if (m_case == null)
		{
			return;
		}
		// With the case closed, the player only gets a hint to open it, and the rest of the tick
		// is skipped.
		if (m_selected != null && !m_caseOpen)
		{
			ToolTips.Set(I2.Loc.ScriptLocalization.WorkingOnPC.OpenCaseToClean, m_case);
			return;
		}
		if (PCBSInput.m_action.IsHeld())
		{
			// Called on every frame the button is held; the returned source is kept so it can be
			// stopped on release.
			m_compressedAirSfx = SoundPlayer.Get().PlaySoundContinouslyAtSource(SoundPlayer.Get().m_compressedAirSound, m_workStation.transform);
		}
		else if ((bool)m_compressedAirSfx)
		{
			m_compressedAirSfx.Stop();
		}
		// Snapshot taken before this frame's cleaning, so the check at the end can detect the
		// frame on which everything became clean.
		bool wasDirty = System.Linq.Enumerable.Any(m_allDust, (ComponentDust x) => x.GetPartInstance().GetFilth() > 0f);
		if (PCBSInput.m_action.IsHeld() && m_caseOpen)
		{
			bool otherDustLeft = false;
			bool caseDustLeft = false;
			foreach (ComponentDust componentDust in m_allDust)
			{
				PartInstance partInstance = componentDust.GetPartInstance();
				// Dust drops at 0.05 per second of holding; at 60 fps each frame passes about
				// 0.00083.
				componentDust.ReducePartInstanceDust(0.05f * Time.deltaTime);
				if (partInstance.GetFilth() > 0f)
				{
					if (partInstance.GetPart().m_type == PartDesc.Type.CASE_PART)
					{
						caseDustLeft = true;
					}
					else
					{
						otherDustLeft = true;
					}
				}
			}
			// Once only case parts still carry dust, every dust object is cleared at once with a
			// full reduction of 1.
			if (caseDustLeft && !otherDustLeft)
			{
				foreach (ComponentDust componentDust in m_allDust)
				{
					componentDust.ReducePartInstanceDust(1f);
				}
			}
		}
		// The dust under the selected part, or else the first under the case, is probed; the
		// selection is then cleared so nothing stays highlighted while cleaning.
		ComponentDust dust = ((m_selected == null) ? m_case.GetComponentInChildren<ComponentDust>() : (m_selected as MonoBehaviour).GetComponentInChildren<ComponentDust>());
		SetSelected(null);
		if ((bool)dust)
		{
			bool pointingAtDust = false;
			// Walks outward through enclosing parts whose colliders are disabled, testing each
			// dust surface for the cursor. The walk stops when no such part exists or when the
			// same dust is found again, which ends the loop.
			while (dust != null)
			{
				// d is -1 when the dust's right axis points along the ray and +1 otherwise, so the
				// plane normal faces back toward the ray.
				float d = ((!(Vector3.Dot(dust.transform.right, mouseRay.direction) > 0f)) ? 1 : (-1));
				Plane plane = new Plane(dust.transform.right * d, dust.transform.position);
				float enter;
				if (plane.Raycast(mouseRay, out enter))
				{
					Vector3 point = mouseRay.origin + mouseRay.direction * enter;
					if (dust.IsDusty(point, PCBSInput.m_action.IsHeld()))
					{
						pointingAtDust = true;
					}
				}
				// The search for an enclosing part starts two levels above the dust object.
				ComponentPC enclosingPart = dust.transform.parent.parent.GetComponentInParent<ComponentPC>();
				if ((bool)enclosingPart && !enclosingPart.GetComponent<Collider>().enabled)
				{
					ComponentDust previousDust = dust;
					dust = enclosingPart.GetComponentInChildren<ComponentDust>();
					if (dust == previousDust)
					{
						dust = null;
					}
				}
				else
				{
					dust = null;
				}
			}
			if (pointingAtDust)
			{
				ToolTips.Set(I2.Loc.ScriptLocalization.PartTypes.Vacuum_Function, m_case);
			}
			else
			{
				ToolTips.Clear(m_case);
			}
		}
		// The tutorial and game status are notified only on the frame the last dust is gone.
		if (wasDirty && !System.Linq.Enumerable.Any(m_allDust, (ComponentDust x) => x.GetPartInstance().GetFilth() > 0f))
		{
			Tutorial.OnEnterWorkState(m_case);
			m_case.UpdateGameStatus();
		}
	}

	private void RemoveCableTick()
	{
		Plug cableEnd = m_selected as Plug;
		if (PCBSInput.m_action.IsDown())
		{
			// OnChangePart is told about the cable before it is unplugged.
			ctrl.DoAfterLongPress(delegate
			{
				m_case.OnChangePart(cableEnd.gameObject);
				cableEnd.Unplug();
			});
		}
	}

	private void DisassemblyTick()
	{
		ComponentPC comp = m_selected as ComponentPC;
		if (PCBSInput.m_action.IsDown() && (bool)comp)
		{
			if (comp.IsInCombo)
			{
				comp = comp.LastComponentInCombo;
			}
			// In disassembly, a placeholder goes to the install flow: it is destroyed first so the
			// real part can take its slot, then InstallingPartState starts on that slot.
			if (comp.m_isPlaceholder)
			{
				ctrl.DoAfterLongPress(delegate
				{
					SetSelected(null);
					m_case.OnChangePart(comp.gameObject);
					PartInstance partInstance = comp.GetPartInstance();
					Slot slot = comp.GetComponentInParent<Slot>();
					UnityEngine.Object.Destroy(comp.gameObject);
					ctrl.SetCurrentState(new InstallingPartState(m_case, m_camera, partInstance, slot));
				});
			}
			else if (IsFullReservoir(comp))
			{
				// A full reservoir is emptied on the press with no long press, and the press is
				// ignored while its loop is still animating.
				if (!comp.m_loop.IsAnimating())
				{
					m_case.m_loops.EmptyLoop(comp);
					m_case.OnChangePart(null);
				}
			}
			else if (comp.CanBeUninstalled())
			{
				ctrl.DoAfterLongPress(delegate
				{
					SetSelected(null);
					m_case.OnChangePart(comp.gameObject);
					ctrl.SetCurrentState(InstallingPartState.UninstallState(m_case, m_camera, comp));
				});
			}
		}
		WaterPipe pipe = m_selected as WaterPipe;
		if (!PCBSInput.m_action.IsDown() || !pipe)
		{
			return;
		}
		ComponentPC toPart = pipe.m_to.GetComponentInParent<ComponentPC>();
		// A pipe is removed by long press only when the part at its m_to end has no loop, or a
		// loop that is not full.
		if (!toPart || toPart.m_loop == null || !toPart.m_loop.IsFull())
		{
			ctrl.DoAfterLongPress(delegate
			{
				UnityEngine.Object.DestroyImmediate(pipe.gameObject);
				m_case.UpdateGameStatus();
			});
		}
	}

	/// <summary>
	/// Runs without any input: each time the state is entered in this mode, it starts uninstalling
	/// ctrl.NextComponentToUninstall straight away.
	/// </summary>
	private void ComboDisassemblyTick()
	{
		SetSelected(null);
		m_case.OnChangePart(ctrl.NextComponentToUninstall.gameObject);
		ctrl.SetCurrentState(InstallingPartState.UninstallState(m_case, m_camera, ctrl.NextComponentToUninstall));
	}

	/// <summary>
	/// In combo assembly, the next slot is popped from ctrl.UninstalledSlots and installed at once
	/// with fast work forced. Otherwise the slot is the parent of the selected placeholder, and
	/// installing needs the action button plus a long press. A missing or blocked slot does
	/// nothing.
	/// </summary>
	private void AssemblyTick()
	{
		Slot slot;
		bool longPress;
		if (m_mode == Mode.COMBO_ASSEMBLY && ctrl.UninstalledSlots.Count > 0)
		{
			slot = ctrl.UninstalledSlots.Pop();
			longPress = false;
			ctrl.ForceFastWork = true;
		}
		else
		{
			MonoBehaviour selectedBehaviour = m_selected as MonoBehaviour;
			// Placeholders are spawned as direct children of their slot, so the parent is the
			// target slot.
			slot = ((!selectedBehaviour) ? null : selectedBehaviour.transform.parent.GetComponent<Slot>());
			longPress = true;
		}
		if (!slot)
		{
			SetSelected(null);
		}
		if ((bool)slot && !slot.blocked)
		{
			Action nextState = delegate
			{
				ClearPlaceholders();
				ctrl.SetCurrentState(new InstallingPartState(m_case, m_camera, ctrl.selectedItem, slot));
			};
			if (longPress)
			{
				if (PCBSInput.m_action.IsDown())
				{
					ctrl.DoAfterLongPress(nextState);
				}
			}
			else
			{
				nextState();
			}
		}
	}

	private void CablingTick()
	{
		PowerConnector powerConnector = m_selected as PowerConnector;
		if ((bool)powerConnector && PCBSInput.m_action.IsDown())
		{
			ctrl.DoAfterLongPress(delegate
			{
				ctrl.SetCurrentState(new ConnectCableState(m_case, m_camera, powerConnector));
			});
		}
	}

	private void PipingTick()
	{
		WaterConnector waterConnector = m_selected as WaterConnector;
		if ((bool)waterConnector && PCBSInput.m_action.IsDown())
		{
			ctrl.DoAfterLongPress(delegate
			{
				ctrl.SetCurrentState(new ConnectPipeState(m_case, m_camera, waterConnector));
			});
		}
	}

	/// <summary>
	/// Assembly always goes through the inventory so the player picks an item; coming back with one
	/// re-enters this state with placeholders.
	/// </summary>
	private void AssemblyButtonClicked()
	{
		if ((bool)m_case)
		{
			SetAssemblyMode();
			ctrl.selectedItem = null;
			ctrl.SetCurrentState(new InventoryState(m_case));
		}
	}

	private void SetAssemblyMode()
	{
		m_mode = Mode.ASSEMBLY;
		WorkshopUI.m_workingOnPC.SetMode(m_mode);
		// Clearing the stored slots ends any combo chain that was in progress.
		ctrl.UninstalledSlots.Clear();
	}

	private void SetComboAssemblyMode()
	{
		m_mode = Mode.COMBO_ASSEMBLY;
		WorkshopUI.m_workingOnPC.SetMode(m_mode);
		// OnStateEnter unblocks input on every entry, so the block lasts only until the next state
		// change.
		BlockInput(block: true);
	}

	private void SetDisassemblyMode()
	{
		m_mode = Mode.DISASSEMBLY;
		WorkshopUI.m_workingOnPC.SetMode(m_mode);
		ctrl.selectedItem = null;
		ctrl.UninstalledSlots.Clear();
	}

	private void SetComboDisassemblyMode()
	{
		m_mode = Mode.COMBO_DISASSEMBLY;
		WorkshopUI.m_workingOnPC.SetMode(m_mode);
		ctrl.selectedItem = null;
	}

	private void SetCablingMode()
	{
		m_mode = Mode.CABLING;
		WorkshopUI.m_workingOnPC.SetMode(m_mode);
		ctrl.selectedItem = null;
	}

	private void SetPipingMode()
	{
		m_mode = Mode.PIPING;
		WorkshopUI.m_workingOnPC.SetMode(m_mode);
		ctrl.selectedItem = null;
	}

	/// <summary>
	/// The inventory opens on the cable or pipe category that matches the current mode.
	/// </summary>
	private void OnCurrentItemClicked()
	{
		ctrl.SetCurrentState(new InventoryState(m_case));
		if (m_mode == Mode.CABLING)
		{
			WorkshopUI.m_inventory.SetCategory(PartDesc.ShopCategory.Cables);
		}
		else if (m_mode == Mode.PIPING)
		{
			WorkshopUI.m_inventory.SetCategory(PartDesc.ShopCategory.Pipes);
		}
	}

	private void OnSecondaryItemClicked()
	{
		ctrl.SetCurrentState(new InventoryState(m_case));
		WorkshopUI.m_inventory.SetCategory(PartDesc.ShopCategory.PipeConnectors);
	}

	/// <summary>
	/// Placeholders in slots under a pin that starts animating are destroyed. OnPinChange queues
	/// those slots again once the pin settles and schedules a case-open refresh two frames later.
	/// </summary>
	private void OnPinStartAnimating(CPin pin)
	{
		RemovePlaceholders(pin.GetComponentsInChildren<Slot>());
	}

	private void OnPinChange(CPin pin)
	{
		m_clearInFrames = 2;
		PopulatePlaceholders(pin.GetComponentsInChildren<Slot>());
	}

	/// <summary>
	/// UI hooks are rebound on each entry. The starting mode comes from s_switchToCabling, then
	/// from the carried item's type, and otherwise from the previous mode and any pending combo
	/// uninstall.
	/// </summary>
	public override void OnStateEnter()
	{
		base.OnStateEnter();
		BlockInput(block: false);
		HideUI(hide: false);
		ShowDefaultInteractions();
		// The matching Delegate.Remove calls in OnStateExit unsubscribe these handlers, because
		// equal delegates on the same instance and method match.
		Pin.s_onPinChange = (Action<CPin>)Delegate.Combine(Pin.s_onPinChange, new Action<CPin>(OnPinChange));
		Pin.s_onPinStartAnimating = (Action<CPin>)Delegate.Combine(Pin.s_onPinStartAnimating, new Action<CPin>(OnPinStartAnimating));
		WorkshopUI.m_workingOnPC.assemblyModeButton.m_onClick = AssemblyButtonClicked;
		WorkshopUI.m_workingOnPC.assemblyModeButton.SetKey(PCBSInput.m_assemblyMode);
		WorkshopUI.m_workingOnPC.disassemblyModeButton.m_onClick = SetDisassemblyMode;
		WorkshopUI.m_workingOnPC.disassemblyModeButton.SetKey(PCBSInput.m_disassemblyMode);
		WorkshopUI.m_workingOnPC.cablingModeButton.m_onClick = SetCablingMode;
		WorkshopUI.m_workingOnPC.cablingModeButton.SetKey(PCBSInput.m_cablingMode);
		WorkshopUI.m_workingOnPC.pipingModeButton.m_onClick = SetPipingMode;
		WorkshopUI.m_workingOnPC.pipingModeButton.SetKey(PCBSInput.m_pipingMode);
		WorkshopUI.m_workingOnPC.powerOnButton.m_onClick = delegate
		{
			PowerClicked();
		};
		WorkshopUI.m_workingOnPC.powerOnButton.SetKey(PCBSInput.m_power);
		WorkshopUI.m_workingOnPC.currentItemButton.onClick.AddListener(OnCurrentItemClicked);
		WorkshopUI.m_workingOnPC.secondaryItemButton.onClick.AddListener(OnSecondaryItemClicked);
		WorkshopUI.m_workingOnPC.pipingModeButton.gameObject.SetActive(CareerStatus.IsInventoryTabUnlocked(PartDesc.ShopID.WaterShop));
		// ForceFastWork lasts for one entry only; it is carried over only when a combo disassembly
		// continues.
		bool forceFastWork = ctrl.ForceFastWork;
		ctrl.ForceFastWork = false;
		if (s_switchToCabling)
		{
			s_switchToCabling = false;
			SetCablingMode();
		}
		if (ctrl.selectedItem != null)
		{
			if (ctrl.selectedItem.GetPart().m_type == PartDesc.Type.PIPES)
			{
				GameController.Get().SetPipeType(ctrl.selectedItem.GetPart());
				SetPipingMode();
			}
			else if (ctrl.selectedItem.GetPart().m_type == PartDesc.Type.PIPE_CONNECTORS)
			{
				GameController.Get().SetPipeConnectorType(ctrl.selectedItem.GetPart());
				SetPipingMode();
			}
			else if (ctrl.selectedItem.GetPart().m_type == PartDesc.Type.CABLE)
			{
				GameController.Get().SetCableType(ctrl.selectedItem.GetPart());
				SetCablingMode();
			}
			else
			{
				// A last installed part that names a next part in its combo switches to combo
				// assembly; tools and tool upgrades get no placeholders.
				if (ctrl.LastComponentInstalled != null && !string.IsNullOrEmpty(ctrl.LastComponentInstalled.NextPartIdInCombo))
				{
					SetComboAssemblyMode();
				}
				else
				{
					SetAssemblyMode();
				}
				if (ctrl.selectedItem.GetPart().m_type != PartDesc.Type.TOOL && ctrl.selectedItem.GetPart().m_type != PartDesc.Type.TOOL_UPGRADE && m_case != null)
				{
					PopulatePlaceholders(m_case.GetComponentsInChildren<Slot>());
				}
			}
		}
		else
		{
			// Coming back empty-handed from assembly with nothing left to uninstall moves to
			// cabling in verbose tutorial mode and to disassembly otherwise.
			if ((m_mode == Mode.ASSEMBLY || m_mode == Mode.COMBO_ASSEMBLY) && ctrl.NextComponentToUninstall == null)
			{
				if (Tutorial.ShowVerboseControls())
				{
					SetCablingMode();
				}
				else
				{
					SetDisassemblyMode();
				}
			}
			else if (m_mode == Mode.DISASSEMBLY || m_mode == Mode.COMBO_DISASSEMBLY || ctrl.NextComponentToUninstall != null)
			{
				if (ctrl.NextComponentToUninstall != null)
				{
					ctrl.ForceFastWork = forceFastWork;
					SetComboDisassemblyMode();
				}
				else
				{
					SetDisassemblyMode();
				}
			}
		}
		// Resetting both flags makes the next HandleInput re-apply the highlights for whatever
		// mode was chosen above.
		m_startedCablingMode = false;
		m_startedPipingMode = false;
		UpdateCaseOpen();
		WorkshopController.Get().RebakeReflections();
		Tutorial.OnEnterWorkState(m_case);
		if (GameController.IsITSupportDLC() && m_case != null)
		{
			BenchSlot benchSlot = m_case.GetComponentInParent<BenchSlot>();
			// A jobID of 0 means the bench has no job, so only a bench with a job can move its job
			// card to in-progress.
			if (benchSlot != null && benchSlot.m_status.jobID != 0)
			{
				Job job = CareerStatus.Get().GetJob(benchSlot.m_status.jobID);
				if (job != null)
				{
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.TikkitBoard.TryMoveJobCardToInProgress(job as ITSupportJob, TikkITListType.Nightshift);
					SceneOnlySingleton<ITSupportStoryDLC>.Instance.TikkitBoard.TryMoveJobCardToInProgress(job as ITSupportJob, TikkITListType.Backlog);
				}
			}
		}
	}

	public override void OnStateExit()
	{
		base.OnStateExit();
		WorkshopUI.m_workingOnPC.currentItemButton.onClick.RemoveListener(OnCurrentItemClicked);
		WorkshopUI.m_workingOnPC.secondaryItemButton.onClick.RemoveListener(OnSecondaryItemClicked);
		if ((bool)m_compressedAirSfx)
		{
			m_compressedAirSfx.Stop();
		}
		if ((bool)m_cleanDeskSfx)
		{
			m_cleanDeskSfx.Stop();
		}
		Pin.s_onPinChange = (Action<CPin>)Delegate.Remove(Pin.s_onPinChange, new Action<CPin>(OnPinChange));
		Pin.s_onPinStartAnimating = (Action<CPin>)Delegate.Remove(Pin.s_onPinStartAnimating, new Action<CPin>(OnPinStartAnimating));
		HighlightPowerConnectors(on: false);
		HighlightWaterConnectors(waterPipe: false);
		ClearPlaceholders();
		SetInteractable(null);
	}

	/// <summary>
	/// Exiting combo assembly turns into undoing it: the last installed part becomes the next to
	/// uninstall, and true reports that the exit was handled here. In every other mode it returns
	/// false.
	/// </summary>
	public override bool HandleExit()
	{
		bool result = false;
		if (m_mode == Mode.COMBO_ASSEMBLY)
		{
			ctrl.NextComponentToUninstall = ctrl.LastComponentInstalled;
			ctrl.LastComponentInstalled = null;
			ctrl.ForceFastWork = true;
			SetComboDisassemblyMode();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// The case counts as open if it is an open bench, if any misc slot is not blocking, or if any
	/// open Panel pin that does not sit under a slot exists.
	/// </summary>
	private void UpdateCaseOpen()
	{
		m_caseOpen = false;
		if ((bool)m_case)
		{
			if (m_case.IsOpenBench())
			{
				m_caseOpen = true;
			}
			else
			{
				Slot[] miscSlots = m_case.miscSlots;
				foreach (Slot slot in miscSlots)
				{
					if (!slot.IsBlocking())
					{
						m_caseOpen = true;
						break;
					}
				}
			}
			if (!m_caseOpen)
			{
				Pin[] pins = m_case.GetComponentsInChildren<Pin>();
				foreach (Pin pin in pins)
				{
					if (pin.GetComponentInParent<Slot>() == null && pin.m_uiName == PinName.Panel && pin.IsOpen())
					{
						m_caseOpen = true;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// In hard mode nothing is highlighted. Otherwise every connector at the workstation is reset
	/// first. With on, those that pass FilterSelectable are highlighted, and candidates on
	/// unconnected parts that fail the filter are also highlighted but marked as unable to connect.
	/// This relies on m_mode being CABLING when on is true.
	/// </summary>
	private void HighlightPowerConnectors(bool on)
	{
		if (!m_case || CareerStatus.IsHardMode())
		{
			return;
		}
		PowerConnector[] powerConnectors = m_case.GetComponentInParent<WorkStation>().GetComponentsInChildren<PowerConnector>();
		foreach (PowerConnector powerConnector in powerConnectors)
		{
			powerConnector.SetCannotConnect(cannot: false);
			bool highlight = on;
			if (highlight && !FilterSelectable(powerConnector))
			{
				highlight = false;
				if (IsPowerConnectorCandidate(powerConnector))
				{
					ComponentPC part = powerConnector.GetComponentInParent<ComponentPC>();
					if ((bool)part && !part.IsConnected())
					{
						highlight = true;
						powerConnector.SetCannotConnect(cannot: true);
					}
				}
			}
			powerConnector.SetHighlighted(highlight);
		}
	}

	private void HighlightWaterConnectors(bool waterPipe)
	{
		if (!m_case || CareerStatus.IsHardMode())
		{
			return;
		}
		WaterConnector[] waterConnectors = m_case.GetComponentsInChildren<WaterConnector>();
		foreach (WaterConnector waterConnector in waterConnectors)
		{
			// Connected connectors are left as they are, and only free ones are switched.
			if (!waterConnector.IsConnected())
			{
				waterConnector.SetHighlighted(waterPipe);
			}
		}
	}

	/// <summary>
	/// The first matching case wins: the power button, then pins, then paste. In clean mode no
	/// other tooltip is set here.
	/// </summary>
	protected override void SetToolTip(ISelectable selectable)
	{
		if (selectable == null)
		{
			return;
		}
		if (selectable as PowerButton != null)
		{
			ToolTips.Set((!m_case.IsRunning()) ? I2.Loc.ScriptLocalization.WorkingOnPC.POWER_ON_COMPUTER : I2.Loc.ScriptLocalization.WorkingOnPC.POWER_OFF_COMPUTER, m_case);
			return;
		}
		if (selectable is IPin)
		{
			IPin pin = selectable as IPin;
			ToolTips.Set(string.Format((!pin.IsOpen()) ? I2.Loc.ScriptLocalization.WorkingOnPC.Open : I2.Loc.ScriptLocalization.WorkingOnPC.Close, pin.GetUIName()), m_case);
			return;
		}
		if (m_mode == Mode.THERMAL_PASTE)
		{
			ComponentPC componentPC = selectable as ComponentPC;
			ToolTips.Set(I2.Loc.ScriptLocalization.WorkingOnPC.APPLY_PASTE, componentPC, componentPC.GetPartInstance().GetPart().m_uiName, I2.Loc.ScriptLocalization.PartTypes.Thermal_Paste_Function);
			return;
		}
		if (m_mode != Mode.CLEAN)
		{
			if ((bool)(selectable as Plug))
			{
				PartInstanceContainer container = (selectable as MonoBehaviour).GetComponentInParent<PartInstanceContainer>();
				ToolTips.SetComponent(I2.Loc.ScriptLocalization.WorkingOnPC.Unplug, container);
				return;
			}
			if (m_mode == Mode.DISASSEMBLY)
			{
				ComponentPC componentPC = selectable as ComponentPC;
				if ((bool)componentPC)
				{
					PartInstanceContainer container = componentPC.GetComponent<PartInstanceContainer>();
					// A placeholder offers Install, a full reservoir offers Empty, and any other
					// part offers Remove.
					string text = ((!componentPC.m_isPlaceholder) ? ((!IsFullReservoir(componentPC)) ? I2.Loc.ScriptLocalization.WorkingOnPC.Remove : I2.Loc.ScriptLocalization.WorkingOnPC.Empty) : I2.Loc.ScriptLocalization.WorkingOnPC.Install);
					ToolTips.SetComponent(text, container);
				}
			}
			else if (m_mode == Mode.ASSEMBLY || m_mode == Mode.COMBO_ASSEMBLY)
			{
				PartInstanceContainer container = (selectable as MonoBehaviour).GetComponent<PartInstanceContainer>();
				ToolTips.SetComponent(I2.Loc.ScriptLocalization.WorkingOnPC.Install, container);
			}
			else if (m_mode == Mode.CABLING)
			{
				PartInstanceContainer container = (selectable as MonoBehaviour).GetComponentInParent<PartInstanceContainer>();
				if ((bool)container)
				{
					ToolTips.SetComponent(I2.Loc.ScriptLocalization.WorkingOnPC.Connect, container);
				}
			}
		}
	}

	private bool IsFullReservoir(ComponentPC comp)
	{
		return (bool)comp && comp.GetPartInstance().GetPart().m_type == PartDesc.Type.RESERVOIR && comp.m_loop != null && comp.m_loop.IsFull();
	}

	/// <summary>
	/// New slots are appended to any batch already running. The start time resets only when the
	/// queue was empty, and the total counts the combined queue; for example, 3 slots left plus 10
	/// added gives 13.
	/// </summary>
	private void PopulatePlaceholders(Slot[] slots)
	{
		if (ctrl.selectedItem == null)
		{
			return;
		}
		if (m_pendingSlotsForPlaceholders.Count == 0)
		{
			m_placeholderPopulationStartTime = Time.timeSinceLevelLoad;
		}
		m_pendingSlotsForPlaceholders.AddRange(slots);
		m_totalPlaceholderSlots = m_pendingSlotsForPlaceholders.Count;
	}

	/// <summary>
	/// Pending entries for these slots are dropped, and placeholders already spawned in them are
	/// destroyed and unregistered.
	/// </summary>
	private void RemovePlaceholders(Slot[] slots)
	{
		foreach (Slot item in slots)
		{
			m_pendingSlotsForPlaceholders.Remove(item);
			ComponentPC component = item.GetComponent();
			if (component != null && component.m_isPlaceholder)
			{
				m_placeHolderAddComponent.Remove(component.gameObject);
				UnityEngine.Object.Destroy(component.gameObject);
			}
		}
	}

	/// <summary>
	/// Slots under an animating pin, or unable to take the item, are skipped within the same call.
	/// The call returns after the first slot it actually tries, whether or not a placeholder was
	/// made. The code after the loop runs only when the remaining slots are all skipped in one
	/// call.
	/// </summary>
	private void TickPopulatePlaceholders()
	{
		if (m_pendingSlotsForPlaceholders.Count == 0)
		{
			return;
		}
		while (m_pendingSlotsForPlaceholders.Count > 0)
		{
			Slot slot = m_pendingSlotsForPlaceholders[0];
			m_pendingSlotsForPlaceholders.RemoveAt(0);
			Pin pin = slot.GetComponentInParent<Pin>();
			if ((bool)pin && pin.IsAnimating())
			{
				continue;
			}
			if (!slot.CanFillWithCurrentItem())
			{
				continue;
			}
			// The child count is recorded so that, on an exception, a partly created child at that
			// index can be destroyed.
			int childCount = slot.transform.childCount;
			try
			{
				PartDesc desc = PartsDatabase.GetDesc(ctrl.selectedItem.GetPartId());
				GameObject prefab = PartsDatabase.GetPrefab(desc);
				if ((bool)prefab)
				{
					ComponentPC component = prefab.GetComponent<ComponentPC>();
					if ((bool)component)
					{
						bool canInstall = true;
						if (desc.m_type == PartDesc.Type.GPU)
						{
							if (!slot.CanInstallGPU(component))
							{
								canInstall = false;
							}
							else if (System.Linq.Enumerable.Any(m_case.m_computer.pciSlots, (PartInstance x) => x != null) && m_case.m_computer.gpuSlotsInCase != (slot.GetComponentInParent<Motherboard>() == null))
							{
								canInstall = false;
							}
						}
						if (desc.m_type == PartDesc.Type.RESERVOIR)
						{
							PartDescReservoir partDescReservoir = desc as PartDescReservoir;
							if (partDescReservoir != null && !slot.CanInstallReservoir(partDescReservoir))
							{
								canInstall = false;
							}
						}
						if (canInstall)
						{
							component = slot.InstantiatePlaceholderPart(new PartInstance(ctrl.selectedItem.GetPartId()));
							if (desc.m_type == PartDesc.Type.USB_DRIVE)
							{
								component.SetHighlighted(on: true);
							}
							else if (desc.m_type == PartDesc.Type.RADIATOR && ctrl.LastComponentInstalled != null && !string.IsNullOrEmpty(ctrl.LastComponentInstalled.NextPartIdInCombo))
							{
								Radiator radiator = component.GetComponent<Radiator>();
								if (radiator != null)
								{
									component.PreviousComponentInCombo = ctrl.LastComponentInstalled;
									radiator.FindPumpInComboAndConnect();
									Renderer[] renderers = component.GetComponentsInChildren<Renderer>();
									foreach (Renderer renderer in renderers)
									{
										renderer.enabled = false;
									}
									slot.CacheAIOPipeBlockers(component);
								}
							}
							m_placeHolderAddComponent.Add(component.gameObject);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
				if (slot.transform.childCount > childCount)
				{
					UnityEngine.Object.DestroyImmediate(slot.transform.GetChild(childCount).gameObject);
				}
			}
			// The busy indicator shows after 0.5 s. Progress is the share of slots handled, for
			// example 10 of 13 done gives about 0.77.
			WorkshopUI.m_workingOnPC.busyWait.SetActive(Time.timeSinceLevelLoad - m_placeholderPopulationStartTime > 0.5f);
			WorkshopUI.m_workingOnPC.busyProgress.SetProgress((float)(m_totalPlaceholderSlots - m_pendingSlotsForPlaceholders.Count) / (float)m_totalPlaceholderSlots);
			return;
		}
		// No placeholder at all means the item fits nowhere, so the warning names the part.
		if (m_placeHolderAddComponent.Count == 0)
		{
			WorkshopUI.m_workingOnPC.noSpaceWarning.SetActive(true);
			WorkshopUI.m_workingOnPC.noSpaceWarning.GetComponentInChildren<Text>().text = string.Format(I2.Loc.ScriptLocalization.InWorldActions.NO_SLOTS, PartsDatabase.GetDesc(ctrl.selectedItem.GetPartId()).m_uiName);
		}
		WorkshopUI.m_workingOnPC.busyWait.SetActive(false);
	}

	private void ClearPlaceholders()
	{
		m_pendingSlotsForPlaceholders.Clear();
		// The selection is cleared only when placeholders exist, since it may point at one of
		// them.
		if (m_placeHolderAddComponent.Count > 0)
		{
			SetSelected(null);
		}
		foreach (GameObject item in m_placeHolderAddComponent)
		{
			UnityEngine.Object.DestroyImmediate(item);
		}
		m_placeHolderAddComponent.Clear();
		WorkshopUI.m_workingOnPC.noSpaceWarning.SetActive(false);
		WorkshopUI.m_workingOnPC.busyWait.SetActive(false);
	}

	/// <summary>
	/// Nothing happens when the interactable is unchanged, so the interaction info is rebuilt only
	/// on a change.
	/// </summary>
	private void SetInteractable(IInteractable interactable)
	{
		if (m_interactable == interactable)
		{
			return;
		}
		if (m_interactable != null)
		{
			m_interactable.SetSelected(selected: false);
		}
		m_interactable = interactable;
		if (m_interactable != null)
		{
			m_interactable.SetSelected(selected: true);
			m_interactions = m_interactable.GetInteractionsForWOCState();
			CommonUI.ShowWorldInteractionInfo(m_interactions);
		}
		else
		{
			ShowDefaultInteractions();
		}
	}

	private void ShowDefaultInteractions()
	{
		// The default list stays empty unless verbose tutorial controls add the camera controls.
		m_interactions = new List<WorldInteraction>();
		if (Tutorial.ShowVerboseControls())
		{
			WorldInteraction.AddCameraControls(m_interactions);
		}
		CommonUI.ShowWorldInteractionInfo(m_interactions);
	}

	public override void BlockInput(bool block)
	{
		// Only the mode hotkeys in HandleInput read this flag.
		m_isInputBlocked = block;
	}

	public override void HideUI(bool hide)
	{
		WorkingOnPC workingOnPC = WorkshopUI.m_workingOnPC;
		if (workingOnPC != null)
		{
			workingOnPC.gameObject.SetActive(!hide);
		}
	}

	/// <summary>
	/// Uses its own RaycastAll of 1 unit with no layer mask, and takes the first ClickToCleanObject
	/// in the returned order. While the button is held, cleanliness rises by 0.25 per second, so 4
	/// s of holding adds 1.0.
	/// </summary>
	private void EsportsCleanDeskTick(Ray mouseRay)
	{
		RaycastHit[] hits = Physics.RaycastAll(mouseRay, 1f);
		ClickToCleanObject clickToCleanObject = null;
		if (hits.Length > 0)
		{
			for (int i = 0; i < hits.Length; i++)
			{
				clickToCleanObject = hits[i].collider.gameObject.GetComponent<ClickToCleanObject>();
				if ((bool)clickToCleanObject)
				{
					break;
				}
			}
		}
		if (clickToCleanObject != m_prevClickToClean)
		{
			ToolTips.Clear(m_prevClickToClean);
			m_prevClickToClean = clickToCleanObject;
		}
		if ((bool)clickToCleanObject)
		{
			ToolTips.Set("PartTypes/SpongeFunction".Localized(), clickToCleanObject);
		}
		if (PCBSInput.m_action.IsHeld())
		{
			m_cleanDeskSfx = SoundPlayer.Get().PlaySoundContinouslyAtSource(SceneOnlySingleton<EsportsStoryDLC>.Instance.Audio.m_useSponge, m_workStation.transform);
			if ((bool)clickToCleanObject)
			{
				clickToCleanObject.GetOwner().UpdateCleanliness(Time.deltaTime * 0.25f);
			}
		}
		else if ((bool)m_cleanDeskSfx)
		{
			m_cleanDeskSfx.Stop();
		}
	}
}
