/*
 * Switches between an inventory panel and a notes panel using two toggles. When a toggle turns on,
 * its handler shows the matching panel root, locks that toggle and applies that panel's controller
 * mode one frame later. An attention badge stays visible until the player first switches panels.
 * Start clears m_interactedWithSwitcherNotificationEnabled while it makes its own selection, so
 * that selection does not count as the player's interaction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InventoryPanelSwitcher : MonoBehaviour {

	public enum Panel {
		Inventory,
		Notes,
	}

	[System.Serializable]
	public struct PanelData {
		public Toggle toggle;
		public RectTransform panelRoot;
		public PCBSInput.GuiControllerMode guiControllerMode;
	}

	public PanelData m_inventoryPanelData;
	public PanelData m_notesPanelData;

	public RectTransform m_attentionBadge;

	bool m_interactedWithSwitcherNotificationEnabled;

	public void Start() {
		m_interactedWithSwitcherNotificationEnabled = false;
		var toggleGroup = GetComponent<ToggleGroup>();
		// Turning every toggle off first makes the ShowPanel call below actually change the
		// inventory toggle's value, because a Unity toggle only raises its change event when isOn
		// changes.
		toggleGroup.SetAllTogglesOff();

		ShowPanel(Panel.Inventory);

		m_attentionBadge.gameObject.SetActive(!WorkshopUI.m_inventory.EverInteractedWithPanelSwitcher);

		m_interactedWithSwitcherNotificationEnabled = true;
	}

	public void ShowPanel(Panel panel) {
		// Only sets toggle states; panel roots are switched by the handlers that run when a toggle
		// turns on.
		m_inventoryPanelData.toggle.isOn = (panel == Panel.Inventory);
		m_notesPanelData.toggle.isOn = (panel == Panel.Notes);
	}

	void ProcessPanelToggleSwitchedOn(Toggle selectedToggle) {
		m_inventoryPanelData.panelRoot.gameObject.SetActive(selectedToggle == m_inventoryPanelData.toggle);
		m_notesPanelData.panelRoot.gameObject.SetActive(selectedToggle == m_notesPanelData.toggle);
	}

	public void OnInventoryPanelToggleChanged() {
		// The selected toggle becomes non-interactable, so clicking it again cannot switch it off
		// and leave no panel shown; the toggle that turned off becomes clickable again.
		m_inventoryPanelData.toggle.interactable = !m_inventoryPanelData.toggle.isOn;
		if (m_inventoryPanelData.toggle.isOn) {
			StartCoroutine(CoSetGuiControllerModeAfterOneFrame(m_inventoryPanelData.guiControllerMode));
			OnInteractedWithSwitcher();
			ProcessPanelToggleSwitchedOn(m_inventoryPanelData.toggle);
		}
	}

	public void OnNotesPanelToggleChanged() {
		m_notesPanelData.toggle.interactable = !m_notesPanelData.toggle.isOn;
		if (m_notesPanelData.toggle.isOn) {
			StartCoroutine(CoSetGuiControllerModeAfterOneFrame(m_notesPanelData.guiControllerMode));
			OnInteractedWithSwitcher();
			ProcessPanelToggleSwitchedOn(m_notesPanelData.toggle);
		}
	}

	IEnumerator CoSetGuiControllerModeAfterOneFrame(PCBSInput.GuiControllerMode guiControllerMode) {
		// Waits one frame before changing PCBSInput.m_guiMode, so the mode change lands after the
		// panel switch the caller makes in this frame.
		yield return null;

		PCBSInput.m_guiMode = guiControllerMode;
		// With a joystick, focus is reset to the event system's first selected object so the
		// controller has a starting selection.
		if (PCBSInput.m_inputMode == PCBSInput.Mode.JOYSTICK) {
			var eventSystem = InputModule.s_instance.GetComponent<UnityEngine.EventSystems.EventSystem>();
			eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
		}
	}

	void OnInteractedWithSwitcher() {
		if (m_interactedWithSwitcherNotificationEnabled) {
			m_attentionBadge.gameObject.SetActive(false);
			WorkshopUI.m_inventory.EverInteractedWithPanelSwitcher = true;
		}
	}
}
