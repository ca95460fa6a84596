/*
 * Holds one mothership shop item, filled column by column from an HTML table row through
 * ImportProp. Brand and slot columns are parsed from text into enums; an unknown value gives
 * BadData or NOT_SET and logs a warning. Validate checks the id, brand, asset ID and cost against
 * the sentinel values in MothershipDataError and reports every problem in one error log.
 * Initialise needs the asset ID already imported, because it loads both the prefab and the icon
 * with that ID as the key. The name and description come from localisation keys built from the id.
 */
using System;
using System.Collections.Generic;
using I2.Loc;

namespace ElraTor
{
    public class ITSupportMothershipItemDesc : ITSupportShopItemDescBase, HTMLTableReadable
    {
        public static class MothershipDataError
        {
            /// <summary>
            /// missingBrand and invalidBrand have no initialiser, so both hold the enum's default
            /// value.
            /// </summary>
            public static readonly MothershipBrandFilter missingBrand;
            public static readonly MothershipBrandFilter invalidBrand;
            public static readonly string missingID = "MISSING_ID";
            public static readonly string invalidID = "INVALID_ID";
            public static readonly string missingAssetID = "NO_ASSET_ID";
            public static readonly string invalidAssetID = "INVALID_ASSET_ID";
            public static readonly MothershipTypeFilter missingType;
            public static readonly MothershipTypeFilter invalidType = MothershipTypeFilter.BadData;
            /// <summary>
            /// Validate compares against these: a cost of -1 reports MISSING_COST and a cost of -2
            /// reports INVALID_COST.
            /// </summary>
            public static readonly int missingCost = -1;
            public static readonly int invalidCost = -2;
        }

        /// <summary>
        /// Starts at the missing sentinel and is replaced only when a non-empty Brand column is
        /// imported.
        /// </summary>
        private MothershipBrandFilter m_brand = MothershipDataError.missingBrand;
        public MothershipBrandFilter brand => m_brand;

        /// <summary>
        /// Starts at the missing sentinel until a non-empty Asset ID column is imported; it is also
        /// the lookup key for both the prefab and the icon.
        /// </summary>
        private string m_assetID = MothershipDataError.missingAssetID;
        public string assetID => m_assetID;

        private ITSupportMothershipCustomisationSlot.CustomisationSlotType m_slotType;
        public ITSupportMothershipCustomisationSlot.CustomisationSlotType SlotType => m_slotType;

        private UnityEngine.GameObject m_assetVisual;
        public UnityEngine.GameObject AssetVisual => m_assetVisual;

        private UnityEngine.Texture2D m_icon;
        public UnityEngine.Texture2D Icon => m_icon;

