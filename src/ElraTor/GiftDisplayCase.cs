/*
 * Each frame it checks whether the story's progression object has changed by reference, and only
 * then redraws the shelf. Every gift is set up with its saved level, or NONE if it has none. A
 * watch is shown, with its team's localised manager text, only when its name is a known team with
 * a level other than NONE.
 */
using UnityEngine;

namespace ElraTor
{
    // The workshop shelf showing the gifts the competitors (by gift object name) and teams (by watch name) gave.
    public class GiftDisplayCase : MonoBehaviour
    {
        public Color m_lowColour = new Color(0.8f, 0.5f, 0.2f);
        public Color m_medColour = new Color(0.75f, 0.75f, 0.75f);
        public Color m_highColour = new Color(1f, 0.84f, 0f);

        [SerializeField] EsportsGift[] m_gifts = new EsportsGift[0];
        [SerializeField] EsportsGiftWatch[] m_watches = new EsportsGiftWatch[0];

        /// <summary>
        /// Only a different progression object triggers a redraw; changes inside the same object
        /// are not redrawn here.
        /// </summary>
        EsportsStoryDLC.EsportsProgression m_shownFor;

        // Shown again when a loaded save replaces the progression.
        void Update()
        {
            var dlc = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            if (m_shownFor == dlc.Progression)
            {
                return;
            }
            m_shownFor = dlc.Progression;
            var gifts = dlc.Progression.GetGiftData().Dictionary;
            foreach (var gift in m_gifts)
            {
                EsportsGift.GiftLevel level;
                // A gift with no saved entry shows as NONE.
                if (!gifts.TryGetValue(gift.name, out level))
                {
                    level = EsportsGift.GiftLevel.NONE;
                }
                gift.SetUp(this, level, gift.name);
            }
            foreach (var watch in m_watches)
            {
                var team = dlc.Teams.GetTeam(watch.name, false);
                EsportsGift.GiftLevel level;
                // A watch whose name is not a team, or whose team has no gift entry, is hidden.
                if (team == null || !gifts.TryGetValue(watch.name, out level))
                {
                    level = EsportsGift.GiftLevel.NONE;
                }
                watch.gameObject.SetActive(level != EsportsGift.GiftLevel.NONE);
                if (level != EsportsGift.GiftLevel.NONE)
                {
                    watch.SetUp(team.GetManagerGiftLookUp(level).Localized());
                }
            }
        }
    }
}
