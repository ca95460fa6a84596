/*
 * Highlights one page spot out of a set and records which spot was last pressed, with -1 meaning
 * none. ShowPage clears that record and activates only the spot whose index equals the page, so an
 * out-of-range page leaves every spot off.
 */
using UnityEngine;

namespace ElraTor
{
    public class MobilePhoneAppPageIndicator : MonoBehaviour
    {
        [SerializeField] GameObject[] m_highlightSpots;
        int m_lastSpotPressed = -1;

        public int GetLastSpotPressed()
        {
            return m_lastSpotPressed;
        }

        public void ShowPage(int _page)
        {
            m_lastSpotPressed = -1;

            for (int i = 0; i < m_highlightSpots.Length; i++)
            {
                m_highlightSpots[i].SetActive(i == _page);
            }
        }

        public void SetSpotPressed(int _index)
        {
            m_lastSpotPressed = _index;
        }
    }
}