        public void Initialise()
        {
            // An empty ID or the literal "None" leaves m_assetVisual and m_icon unset.
            if (!string.IsNullOrEmpty(assetID) && assetID != "None")
            {
                var directoryPrefab = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory("MothershipItems");
                if (directoryPrefab != null)
                {
                    var assetPrefab = assetID;
                    // The as cast yields null, rather than throwing, if the stored asset is not a
                    // GameObject.
                    m_assetVisual = directoryPrefab.RetrieveAsset(assetPrefab) as UnityEngine.GameObject;
                }

                // The icon is looked up under the same asset ID, but in a separate directory.
                var directoryIcon = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory("MothershipIcons");
                if (directoryIcon != null)
                {
                    var assetIcon = assetID;
                    m_icon = directoryIcon.RetrieveAsset(assetIcon) as UnityEngine.Texture2D;
                }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive; for example, "brand_1" or null falls through to
        /// the warning and returns BadData.
        /// </summary>
        private MothershipBrandFilter ParseBrand(string _brandString)
        {
            if (_brandString != null)
            {
                switch (_brandString)
                {
                    case "Brand_1": return MothershipBrandFilter.Brand_1;
                    case "Brand_2": return MothershipBrandFilter.Brand_2;
                    case "Brand_3": return MothershipBrandFilter.Brand_3;
                    case "Brand_4": return MothershipBrandFilter.Brand_4;
                    case "Brand_5": return MothershipBrandFilter.Brand_5;
                }
            }

            UnityEngine.Debug.LogWarning("ITSupportMothership:Unknown brand type: " + _brandString);
            return MothershipBrandFilter.BadData;
        }

        /// <summary>
        /// Unlike ParseBrand, matching ignores case, so "wall" and "WALL" both give Wall; anything
        /// else logs a warning and returns NOT_SET.
        /// </summary>
        private ITSupportMothershipCustomisationSlot.CustomisationSlotType ParseSlotType(string _slotString)
        {
            if (string.Equals(_slotString, "Counter", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Counter;
            }

            if (string.Equals(_slotString, "Floor", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Floor;
            }
            if (string.Equals(_slotString, "Hanging", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Hanging;
            }

            if (string.Equals(_slotString, "Large", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Large;
            }

            if (string.Equals(_slotString, "Shelf", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Shelf;
            }

            if (string.Equals(_slotString, "Standing", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Standing;
            }

            if (string.Equals(_slotString, "Wall", StringComparison.InvariantCultureIgnoreCase))
            {
                return ITSupportMothershipCustomisationSlot.CustomisationSlotType.Wall;
            }

            UnityEngine.Debug.LogWarning("ITSupportMothershipItemDesc:ParseSlotType:Unknown slot type: " + _slotString);
            return ITSupportMothershipCustomisationSlot.CustomisationSlotType.NOT_SET;
        }

        public bool ImportProp(string name, string value, GetString errorStack)
        {
            // Empty cells count as not imported, so the field keeps whatever value it already had.
            if (string.IsNullOrEmpty(value))
                return false;

            // Returns true for every recognised column name and false for unknown ones, even when
            // the value itself could not be parsed.
            switch(name)
            {
                case "Id":
                    m_id = value;
                    return true;
                case "Brand":
                    m_brand = ParseBrand(value);
                    return true;
                case "Asset ID":
                    m_assetID = value;
                    return true;
                case "Cost":
                    // On a non-numeric value, TryParse writes 0 into m_cost, and the column still
                    // counts as imported.
                    int.TryParse(value, out m_cost);
                    return true;
                case "Slot Type":
                    m_slotType = ParseSlotType(value);
                    return true;
                case "Min level":
                    m_minLevel = HTMLTableReader.GetIntFromString(errorStack, value);
                    return true;
                case "Min % through":
                    // Reads m_id and m_minLevel as they stand at this moment, so the Id and Min
                    // level columns must be imported before this one for their values to be used.
                    m_minPreReqKudos = LevelProgression.GetPercentThroughLevel(errorStack, m_id, m_minLevel, value);
                    return true;
                case "Days Available":
                    m_numDaysRemainsOnSale = HTMLTableReader.GetIntFromString(errorStack, value);
                    return true;
                case "Already Available":
                    // Any value other than "yes", in any letter case, leaves m_availableAtStart
                    // unchanged.
                    if (string.Equals(value, "yes", StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_availableAtStart = true;
                    }
                    return true;
                default: return false;
            }
        }
        /// <summary>
        /// Checks all four fields and gathers every failure before deciding. For example, an asset
        /// ID still at NO_ASSET_ID plus a cost of -2 logs "Item "X" is invalid, because of
        /// MISSING_ASSET_ID, INVALID_COST!" and returns false.
        /// </summary>
        public bool Validate()
        {
            List<string> errors = new List<string>();
            if (m_id == MothershipDataError.missingID)
            {
                errors.Add("MISSING_ID");
            }
            else if (m_id == MothershipDataError.invalidID)
            {
                errors.Add("INVALID_ID");
            }

            if (m_brand == MothershipDataError.missingBrand)
            {
                errors.Add("MISSING_BRAND");
            }
            else if (m_brand == MothershipDataError.invalidBrand)
            {
                errors.Add("INVALID_BRAND");
            }

            if (m_assetID == MothershipDataError.missingAssetID)
            {
                errors.Add("MISSING_ASSET_ID");
            }
            else if (m_assetID == MothershipDataError.invalidAssetID)
            {
                errors.Add("INVALID_ASSET_ID");
            }

            if (m_cost == MothershipDataError.missingCost)
            {
                errors.Add("MISSING_COST");
            }
            else if (m_cost == MothershipDataError.invalidCost)
            {
                errors.Add("INVALID_COST");
            }
            if (errors.Count > 0)
            {
                var reason = string.Join(", ", errors.ToArray());
                UnityEngine.Debug.LogErrorFormat("Mothership: Item \"{0}\" is invalid, because of {1}!", m_id, reason);
                return false;
            }
            return true;
        }

        public string DebugString()
        {
            // Gives, for example, "chair: Brand_2, chair_prefab, Wall, 150", listing the id, then
            // brand, asset ID, slot type and cost.
            string[] strs = new string[]
            {
                Enum.GetName(typeof(MothershipBrandFilter), m_brand),
                m_assetID,
                Enum.GetName(typeof(ITSupportMothershipCustomisationSlot.CustomisationSlotType), m_slotType),
                m_cost.ToString()
            };
            return string.Format("{0}: {1}", m_id, string.Join(", ", strs));
        }

        public string GetNameLocalised()
        {
            // The key is "Mothership/" plus the id; the description uses the same key with
            // "_Description" added.
            return ("Mothership/" + id).Localized();
        }

        public string GetDescriptionLocalised()
        {
            return ("Mothership/" + id + "_Description").Localized();
        }
    }
}
