/*
 * Holds a scheduled shop new-stock event: its day comes from the desc, and DidHappen reads
 * m_didHappen. TryReleaseStock returns false for every day and Trigger returns no email, so
 * neither changes any shop.
 */
using System;
using System.Collections.Generic;

namespace ElraTor
{
    public class ITSupportTabletShopNewStockEvent : ITSupportStoryScheduleEventBase
    {
        protected List<string> m_items = new List<string>();
        protected TabletShopBase m_tabletShop;
        protected ITSupportShopEmailMessage.ShopType m_shopType;
        protected bool m_didHappen;

        public ITSupportTabletShopNewStockEvent(string id, ITSupportStoryScheduleEventDesc storyEventDesc, int count = 1) : base(id, storyEventDesc)
        {
        }

        public int DayOfEvent { get { return m_storyEventDesc.m_day; } }
        public bool DidHappen { get { return m_didHappen; } }

        /// <summary>
        /// Drops every space and splits on commas, e.g. "A, B,C" gives A, B and C.
        /// </summary>
        public static void ParseParameters(string _parameters, out List<string> _parts)
        {
            _parts = new List<string>();
            _parameters = _parameters.Replace(" ", string.Empty);
            _parts.AddRange(_parameters.Split(','));
        }

        public bool TryReleaseStock(int _today)
        {
            return false;
        }

        public override Email Trigger()
        {
            return null;
        }
    }
}
