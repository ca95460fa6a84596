/*
 * Sports app with a home screen and three sub-screens (teams, league and games), with exactly one
 * active at a time. Start initialises the team and game lists and enters HOME. Back from a
 * sub-screen returns to HOME, while back from HOME asks the phone to go to its own home screen.
 * Closing the app resets it to HOME, so it always reopens there.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace ElraTor
{
    public class MobilePhoneAppSports : MobilePhoneAppBase
    {
        enum SportsMode
        {
            /// <summary>
            /// Starting at -1 lets the first SetCurrentMode(HOME) get past the same-mode early
            /// return and set the screens.
            /// </summary>
            UNSET = -1,
            HOME,
            TEAMS,
            LEAGUE,
            GAMES
        }
        SportsMode m_currMode = SportsMode.UNSET;

        [SerializeField] GameObject m_homeScreen;
        [SerializeField] MobilePhoneAppSportsLeagueTable m_leagueScreen;
        [SerializeField] MobilePhoneAppSportsTeamList m_teamsScreen;
        [SerializeField] MobilePhoneAppSportsGameList m_gamesScreen;


        private void Start()
        {
            m_teamsScreen.Initialise();
            m_gamesScreen.Initialise();

            SetCurrentMode(SportsMode.HOME);
        }

        public override void OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            if(m_currMode == SportsMode.HOME)
            {
                m_mobilePhone.OnHomeButtonPressed();
            }
            else
            {
                SetCurrentMode(SportsMode.HOME);
            }
        }

        public override void OnClosed()
        {
            base.OnClosed();
            SetCurrentMode(SportsMode.HOME);
        }

        /// <summary>
        /// Repeating the current mode does nothing. Only LEAGUE has an entry hook, and StartShowing
        /// runs before the league screen's object is activated below.
        /// </summary>
        void SetCurrentMode(SportsMode _mode)
        {
            if (m_currMode == _mode)
                return;

            m_currMode = _mode;

            switch(m_currMode)
            {
                case SportsMode.LEAGUE:
                {
                    m_leagueScreen.StartShowing();
                }
                break;
            }

            // Exactly one of the four roots ends up active.
            m_homeScreen.SetActive(m_currMode == SportsMode.HOME);
            m_leagueScreen.gameObject.SetActive(m_currMode == SportsMode.LEAGUE);
            m_teamsScreen.gameObject.SetActive(m_currMode == SportsMode.TEAMS);
            m_gamesScreen.gameObject.SetActive(m_currMode == SportsMode.GAMES);
        }

        [UsedImplicitly]
        public void OnTeamsButtonPressed()
        {
            MobilePhone.PlaySelectSound();
            SetCurrentMode(SportsMode.TEAMS);
        }

        [UsedImplicitly]
        public void OnLeaguesButtonPressed()
        {
            MobilePhone.PlaySelectSound();
            SetCurrentMode(SportsMode.LEAGUE);
        }

        [UsedImplicitly]
        public void OnGamesButtonPressed()
        {
            MobilePhone.PlaySelectSound();
            SetCurrentMode(SportsMode.GAMES);
        }

        [UsedImplicitly]
        public override bool ShouldShowBackButton()
        {
            // The phone consults this only in IT-support mode. In other modes it shows the back
            // button whenever any app is open.
            return m_currMode != SportsMode.HOME;
        }

        public override void Tick()
        {
            base.Tick();
        }
    }
}
