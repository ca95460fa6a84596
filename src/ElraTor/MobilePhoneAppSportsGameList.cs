/*
 * Pages through the esports games one at a time. Initialise copies the games into an array and
 * shows the first. Next and previous wrap around the ends and play the select sound. LateUpdate
 * jumps to any spot pressed on the page indicator, without a sound. m_currGameIndex is the shared
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class MobilePhoneAppSportsGameList : MonoBehaviour
    {
        [SerializeField] Text m_gameName;
        [SerializeField] MobilePhoneAppSportsGameEntry m_gameEntry;
        [SerializeField] GameObject m_prevButton;
        [SerializeField] GameObject m_nextButton;
        [SerializeField] MobilePhoneAppPageIndicator m_pageIndicator;

        EsportsGameDesc[] m_gameDescriptions;
        int m_currGameIndex;

        public void Initialise()
        {
            var iterator = SceneOnlySingleton<EsportsStoryDLC>.Instance.Games.GetGamesIterator();

            // The array is sized from the iterator's Count and filled in iteration order.
            m_gameDescriptions = new EsportsGameDesc[iterator.Count];
            int index = 0;

            foreach(var d in iterator)
            {
                m_gameDescriptions[index] = d;
                ++index;
            }

            // Requires at least one game, since index 0 is read directly.
            ShowGame(0);
        }
        
        void ShowGame(int _index)
        {
            m_currGameIndex = _index;
            m_gameEntry.Setup(m_gameDescriptions[m_currGameIndex]);
            m_gameName.text = m_gameDescriptions[m_currGameIndex].GetLocalisedName();

            m_pageIndicator.ShowPage(m_currGameIndex);
        }

        /// <summary>
        /// Wraps past the end. For example, with three games, index 2 goes to 0.
        /// </summary>
        public void OnNextButtonPress()
        {
            int index = m_currGameIndex;
            if(index < m_gameDescriptions.Length-1)
            {
                ++index;
            }
            else
            {
                index = 0;
            }

            MobilePhone.PlaySelectSound();
            ShowGame(index);
        }

        /// <summary>
        /// Wraps past the start. For example, with three games, index 0 goes to 2.
        /// </summary>
        public void OnPrevButtonPress()
        {
            int index = m_currGameIndex;
            if(index > 0)
            {
                --index;
            }
            else
            {
                index = m_gameDescriptions.Length - 1;
            }

            MobilePhone.PlaySelectSound();
            ShowGame(index);
        }

        /// <summary>
        /// ShowGame calls ShowPage, which resets the pressed spot to -1, so each press is acted on
        /// once. Pressing the spot that is already showing leaves the record set but changes
        /// nothing.
        /// </summary>
        private void LateUpdate()
        {
            int pageSpot = m_pageIndicator.GetLastSpotPressed();

            if (pageSpot != -1)
            {
                if(pageSpot != m_currGameIndex)
                {
                    ShowGame(pageSpot);
                }
            }
        }
    }
}
