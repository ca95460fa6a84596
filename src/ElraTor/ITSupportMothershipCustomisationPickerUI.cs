/*
 * Shows a scrolling list of mothership items in one of two modes. Show lists the owned items that
 * match a customisation slot's type, led by a removal entry, and PlaceItem puts the chosen item
 * into that slot. ShowManifest lists given item ids, and PlaceAllFromManifest hands all of them to
 * a placement game state. Each listed entry is a PickerUIItem copy spawned from a template, kept
 * in m_currentItems and destroyed on the next listing or on Hide.
 */
using System.Linq;

namespace ElraTor
{
    public class ITSupportMothershipCustomisationPickerUI : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UnityEngine.GameObject m_uiRoot;
        [UnityEngine.SerializeField] UnityEngine.Transform m_contentRoot;

        [UnityEngine.SerializeField] ITSupportMothershipCustomisationPickerUIItem m_displayItemPrefab;

        /// <summary>
        /// Set in the Inspector. List entries read it to hide their place buttons, separately from
        /// the manifest flag passed when spawning.
        /// </summary>
        [UnityEngine.SerializeField] bool m_isManifestView;

        [UnityEngine.SerializeField] UnityEngine.GameObject m_noItemsRoot;
        [UnityEngine.SerializeField] UnityEngine.GameObject m_itemsRoot;
        [UnityEngine.SerializeField] UnityEngine.UI.ScrollRect m_scrollRect;

        ITSupportMothershipCustomisationSlot m_currentSlot;
        System.Collections.Generic.List<ITSupportMothershipCustomisationPickerUIItem> m_currentItems = new System.Collections.Generic.List<ITSupportMothershipCustomisationPickerUIItem>(64);

        /// <summary>
        /// Only ShowManifest sets this, so it keeps its value until the next ShowManifest.
        /// </summary>
        bool m_allowClickToExit;

        public bool IsManifestView { get { return m_isManifestView; } }

        //-------------------------------------------------------------------------
        private void Awake()
        {
            m_uiRoot.SetActive(false);
            // The template stays inactive in the scene; copies are activated in SpawnUIItem after
            // being initialised.
            m_displayItemPrefab.gameObject.SetActive(false);
        }

        //-------------------------------------------------------------------------
        public void Show(ITSupportMothershipCustomisationSlot _slot)
        {
            m_currentSlot = _slot;

            m_currentSlot.SetSelected(true);
            m_uiRoot.SetActive(true);

            // 1 is the top of a vertical ScrollRect, so each opening starts at the first entry.
            m_scrollRect.verticalNormalizedPosition = 1f;

            ShowMatchingItems(m_currentSlot.GetSlotType());
        }

        public void ShowManifest(System.Collections.Generic.List<string> _itemsToShow, bool allowClickToExit)
        {
            m_uiRoot.SetActive(true);

            ShowMatchingItems(_itemsToShow);

            m_allowClickToExit = allowClickToExit;
        }

        //-------------------------------------------------------------------------
        public void Hide()
        {
            m_uiRoot.SetActive(false);

            // Null after a manifest listing, since only Show sets a slot.
            if (m_currentSlot != null)
                m_currentSlot.SetSelected(false);

            m_currentSlot = null;

            ClearCurrentItems();
        }

        public bool IsShowing()
        {
            return m_uiRoot.activeSelf;
        }

        public void ExternalExitState()
        {
            if (m_allowClickToExit)
            {
                GameController.Get().GoBackExternal();
            }
        }

        //-------------------------------------------------------------------------
        //-Spawn and setup a display item:
        ITSupportMothershipCustomisationPickerUIItem SpawnUIItem(ITSupportMothershipItemDesc _item, bool _manifestView = false)
        {
            ITSupportMothershipCustomisationPickerUIItem uiItem = UnityEngine.GameObject.Instantiate(m_displayItemPrefab);
            uiItem.Initialise(this, _item, _manifestView);
            uiItem.transform.SetParent(m_contentRoot);
            // SetParent keeps world scale by default, which can leave the copy scaled by its new
            // parent; setting the local scale to one undoes that.
            uiItem.transform.localScale = UnityEngine.Vector3.one;
            uiItem.gameObject.SetActive(true);
            
            return uiItem;
        }

