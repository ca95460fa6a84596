/*
 * Runs one customisation slot in the world. Its interaction either places the item the UI is
 * carrying or opens the customisation state for this slot. It spawns and replaces item visuals
 * under its spawn point and keeps the per-workshop placed count in the progression data in step.
 * Selection arrives through SetSelected, and each frame Update turns that flag and the UI's viewer
 * and carried-item state into a display state that toggles the slot's own visual. The slot
 * registers with the highlight manager on enable, which reads ShouldBeRenderedWithHighlight and
 * GetRenderers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor
{
	public class ITSupportMothershipCustomisationSlot : MonoInteractable
	{
		/// <summary>
		/// Display modes chosen by Update. Update never produces NOT_SET, so assigning NOT_SET
		/// makes the next Update see a change and reapply whatever state it computes.
		/// </summary>
		public enum CustomisationDisplayState
		{
			NOT_SET = -1,
			Off,
			ShowAllCustomisation,
			ShowSlot_Highlight,
			ShowItem_Solid
		}

		/// <summary>
		/// An item fits a slot when its SlotType equals this value. The inventory also walks these
		/// values, NOT_SET included, to build its category buttons.
		/// </summary>
		public enum CustomisationSlotType
		{
			NOT_SET = -1,
			Counter,
			Floor,
			Hanging,
			Large,
			Shelf,
			Standing,
			Wall
		}

		[SerializeField]
		private string m_uniqueID;

		[SerializeField]
		private GameObject m_slotVisualRoot;

		/// <summary>
		/// Renderers under the slot visual, cached in Awake and given to the highlight manager
		/// while no item description is set.
		/// </summary>
		private Renderer[] m_slotRenderers;

		[Header("Settings")]
		[SerializeField]
		private CustomisationSlotType m_slotType = CustomisationSlotType.NOT_SET;

		[SerializeField]
		private Transform m_spawnPos;

		/// <summary>
		/// Lets this slot be shown and selected before onboarding has flagged the first slot as
		/// shown.
		/// </summary>
		[SerializeField]
		private bool m_showDuringOnboarding;

		private ITSupportMothershipItemDesc m_currItemDesc;

		private ITSupportMothershipCustomisationItem m_currItem;

		/// <summary>
		/// Set by SetSelected and read by Update to pick the selected display states.
		/// </summary>
		private bool m_isCurrentlySelectedSlot;

		private CustomisationDisplayState m_currentDisplayState;

		public ITSupportMothershipCustomisationItem CurrentItem
		{
			get
			{
				return m_currItem;
			}
		}

		/// <summary>
		/// Null when the slot holds no item description.
		/// </summary>
		public string CurrItemID
		{
			get
			{
				if (m_currItemDesc == null)
				{
					return null;
				}
				return m_currItemDesc.id;
			}
		}

		public string UniqueID
		{
			get
			{
				return m_uniqueID;
			}
		}

		public void Awake()
		{
			if (m_slotVisualRoot != null)
			{
				// The slot visual is put on a fixed layer of its own, while spawned items are
				// switched to layer 0 in SpawnItem, so the two render on different layers.
				m_slotVisualRoot.layer = 28;
			}
			m_slotRenderers = m_slotVisualRoot.GetComponentsInChildren<Renderer>();
		}

		/// <summary>
		/// Offers nothing unless the UI allows customisation. While an item is carried it offers a
		/// place action, otherwise an action that enters the customisation state for this slot.
		/// </summary>
		public override List<WorldInteraction> GetInteractions()
		{
			List<WorldInteraction> list = new List<WorldInteraction>();
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.AllowedToSeeCustomisation())
			{
				if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing != null)
				{
					string text = string.Format("InWorldActions/CUSTOMISE_PLACE".Localized(), SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing.GetNameLocalised());
					list.Add(new WorldInteraction(text, WorldInteraction.Control.DEFAULT, delegate
					{
						// Placing uses up the carried item: it is spawned as a non-initial
						// placement, so its placed count rises, and then the UI's carried item is
						// cleared.
						SpawnItem(SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing, false);
						SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing = null;
					}));
				}
				else
				{
					list.Add(new WorldInteraction("InWorldActions/CUSTOMISE_CHOOSE".Localized(), WorldInteraction.Control.DEFAULT, delegate
					{
						GameController.Get().SetCurrentState(new ITSupportMothershipCustomisationState(this));
					}));
				}
			}
			return list;
		}

		public CustomisationSlotType GetSlotType()
		{
			return m_slotType;
		}

		/// <summary>
		/// Replaces the slot's contents with _item, or empties the slot when _item is null. Passing
		/// true for _initialSetup spawns the item without raising its placed count.
		/// </summary>
		public void SpawnItem(ITSupportMothershipItemDesc _item, bool _initialSetup)
		{
			// The old item is handed back first: its owned entry's placed count drops by one and
			// its object is destroyed.
			if (m_currItem != null)
			{
				ITSupportStoryDLC.ITSupportProgression.MothershipData.OwnedItemData ownedItemData = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_ownedItems.Dictionary[m_currItem.ItemDesc.id];
				if (ownedItemData != null)
				{
					ownedItemData.m_numPlacedInThisWorkshop--;
				}
				Object.Destroy(m_currItem.gameObject);
			}
			m_currItemDesc = _item;
			// With no new item, the empty slot visual is shown again and nothing is spawned.
			if (m_currItemDesc == null)
			{
				m_slotVisualRoot.SetActive(true);
				return;
			}
			GameObject gameObject = Object.Instantiate(_item.AssetVisual.gameObject);
			if (gameObject == null)
			{
				Debug.LogError("ITSupportMothershipCustomisationSlot:Unable to spawn visual for: " + m_currItemDesc.id);
				return;
			}
			m_currItem = gameObject.GetComponent<ITSupportMothershipCustomisationItem>();
			m_currItem.Initialise(m_currItemDesc);
			// A slot type mismatch only logs a warning; the item is still placed.
			if (m_currItemDesc.SlotType != m_slotType)
			{
				Debug.LogWarningFormat("ITSupportMothershipCustomisationSlot:Spawning an item [{0}] which should not fit in this slot [{1}]  type=[{2}]", new object[3] { m_currItemDesc.id, base.name, m_slotType });
			}
			// Parenting under the spawn point and resetting the local transform puts the item
			// exactly at the spawn pose, at unit scale.
			m_currItem.transform.SetParent(m_spawnPos);
			m_currItem.transform.localPosition = Vector3.zero;
			m_currItem.transform.localEulerAngles = Vector3.zero;
			m_currItem.transform.localScale = Vector3.one;
			m_currItem.SetRendererLayers(0);
			m_slotVisualRoot.gameObject.SetActive(false);
			// Resetting to NOT_SET makes the next Update differ from its computed state, so it
			// calls UpdateSelectionState and reapplies slot-visual visibility for the new
			// contents.
			m_currentDisplayState = CustomisationDisplayState.NOT_SET;
			if (!_initialSetup)
			{
				// For a normal placement the new item's placed count rises by one. Swapping item A
				// for B lowers A's count and raises B's.
				ITSupportStoryDLC.ITSupportProgression.MothershipData.OwnedItemData ownedItemData2 = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_ownedItems.Dictionary[m_currItem.ItemDesc.id];
				if (ownedItemData2 != null)
				{
					ownedItemData2.m_numPlacedInThisWorkshop++;
				}
			}
		}

		/// <summary>
		/// Shows the slot visual only for the two highlight states and records the new state.
		/// NOT_SET falls to the default branch, which only logs.
		/// </summary>
		private void UpdateSelectionState(CustomisationDisplayState _newState)
		{
			switch (_newState)
			{
			case CustomisationDisplayState.Off:
			case CustomisationDisplayState.ShowItem_Solid:
				m_slotVisualRoot.gameObject.SetActive(false);
				break;
			case CustomisationDisplayState.ShowSlot_Highlight:
			case CustomisationDisplayState.ShowAllCustomisation:
				m_slotVisualRoot.gameObject.SetActive(true);
				break;
			default:
				Debug.LogWarning("ITSupportMothershipCustomisationSlot:Unknown state: " + _newState);
				break;
			}
			m_currentDisplayState = _newState;
		}

		public override void SetSelected(bool selected)
		{
			m_isCurrentlySelectedSlot = selected;
		}

		/// <summary>
		/// An inactive viewer rejects at once. Otherwise the slot is unavailable if customisation
		/// isn't allowed, if onboarding hasn't shown the first slot and this slot isn't flagged for
		/// onboarding, or if a carried item's slot type differs. Example: while a Wall item is
		/// carried, a Shelf slot returns false.
		/// </summary>
		public override bool AvailableForSelection()
		{
			bool result = true;
			ITSupportStoryDLC instance = SceneOnlySingleton<ITSupportStoryDLC>.Instance;
			if (!instance.UI.CustomisationViewerActive)
			{
				return false;
			}
			if (!instance.UI.AllowedToSeeCustomisation())
			{
				result = false;
			}
			if (!instance.Progression.GetOnboardingData().CustomisationHasShownFirstSlot && !m_showDuringOnboarding)
			{
				result = false;
			}
			if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing != null && m_slotType != SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing.SlotType)
			{
				result = false;
			}
			return result;
		}

		public void ForceSelectionClear()
		{
			SetSelected(false);
		}

		public void OnEnable()
		{
			// Registration makes the highlight manager aware of this slot for as long as it is
			// enabled.
			SceneOnlySingleton<CustomisationHighlightManager>.Instance.AddSlot(this);
		}

		public void OnDisable()
		{
			// When no manager instance exists, the removal call is skipped.
			if (SceneOnlySingleton<CustomisationHighlightManager>.InstanceExists)
			{
				SceneOnlySingleton<CustomisationHighlightManager>.Instance.RemoveSlot(this);
			}
		}

		public bool ShouldBeRenderedWithHighlight()
		{
			// Only the two highlight states report true; NOT_SET and Off report false.
			switch (m_currentDisplayState)
			{
			case CustomisationDisplayState.Off:
			case CustomisationDisplayState.ShowItem_Solid:
				return false;
			case CustomisationDisplayState.ShowAllCustomisation:
			case CustomisationDisplayState.ShowSlot_Highlight:
				return true;
			default:
				return false;
			}
		}

		public Renderer[] GetRenderers()
		{
			// With an item description set, the highlight uses the spawned item's renderers;
			// otherwise it uses the slot visual's cached ones.
			if (m_currItemDesc != null)
			{
				return m_currItem.GetRenderers();
			}
			return m_slotRenderers;
		}

		/// <summary>
		/// A selected slot shows ShowItem_Solid if it holds an item, else ShowSlot_Highlight.
		/// Unselected, it shows ShowAllCustomisation when the viewer is active, onboarding permits
		/// the slot, and nothing is carried or the carried type matches; otherwise Off. Example:
		/// viewer active and a Floor item carried gives an unselected Wall slot Off.
		/// </summary>
		public void Update()
		{
			CustomisationDisplayState customisationDisplayState = CustomisationDisplayState.Off;
			if (m_isCurrentlySelectedSlot)
			{
				if (m_currItem != null)
				{
					customisationDisplayState = CustomisationDisplayState.ShowItem_Solid;
				}
				else
				{
					customisationDisplayState = CustomisationDisplayState.ShowSlot_Highlight;
				}
			}
			else if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CustomisationViewerActive && (SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownFirstSlot || m_showDuringOnboarding))
			{
				if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing != null)
				{
					if (m_slotType == SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.CurrentlyPlacing.SlotType)
					{
						customisationDisplayState = CustomisationDisplayState.ShowAllCustomisation;
					}
				}
				else
				{
					customisationDisplayState = CustomisationDisplayState.ShowAllCustomisation;
				}
			}
			// Only changes are applied, so the slot visual is toggled once per transition rather
			// than every frame.
			if (customisationDisplayState != m_currentDisplayState)
			{
				UpdateSelectionState(customisationDisplayState);
			}
		}
	}
}
