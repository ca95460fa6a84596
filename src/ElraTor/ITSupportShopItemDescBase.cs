using System;

namespace ElraTor
{
    /// <summary>
    /// Shared shop item description data; unset fields keep DataError sentinels so missing data can
    /// be detected.
    /// </summary>
    public class ITSupportShopItemDescBase
    {
        protected string m_id = DataError.missingID;
        protected int m_cost = DataError.missingCost;
        protected int m_minLevel;
        /// <summary>
        /// Defaults to int.MaxValue so an item with no kudos requirement set is never satisfied.
        /// </summary>
        protected int m_minPreReqKudos = Int32.MaxValue;
        protected int m_numDaysRemainsOnSale = -1;  // -1 is ignore
        protected bool m_availableAtStart;

        /// <summary>
        /// Unique identifier
        /// </summary>
        public string id
        {
            get { return m_id; }
        }

        /// <summary>
        /// Cost of the item
        /// </summary>
        public int cost
        {
            get { return m_cost; }
        }

        /// <summary>
        /// Minimum amount of Kudos required to use this item.
        /// </summary>
        public int MinRequiredKudos
        {
            get { return m_minPreReqKudos; }
        }

        /// <summary>
        /// Number of days before this item is no longer on sale. Default is -1 (item never expires)
        /// </summary>
        public int NumDaysRemainsOnSale
        {
            get { return m_numDaysRemainsOnSale; }
        }

        public bool AvailableAtStart
        {
            get { return m_availableAtStart; }
        }

        /// <summary>
        /// Error values for data checking
        /// </summary>
        public static class DataError
        {
            /// <summary>
            /// Left at the enum's default value, unlike invalidFlaw, which is explicitly BadData.
            /// </summary>
            public static readonly BargainBasementFlawType missingFlaw;
            public static readonly MothershipBrandFilter missingBrand;
            public static readonly MothershipBrandFilter invalidBrand;

            public static readonly string missingID = "MISSING_ID";
            public static readonly string invalidID = "INVALID_ID";
            public static readonly string missingType = "MISSING_TYPE";
            public static readonly string invalidType = "INCORRECT_TYPE";
            public static readonly int missingCost = -1;
            public static readonly int invalidCost = -2;

            public static readonly int missingPercentageFlaw = -1;
            public static readonly int invalidPercentageFlaw = -2;
            public static readonly BargainBasementFlawType invalidFlaw = BargainBasementFlawType.BadData;

            public static readonly string invalidPartID = "INVALID_PART_ID";
            public static readonly string missingAssetID = "NO_ASSET_ID";
            public static readonly string invalidAssetID = "INVALID_ASSET_ID";
        }
    }
}
