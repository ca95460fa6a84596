/*
 * Keeps a list of mothership customisation slots and, before each render, rebuilds one command
 * buffer that redraws every renderer of each slot that asks for a highlight, using a material
 * picked by the slot's type. Awake must run before any drawing: it takes Camera.main and attaches
 * the buffer at CameraEvent.AfterEverything, so the highlight passes are drawn over the finished
 * frame. Slots join and leave through AddSlot and RemoveSlot, which log and ignore duplicate adds
 * and unknown removals. OnPreRender then clears and refills the buffer from the current slot list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace ElraTor
{
	/// <summary>
	/// Draws material highlights on the slot renderers during mothership customisations, similar to PCBS material highlights.
	/// </summary>
	public class CustomisationHighlightManager : SceneOnlySingleton<CustomisationHighlightManager>
	{ 
		/// <summary>
		/// Off is a no-added effect state, Highlighted is the pre-built styling for objects valid target for customisation on mothership/house.
		/// </summary>
		public enum HighlightState
		{
			Off = 0,
			Highlighted
		};

		/// <summary>
		/// Set once in Awake; the command buffer stays attached to this camera for the manager's
		/// lifetime.
		/// </summary>
		Camera m_sourceCamera;
		/// <summary>
		/// Refilled by OnPreRender and replayed by the camera after all its other rendering.
		/// </summary>
		CommandBuffer m_commandBuffer;

		/// <summary>
		/// Seven inspector-set materials, one per CustomisationSlotType, returned by
		/// GetMaterialForSlot.
		/// </summary>
		[SerializeField]
      	Material m_highlightedMaterialCounter;
		[SerializeField]
		Material m_highlightedMaterialFloor;
		[SerializeField]
		Material m_highlightedMaterialHanging;
		[SerializeField]
		Material m_highlightedMaterialLarge;
		[SerializeField]
		Material m_highlightedMaterialShelf;
		[SerializeField]
		Material m_highlightedMaterialStanding;
		[SerializeField]
		Material m_highlightedMaterialWall;

		bool m_modeEnabled = false;

		/// <summary>
		/// Registered slots; AddSlot keeps it free of duplicates, so a slot is never drawn twice in
		/// one frame.
		/// </summary>
		List<ITSupportMothershipCustomisationSlot> m_customisationSlots = new List<ITSupportMothershipCustomisationSlot>();

		protected override void Awake()
		{
			base.Awake();

			// Needs a camera tagged MainCamera in the scene; with none, Camera.main is null and
			// the AddCommandBuffer call below fails.
			m_sourceCamera = Camera.main;

			m_commandBuffer = new CommandBuffer();
			m_commandBuffer.name = "DrawCustomisationHighlights";

			m_sourceCamera.AddCommandBuffer (CameraEvent.AfterEverything, m_commandBuffer);
		}

		public void AddSlot(ITSupportMothershipCustomisationSlot _slot)
		{
			if(m_customisationSlots.Contains(_slot))
			{
				Debug.LogWarning("CustomisationHighlightManger:AddSlot:Slot already in list: " + _slot.name);
				return;
			}

			m_customisationSlots.Add(_slot);
		}

		public void RemoveSlot(ITSupportMothershipCustomisationSlot _slot)
		{
			if(!m_customisationSlots.Contains(_slot))
			{
				Debug.LogWarning("CustomisationHighlightManger:RemoveSlot:Slot not found in list: " + _slot.name);
				return;
			}

			m_customisationSlots.Remove(_slot);
		}

		public Material GetMaterialForSlot(ITSupportMothershipCustomisationSlot.CustomisationSlotType _slot)
		{
			// A slot type with no case here falls through to the error log and a null material.
			switch(_slot)
			{
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Counter: return m_highlightedMaterialCounter;
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Floor: return m_highlightedMaterialFloor;
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Hanging: return m_highlightedMaterialHanging;
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Large: return m_highlightedMaterialLarge;
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Shelf: return m_highlightedMaterialShelf;
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Standing: return m_highlightedMaterialStanding;
				case ITSupportMothershipCustomisationSlot.CustomisationSlotType.Wall: return m_highlightedMaterialWall;
			}

			Debug.LogErrorFormat("CustomisationHighlightManager:GetMaterialForSlot:Unable to match a material for slot type [{0}]: ", _slot);
			return null;
		}

		void OnPreRender()
		{
			// Clear the command buffer each frame and rebuild it from new data.
			m_commandBuffer.Clear ();

			m_modeEnabled = true;
			if(m_modeEnabled)
			{
				foreach(ITSupportMothershipCustomisationSlot slot in m_customisationSlots)
				{
					// Slots that are registered but do not currently want a highlight are skipped
					// whole.
					if(!slot.ShouldBeRenderedWithHighlight())
						continue;

					foreach(Renderer slotRenderer in slot.GetRenderers())
					{
						// A destroyed Unity renderer compares equal to null, so stale entries in a
						// slot's renderer list are passed over.
						if(slotRenderer == null)
							continue;

						if(!slotRenderer.enabled || !slot.gameObject.activeInHierarchy)
							continue;

						// Chosen per renderer from the slot's type, so all renderers of one slot
						// share one highlight material.
						Material highlightMaterial = GetMaterialForSlot(slot.GetSlotType());

						// Draw first submesh.
						m_commandBuffer.DrawRenderer(slotRenderer, highlightMaterial, 0);

						// Bunch of legacy objects use multiple submeshes.
						MeshFilter mf = slotRenderer.GetComponent<MeshFilter>();
						if(mf && mf.sharedMesh)
						{
							// Starts at 1 because submesh 0 was drawn above; e.g. a mesh with
							// subMeshCount 3 adds draws for submeshes 1 and 2. Renderers with no
							// MeshFilter get only submesh 0.
							for(int subMesh = 1; subMesh < mf.sharedMesh.subMeshCount; subMesh++)
							{
								m_commandBuffer.DrawRenderer(slotRenderer, highlightMaterial, subMesh);
							}
						}
					}
				}
			}
		}
	}
}
