/*
 * Adds to WorkStation a saved record of the fitted keyboard, mouse, mouse pad and monitor, plus
 * control over whether those peripherals are visible. The base Data returns null, so methods that
 * use Data rely on a subclass such as ExtendedWorkStation overriding it. OnConfigChange copies the
 * fitted peripheral ids into Data. SetUpPeripherals does the reverse and rebuilds the parts from
 * the stored ids. Hiding the monitor only sets its canvas group's alpha to zero; hiding any other
 * peripheral disables the first Renderer under its slot.
 */
using TMPro;
using UnityEngine;
using static ElraTor.EsportsStoryDLC;
using static ElraTor.EsportsStoryDLC.EsportsProgression;

namespace ElraTor{
	public class ExtendedWorkStationBase : WorkStation {
		[SerializeField] private CanvasGroup m_canvasGroupForMonitor;

		protected virtual ExtendedWorkStationData Data {
			get {
				return null;
			}
		}

		/// <summary>
		/// Returns null when the slot or its peripheral is absent. Such a null id is stored as it
		/// is, and SetPeripheral later skips it.
		/// </summary>
		public string GetPeripheralID(PartDesc.Type _type) {
			PeripheralSlot slot = GetPeripheralSlot (_type);
			if (slot == null) {
				return null;
			}
			Peripheral peripheral = slot.GetPeripheral ();
			if (peripheral == null) {
				return null;
			}
			return peripheral.GetDesc ().m_id;
		}
	
		public override void OnConfigChange() {
			base.OnConfigChange ();
			Data.m_keyboardPeripheralID = GetPeripheralID(PartDesc.Type.Keyboards);
			Data.m_mousePeripheralID = GetPeripheralID(PartDesc.Type.Mice);
			Data.m_mousePadPerhiperalID = GetPeripheralID(PartDesc.Type.MousePads);
			Data.m_monitorPeripheralID = GetPeripheralID(PartDesc.Type.Monitors);
		}

		public void SetUpPeripherals () {
			var keyboard = Data.m_keyboardPeripheralID;
			var mouse = Data.m_mousePeripheralID;
			var mousePad = Data.m_mousePadPerhiperalID;
			var monitor = Data.m_monitorPeripheralID;

			SetPeripheral(PartDesc.Type.Keyboards, keyboard);
			SetPeripheral(PartDesc.Type.Mice, mouse);
			SetPeripheral(PartDesc.Type.MousePads, mousePad);
			SetPeripheral(PartDesc.Type.Monitors, monitor);
		}

		private void SetPeripheral (PartDesc.Type _slot, string _id) {
			// A null or empty id leaves the slot as it is.
			if (string.IsNullOrEmpty(_id)) {
				return;
			}

			PartDesc part = PartsDatabase.GetPartFromID(_id);
			// A fresh PartInstance is built from the part's id and swapped into the slot.
			PartInstance instance = new PartInstance (part.m_id);
			PeripheralSlot pSlot = GetPeripheralSlot(_slot);
			pSlot.SwapPerif (instance);
		}

		public void ShowDisplayOnMonitor (bool _show) {
			float alpha = 1f;
			if (!_show) {
				alpha = 0f;
			}

			if (m_canvasGroupForMonitor != null) {
				m_canvasGroupForMonitor.alpha = alpha;
			}
		}

		/// <summary>
		/// The monitor counts as visible while the canvas group's alpha is above zero. This reads
		/// the canvas group without a null check.
		/// </summary>
		private bool IsMonitorAllowedToShowDisplay() {
			return m_canvasGroupForMonitor.alpha > 0f;
		}

		public void HidePerhipheral (PartDesc.Type _slot) {
			if (_slot == PartDesc.Type.Monitors) {
				ShowDisplayOnMonitor (false);
			} else {
				PeripheralSlot slot = GetPeripheralSlot (_slot);
				// GetComponentInChildren also checks the slot's own object, and returns the first
				// Renderer it finds.
				Renderer component = slot.GetComponentInChildren<Renderer> ();
				component.enabled = false;
			}

			// We want the PC to update now.
			OnConfigChange();
		}

		public bool IsPeripheralVisible (PartDesc.Type _slot) {
			if (_slot == PartDesc.Type.Monitors) {
				return IsMonitorAllowedToShowDisplay ();
			} else {
				PeripheralSlot slot = GetPeripheralSlot (_slot);
				Renderer component = slot.GetComponentInChildren<Renderer> ();
				// if it is null we had no peripheral. So its invisible 
				if (component == null) {
					return false;
				}
				return component.enabled;
			}
		}
	}
}
