/*
 * Toggles three effect roots as one set: each call goes through SetRoots, which writes all three
 * flags, so Show never leaves the next-week root on and ShowNextWeek turns the other two off.
 */
using UnityEngine;

namespace ElraTor
{
    // The arena's celebration effects: full-time bursts, podium confetti and next-week fireworks.
    public class ArenaParticles : MonoBehaviour
    {
        [SerializeField] GameObject m_fullTimeRoot;
        [SerializeField] GameObject m_podiumRoot;
        [SerializeField] GameObject m_nextWeekRoot;

        void Awake()
        {
            SetRoots(false, false, false);
        }

        public void Show(bool _showPodium)
        {
            SetRoots(true, _showPodium, false);
        }

        public void ShowNextWeek()
        {
            SetRoots(false, false, true);
        }

        void SetRoots(bool _fullTime, bool _podium, bool _nextWeek)
        {
            // An unassigned root is skipped rather than throwing.
            if (m_fullTimeRoot != null) m_fullTimeRoot.SetActive(_fullTime);
            if (m_podiumRoot != null) m_podiumRoot.SetActive(_podium);
            if (m_nextWeekRoot != null) m_nextWeekRoot.SetActive(_nextWeek);
        }
    }
}