        //--------------------------------------------------------------------------------
        //-Show items of a given type:
        void ShowMatchingItems(ITSupportMothershipCustomisationSlot.CustomisationSlotType _type)
        {
            //-Clear the current items:
            ClearCurrentItems();

            //-Get the items:
            System.Collections.Generic.List<ITSupportMothershipItemDesc> items = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.OwnedItemsOfType(_type);

            //-Show the approriate root
            if (items.Count == 0)
            {
                // With no owned items of this type, not even the removal entry is listed, so an
                // occupied slot can't be emptied from this list.
                m_noItemsRoot.SetActive(true);
                m_itemsRoot.SetActive(false);
            }
            else
            {
                m_noItemsRoot.SetActive(false);
                m_itemsRoot.SetActive(true);

                //-Spawn a fake removal item at the start:
                m_currentItems.Add(SpawnUIItem(null));

                //-Attempt to spawn all items:
                foreach (ITSupportMothershipItemDesc item in items)
                {
                    m_currentItems.Add(SpawnUIItem(item));
                }
            }
            
            UIHelper.UpdateLayout(m_contentRoot);
        }

        void ShowMatchingItems(System.Collections.Generic.List<string> _itemIDs)
        {
            //-Clear the current items:
            ClearCurrentItems();

            // Ids are shown in list order. An unknown id is logged twice (by GetItemFromID and
            // here) and skipped, and a repeated id gets its own entry each time.
            foreach (string id in _itemIDs)
            {
                ITSupportMothershipItemDesc item = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetItemFromID(id);

                if (item == null)
                {
                    UnityEngine.Debug.LogWarning("ITSupportMothershipCustomisationPicker:Unable to match ID to item: " + id);
                    continue;
                }

                m_currentItems.Add(SpawnUIItem(item, true));
            }

            UIHelper.UpdateLayout(m_contentRoot);
        }

        void ClearCurrentItems()
        {
            //-The destruction is necessary since the items are Instantiated, so they'd never get cleaned up otherwise.
            for (int i = 0; i < m_currentItems.Count; i++)
            {
                UnityEngine.GameObject.Destroy(m_currentItems[i].gameObject);
            }

            m_currentItems.Clear();
        }

        public void PlaceAllFromManifest()
        {
            // ToArray copies the descriptions before the state change, so the new state's array
            // doesn't depend on m_currentItems afterwards. After ShowManifest every entry has a
            // description, so the array holds no nulls.
            ITSupportMothershipPlaceItemState state = new ITSupportMothershipPlaceItemState(m_currentItems.Select(x => { return x.ItemDesc; }).ToArray());
            GameController.instance.GoToPreviousState();
            GameController.instance.SetCurrentState(state);
        }

        /// <summary>
        /// Uses the m_currentSlot set by Show, so it serves slot listings. A null _item is the
        /// removal entry: the remove sound plays and onboarding is untouched. The first non-null
        /// placement triggers the first-remove onboarding message and sets the saved flag so the
        /// message isn't shown again.
        /// </summary>
        public void PlaceItem(ITSupportMothershipItemDesc _item)
        {
            //-Spawn the item:
            m_currentSlot.ForceSelectionClear();
            m_currentSlot.SpawnItem(_item, false);

            //-Play appropriate audio:
            if (_item == null)
            {
                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_customisationRemoveItem);
            }
            else
            {
                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_customisationPlaceItem);

                //-Show onboarding the first time you place an item:
                if (!SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownFirstRemove)
                {
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_CUSTOMISATION_FIRST_REMOVE, false);
                    SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetOnboardingData().CustomisationHasShownFirstRemove = true;
                }
            }

            //-Mark the result as currently being worked on:
            if (m_currentSlot.CurrentItem != null)
            {
                // The slot's new item, if any, is marked as worked on, which keeps its collider
                // off until the player moves away; then the slot is selected again.
                m_currentSlot.CurrentItem.SetAsBeingCurrentlyWorkedOn(true);
            }
            m_currentSlot.SetSelected(true);
        }

        /// <summary>
        /// Returns null when the slot holds nothing. The removal entry polls this every frame to
        /// mirror the slot's current item.
        /// </summary>
        public ITSupportMothershipCustomisationItem GetCurrentSlotItem()
        {
            if (m_currentSlot.CurrentItem == null) return null;
            return m_currentSlot.CurrentItem;
        }
    }
}
