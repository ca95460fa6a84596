/*
 * Fills one entry of the picker list from an item description, or, when the description is null,
 * acts as the entry that removes the slot's current item. Outside manifest view it refreshes every
 * frame, so stock counts and the removal entry follow placements made while the list is open.
 * Pressing its button passes its description, null included, back to the owning picker's
 * PlaceItem.
 */
namespace ElraTor
{
    public class ITSupportMothershipCustomisationPickerUIItem : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] UnityEngine.UI.RawImage m_icon;
        [UnityEngine.SerializeField] UnityEngine.UI.Text m_name;
        [UnityEngine.SerializeField] UnityEngine.UI.Button m_button;
        [UnityEngine.SerializeField] UnityEngine.UI.Text m_buttonText;
        [UnityEngine.SerializeField] UnityEngine.UI.Text m_stockText;

        ITSupportMothershipCustomisationPickerUI m_owner;
        ITSupportMothershipItemDesc m_item;

        ITSupportStoryDLC.ITSupportProgression.MothershipData.OwnedItemData m_itemOwnershipInfo;

        UnityEngine.Texture m_emptyTexture;

        bool m_manifestView;

        public ITSupportMothershipItemDesc ItemDesc { get { return m_item; } }

        //-------------------------------------------------------------------------
        public void Initialise(ITSupportMothershipCustomisationPickerUI _owner, ITSupportMothershipItemDesc _item, bool _isManifestView)
        {
            m_owner = _owner;
            m_item = _item;

            if (m_item != null)
            {
                m_itemOwnershipInfo = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().GetOwnedItem(_item.id);
            }

            // The icon texture as set on the template, kept so the removal entry can return to it
            // when the slot is empty.
            m_emptyTexture = m_icon.mainTexture;
            m_manifestView = _isManifestView;

            if (m_item == null)
            {
                m_buttonText.text = "Mothership/REMOVE_ITEM".Localized(true);
            }
            else
            {
                m_buttonText.text = "Mothership/PLACE_ITEM".Localized(true);
                ShowItem(_item);
            }

            // Button visibility follows the owner's Inspector flag, not _isManifestView.
            m_button.gameObject.SetActive(!_owner.IsManifestView);
        }

        //-------------------------------------------------------------------------
        //-Callback when one of these items is chosen:
        public void OnPlaceButtonPressed()
        {
            m_owner.PlaceItem(m_item);
        }

        //-------------------------------------------------------------------------
        private void ShowItem(ITSupportMothershipItemDesc _item)
        {
            m_name.text = _item.GetNameLocalised();
            m_icon.texture = _item.Icon;

            m_button.interactable = true;

            if (!m_manifestView && m_itemOwnershipInfo != null)
            { 
                // Stock still free in this workshop. Example: 3 owned with 2 placed shows "1/3"
                // and stays usable; with 3 placed it shows "0/3" and the button is disabled.
                int availableStock = m_itemOwnershipInfo.m_totalOwned - m_itemOwnershipInfo.m_numPlacedInThisWorkshop;
                m_stockText.text = string.Format("{0}/{1}", availableStock, m_itemOwnershipInfo.m_totalOwned);

                if (availableStock <= 0)
                {
                    m_button.interactable = false;
                }
            }
            else
            {
                // Also reached when there is no ownership record for the item.
                m_stockText.gameObject.SetActive(false);
            }
        }

        public void Update()
        {
            if(!m_manifestView)
            { 
                //-This whole bonkers rickety function exists because we create a "remove slot" thing out of empty data:
                if (m_item == null)
                {
                    // The removal entry shows the item currently in the slot, so the player sees
                    // what would be removed. Its button label stays the remove text set in
                    // Initialise.
                    ITSupportMothershipCustomisationItem item = m_owner.GetCurrentSlotItem();

                    if(item == null)
                    {
                        //-If there's no item in the slot at this time, we should keep a boring empty item to remove nothing:
                        m_name.text = string.Empty;
                        m_icon.texture = m_emptyTexture;
                        m_button.interactable = false;

                        m_stockText.gameObject.SetActive(false);
                    }
                    else
                    { 
                        ShowItem(item.ItemDesc);
                    }
                }
                else
                {
                    ShowItem(m_item);
                }
            }
        }
    }
}
