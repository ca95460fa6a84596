using PCBS;
using UnityEngine;

namespace ElraTor
{
    // The arena scene's presenter: plays the half-time, full-time and next-week shows for the story, keeps the
    // phone away while one runs, and times each set-up phase (from arriving or leaving a match to the next match).
    public class ArenaManager : SceneOnlySingleton<ArenaManager>
    {
        [SerializeField] ArenaFullTimeAnimation m_fullTime;
        [SerializeField] ArenaHalfTimeBackstageAnimation m_halfTime;

        bool m_halfTimeShowing;
        bool m_fullTimeShowing;
        bool m_inMatch;
        int m_setUpsDone;
        float m_setUpStart;

        void Start()
        {
            m_setUpStart = Time.time;
        }

        public bool IsPhoneAllowed()
        {
            return !m_halfTimeShowing && !m_fullTimeShowing;
        }

        public void ShowHalfTime(bool _show)
        {
            m_halfTimeShowing = _show;
            m_halfTime.Show(_show);
        }

        public void ShowFullTime()
        {
            ShowHalfTime(false);
            m_fullTimeShowing = true;
            m_fullTime.SetUpScreenDisplay();
            m_fullTime.Show();
        }

        // Null means the story is over, which plays the end show.
        public void ShowNextWeek(EsportsGameDesc _nextGame)
        {
            m_fullTimeShowing = true;
            m_fullTime.ShowNextWeekAnimation(_nextGame);
        }

        void Update()
        {
            bool inMatch = GameController.Get().GetCurrentGameState() == GameState.DLC_ArenaState;
            if (inMatch == m_inMatch)
            {
                return;
            }
            m_inMatch = inMatch;
            if (inMatch)
            {
                // The first set-up is the arena build; later ones are fixes during the interval.
                ESportsAchievements.CheckCompleteArenaSetUp(Time.time - m_setUpStart, m_setUpsDone > 0);
                m_setUpsDone++;
            }
            else
            {
                m_setUpStart = Time.time;
            }
        }
    }
}
