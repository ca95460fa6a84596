/*
 * Manages the mothership items of the DLC story. Initialise loads item descriptions from a table
 * asset, validates them and indexes them by id, then sets up the shop, the scene's hidden
 * collectibles and the delivery box. LoadProgression runs once saved progress is available and
 * refreshes the shop stock, the delivery box, each collectible's visibility and the items placed
 * in the current workshop's customisation slots. Owned items, delivery box contents and placed
 * customisation items all live in the progression's mothership data rather than in this component,
 * so those queries go through SceneOnlySingleton<ITSupportStoryDLC>. GetItemFromID and
 * OwnedItemsOfType use the id dictionary built in Initialise, so before Initialise runs they find
 * no items.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElraTor
{
    public class ITSupportMothership : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.TextAsset m_mothershipItemsData;
        [UnityEngine.SerializeField] private TabletShopMothership m_mothershipShop;
        [UnityEngine.SerializeField] private ITSupportMothershipDeliveryBox m_deliveryBox;
        [UnityEngine.SerializeField] private UnityEngine.Transform m_collectiblesAndGifts;

        /// <summary>
        /// Every valid description, including any whose id repeats; lookups by id go through
        /// m_itemDescDictionary instead.
        /// </summary>
        private List<ITSupportMothershipItemDesc> m_itemDescs = new List<ITSupportMothershipItemDesc>();
        private Dictionary<string, ITSupportMothershipItemDesc> m_itemDescDictionary = new Dictionary<string, ITSupportMothershipItemDesc>();
        private List<ITSupportMothershipCollectible> m_mothershipCollectibles = new List<ITSupportMothershipCollectible>();

        /// <summary>
        /// Reads and writes the saved list directly, so additions made here become part of the
        /// progression data rather than a copy held by this component.
        /// </summary>
        public List<string> DeliveryBoxItems
        {
            get { return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_deliveryBoxItems; }
            private set { SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_deliveryBoxItems = value; }
        }

        #region CommonCode
        public void Initialise()
        {
            //-Retrieve and initialise items:
            m_itemDescs = HTMLTableReader.GetContents<ITSupportMothershipItemDesc>(m_mothershipItemsData).Values.ToList();

            // Walks backwards so that removing an invalid entry doesn't shift the entries still to
            // be visited. Example: with 3 descs where index 1 fails, index 2 is processed first,
            // then index 1 is removed, and index 0 is still at the same position.
            for (int i = m_itemDescs.Count - 1; i >= 0; i--)
            {
                ITSupportMothershipItemDesc itemDesc = m_itemDescs[i];

                if (!itemDesc.Validate())
                {
                    UnityEngine.Debug.LogErrorFormat("Mothership: Removed invalid item description {0}", itemDesc.id);
                    m_itemDescs.Remove(itemDesc);
                }
                else
                {
                    itemDesc.Initialise();

                    // Because of the backward walk, the entry later in m_itemDescs is added first,
                    // and an earlier one with the same id is the one left out of the dictionary;
                    // it still remains in m_itemDescs.
                    if (m_itemDescDictionary.ContainsKey(itemDesc.id))
                    {
                        UnityEngine.Debug.LogWarning("ITSupportMothership:Initialise:There is an Item desc with a duplicate ID. Latter will be ignored: " + itemDesc.id);
                    }
                    else
                    {
                        m_itemDescDictionary.Add(itemDesc.id, itemDesc);
                    }
                }
            }

            //-Fill the shop with something to begin with:
            m_mothershipShop.Initialise();

            if (m_collectiblesAndGifts != null)
            {
                foreach (UnityEngine.Transform child in m_collectiblesAndGifts)
                {
                    ITSupportMothershipCollectible collectible = child.GetComponent<ITSupportMothershipCollectible>();

                    // Children without an ITSupportMothershipCollectible are skipped, and only
                    // direct children of m_collectiblesAndGifts are checked, not deeper
                    // descendants.
                    if (collectible)
                    {
                        collectible.Initialise();
                        m_mothershipCollectibles.Add(collectible);
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("UnsetReference: m_collectiblesAndGifts! If there are collectibles in the scene, they won't be initialized.");
            }

            if (m_deliveryBox)
                m_deliveryBox.Initialise();

            //-When debugging, make the shop totally full with only new items - useful for unlocking things:
            if (SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.StartWithFullShops)
            {
                // Adds each description to the shop stock once with New availability, on top of
                // what the shop's own Initialise stocked above.
                TabletShopMothership shop = GetShop();

                foreach (ITSupportMothershipItemDesc itemDesc in m_itemDescs)
                {
                    shop.AddToStock(itemDesc.id, TabletShopStockAvailability.New, 1, -1);
                }
            }
        }
        //--------------------------------------------------------------------------
        //- Retrieve the list of all descriptions for items:
        public List<ITSupportMothershipItemDesc> GetItemDescriptions()
        {
            return m_itemDescs;
        }

        // Retrieve the mothership's shop:
        public TabletShopMothership GetShop()
        {
            return m_mothershipShop;
        }

        // Add an Item to the delivery box
        public void AddToDeliveryBox(string _itemID)
        {
            // The box is shown on every addition, even when the id is already in the list;
            // repeated ids are kept as separate entries.
            DeliveryBoxItems.Add(_itemID);

            if (m_deliveryBox)
                m_deliveryBox.Show(true);
        }

        public void AddToDeliveryBox(string[] _itemIDs)
        {
            foreach(string id in _itemIDs)
            {
                AddToDeliveryBox(id);
            }
        }

        // Same as above but accepts a comma-separated string as an argument where the strings are unique IDs of mothership items
        public void AddCommaSeparatedIDsToDeliveryBox(string _commaSeparatedList)
        {
            // Split does not trim, so "a, b" yields "a" and " b", and an empty string yields one
            // empty id; each piece is passed on unchanged.
            string[] split = _commaSeparatedList.Split(',');

            AddToDeliveryBox(split);
        }

        public bool IsCollected(string _itemID)
        {
            return SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().IsItemOwned(_itemID);
        }

        public bool DeliveriesWaiting()
        {
            return (DeliveryBoxItems.Count > 0);
        }

        #endregion


        // Called when the progression has been loaded:
        public void LoadProgression()
        {
            // FillCustomisationSlots at the end resolves saved ids through the dictionary built in
            // Initialise, so Initialise must already have run.
            m_mothershipShop.LoadStock();

            if (m_deliveryBox)
                m_deliveryBox.Initialise();

            if (m_collectiblesAndGifts)
            {
                foreach (UnityEngine.Transform child in m_collectiblesAndGifts)
                {
                    ITSupportMothershipCollectible collectible = child.GetComponent<ITSupportMothershipCollectible>();

                    if (collectible)
                    {
                        collectible.LoadState();
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("UnsetReference: m_collectiblesAndGifts! If there are collectibles in the scene, their progression won't be loaded.");
            }

            FillCustomisationSlots();
        }

        /// <summary>
        /// Linear search by UniqueID over the slots found in the scene. Returns the first match, or
        /// logs and returns null when none matches.
        /// </summary>
        ITSupportMothershipCustomisationSlot GetSlotForID(ITSupportMothershipCustomisationSlot[] _allSlots, string _id)
        {
            foreach (ITSupportMothershipCustomisationSlot slot in _allSlots)
            {
                if (slot.UniqueID == _id)
                    return slot;
            }

            UnityEngine.Debug.LogError("ITSupportMothership:Unable to match ID to slot: " + _id);
            return null;
        }

        /// <summary>
        /// Maps the three known workshop scene names to 0, 1 and 2. Any other name logs an error
        /// and falls back to 0, so that scene reads and shows workshop 0's saved customisation.
        /// </summary>
        int GetWorkshopCustomisationIndex(string _name)
        {
            //-Presume the engineer's shed. This is all rather nasty and cludgy, but this is an edge case of an edge case so can accept it:
            int sceneIndex = 0;

            if (_name == "Workshop_DLC2_1")
            {
                sceneIndex = 0;
            }
            else  if (_name == "Workshop_DLC2_2")
            {
                sceneIndex = 1;
            }
            else if (_name == "Workshop_DLC2_3")
            {
                sceneIndex = 2;
            }
            else
            {
                UnityEngine.Debug.LogError("ITSupportMothership:FillCustomisationSlots:Unable to match scene name to scene index. Wrong customisation items will be shown: " + _name);
            }

            return sceneIndex;
        }

        public int GetCurrentWorkshopCustomisationIndex()
        {
            string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

            return GetWorkshopCustomisationIndex(sceneName);
        }

        void FillCustomisationSlots()
        {
            //-Fetch the customisation slots for this workshop:
            ITSupportMothershipCustomisationSlot[] customisationSlots = UnityEngine.GameObject.FindObjectsOfType<ITSupportMothershipCustomisationSlot>();

            //-Match customisation slots?
            int customisationIndex = GetCurrentWorkshopCustomisationIndex();

            //-Read the save data:
            ITSupportStoryDLC.ITSupportProgression.MothershipData data = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData();

            //-IIf the list is empty, then we've not got any progression for this workshop - it might be the first time we've visited it or we're continuing from an old save:
            if (data.m_placedCustomisationItemsPerWorkshop[customisationIndex] == null)
            {
                UnityEngine.Debug.LogWarning("ITSupportMothership:FillCustomisationSlots:No customisation data for this scene. This is fine if it's the first time you load a workshop");
                return;
            }

            //-Spawn items in each slot:
            if (customisationSlots.Length != data.m_placedCustomisationItemsPerWorkshop[customisationIndex].Count)
            {
                UnityEngine.Debug.LogError("ITSupportStoryDLC:Progression:DoPostLoad:Mis-match between number of saves customisation slots, and the number in the scene.");
            }

            // A count mismatch is only logged, and the loop still runs over the smaller count.
            // Example: 6 slots in the scene and 4 saved entries restore 4 entries and leave the
            // other 2 slots as they are. Entries are matched to slots by saved slot id rather than
            // by position, because FindObjectsOfType returns objects in no set order.
            int minCount = UnityEngine.Mathf.Min(customisationSlots.Length, data.m_placedCustomisationItemsPerWorkshop[customisationIndex].Count);
            for (int i = 0; i < minCount; i++)
            {
                //-Default to removing whatever's already in the slot:
                ITSupportMothershipItemDesc itemToPlace = null;
                // Both saved lists are indexed by the same i, so this workshop's slot id list is
                // read in parallel with its placed item list.
                string savedSlotID = data.m_customisationSlotIDsPerWorkshop[customisationIndex][i];
                string savedItemID = data.m_placedCustomisationItemsPerWorkshop[customisationIndex][i];

                ITSupportMothershipCustomisationSlot slot = GetSlotForID(customisationSlots, savedSlotID);
                if (slot == null)
                {
                    UnityEngine.Debug.LogError("ITSupportMothership:FillCustomisationSlots:Unable to find a slot for ID: " + savedSlotID);
                    continue;
                }

                // An empty or null saved id, or an id with no description, leaves itemToPlace
                // null, and SpawnItem is then called with null for that slot.
                if (!string.IsNullOrEmpty(savedItemID))
                {
                    itemToPlace = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.GetItemFromID(savedItemID);
                    if (itemToPlace == null)
                    {
                        UnityEngine.Debug.LogError("ITSupportStoryDLC:Progression:DoPostLoad:Unable to find an item to match the saved id: " + savedItemID);
                    }
                }

                //-Place the item:
                slot.SpawnItem(itemToPlace, true);
            }
        }

        //-For the dev builds - just fill them with nice random items:
        public void FillCustomisationSlotsWithRandom()
        {
            //-Fetch the customisation slots for this workshop:
            ITSupportMothershipCustomisationSlot[] customisationSlots = UnityEngine.GameObject.FindObjectsOfType<ITSupportMothershipCustomisationSlot>();

            //-Spawn items in each slot:
            foreach (ITSupportMothershipCustomisationSlot slot in customisationSlots)
            {
                // Picks from the player's owned items that match each slot's type, not from every
                // description.
                List<ITSupportMothershipItemDesc> ownedItemsForThisSlot = SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.OwnedItemsOfType(slot.GetSlotType());

                ITSupportMothershipItemDesc chosenItem = ownedItemsForThisSlot.ChooseRandom();

                slot.SpawnItem(chosenItem, true);
            }
        }

        // Gift the player all the items in the mothership
        public void GiveAllItems()
        {
            // Clearing first replaces earlier ownership instead of adding to it. Each entry of
            // m_itemDescs is then added once.
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().ClearOwnedItems();

            foreach (ITSupportMothershipItemDesc itemDesc in m_itemDescs)
            {
                SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().AddOwnedItem(itemDesc.id);
            }
        }

        // Collect an item so the player can use it:
        public void CollectItem(string _id)
        {
            SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().AddOwnedItem(_id);
        }

        /// <summary>
        /// Returns null for an unknown id and logs an error unless _showError is false. Callers
        /// such as FillCustomisationSlots and OwnedItemsOfType check for that null.
        /// </summary>
        public ITSupportMothershipItemDesc GetItemFromID(string _id, bool _showError = true)
        {
            if (!m_itemDescDictionary.ContainsKey(_id))
            {
                if (_showError)
                {
                    UnityEngine.Debug.LogError("ITSupportMothership:GetItemForID:No matching ID: " + _id);
                }

                return null;
            }

            return m_itemDescDictionary[_id];
        }

        /// <summary>
        /// Builds a new list on each call, in the order the owned-items dictionary enumerates its
        /// keys. Each unknown owned id also logs an error through GetItemFromID.
        /// </summary>
        public List<ITSupportMothershipItemDesc> OwnedItemsOfType(ITSupportMothershipCustomisationSlot.CustomisationSlotType _type)
        {
            List<ITSupportMothershipItemDesc> items = new List<ITSupportMothershipItemDesc>();

            foreach (string key in SceneOnlySingleton<ITSupportStoryDLC>.Instance.Progression.GetMothershipData().m_ownedItems.Dictionary.Keys)
            {
                // An owned ID with no description gives null here and is skipped.
                ITSupportMothershipItemDesc desc = GetItemFromID(key);

                if (desc != null && desc.SlotType == _type)
                {
                    items.Add(desc);
                }
            }

            return items;
        }

        /// <summary>
        /// Collects the ids of descriptions flagged AvailableAtStart, in m_itemDescs order, and
        /// hands the whole list to the shop in one call.
        /// </summary>
        public void GiveInitialItems()
        {
            //-Construct an ID list:
            List<string> initialItems = new List<string>();
            foreach (ITSupportMothershipItemDesc itemDesc in m_itemDescs)
            {
                if (itemDesc.AvailableAtStart)
                {
                    initialItems.Add(itemDesc.id);
                }
            }

            GetShop().GiveInitialItems(initialItems);
        }
    }
}
