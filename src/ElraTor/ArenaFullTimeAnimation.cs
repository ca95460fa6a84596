/*
 * Drives the arena full-time screen. SetUpScreenDisplay fills the team names, logos, score, league
 * table and top-three podium from the story progression. Show sets the animator's result and
 * podium flags, starts the particles and schedules the screen's sounds. ShowNextWeekAnimation then
 * either previews the next game or plays the ending. Each sound is played by a coroutine on this
 * component that waits its own delay, counted from the call that scheduled it.
 */
using PCBS;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class ArenaFullTimeAnimation : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_animationRoot;

        [SerializeField]
        private Animator m_screenAnimator;

        [SerializeField]
        private Text m_ourTeamName;

        [SerializeField] 
        private RawImage m_ourTeamLogo;

        [SerializeField]
        private Text m_rivalName;

        [SerializeField]
        private RawImage m_rivalLogo;

        [SerializeField] 
        private Text m_score;

        [SerializeField]
        private MobilePhoneAppSportsLeagueTable m_leagueTable;

        [SerializeField]
        private GameObject m_nextWeekRoot;
        [SerializeField]
        private RawImage m_nextWeekGameLogo;
        [SerializeField] 
        private RawImage m_nextWeekGameBackdrop;

        [SerializeField]
        private RawImage[] m_podiumLogos;
        [SerializeField]
        private Text[] m_podiumTexts;

        [SerializeField]
        private ArenaParticles m_arenaParticles;

        [SerializeField]
        private Transform m_versusSound;

        [SerializeField]
        private Transform m_matchWinnerIndicatedSound;
        [SerializeField]
        private Transform m_matchWinnerTeamLogoMoveSound;

        [SerializeField]
        private Transform m_leagueResultsPodiumSound;

        [SerializeField]
        private Transform m_endDLCSound;
        [SerializeField]
        private float m_endDLCSoundDelay = 0f;

        [SerializeField]
        private float m_nextWeekAudioDelay = 1f;
        /// <summary>
        /// Delays count from the call that schedules each sound, not from the previous sound; with
        /// the defaults the versus sound plays 3.75 s and the podium sound 13 s after Show.
        /// </summary>
        [SerializeField]
        private float m_versusSoundDelay = 3.75f;
        [SerializeField]
        private float m_matchWinnerIndicatedSoundDelay = 4.75f;
        [SerializeField]
        private float m_matchWinnerTeamLogoMoveSoundDelay = 4.75f;
        [SerializeField]
        private float m_leagueResultsPodiumSoundDelay = 13f;

        /// <summary>
        /// Every sound this component schedules plays at this volume.
        /// </summary>
        float volume = 0.5f;

        public void Show()
        {
            EsportsStoryDLC EsportsStoryDLC = SceneOnlySingleton<EsportsStoryDLC>.Instance;
            EsportsStoryDLC.EsportsProgression progression = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;

            m_animationRoot.gameObject.SetActive(true);

            int ourScore = progression.OurArenaScore;
            int rivalScore = progression.RivalArenaScore;

            // Ties count as ours: at 2-2 rightWin is false, and it is true only when the rival's
            // score is strictly higher.
            if (rivalScore > ourScore)
            {
                m_screenAnimator.SetBool("rightWin", true);
            }
            else
            {
                m_screenAnimator.SetBool("rightWin", false);
            }

            // One flag drives both the animator's podium branch and the particle effect, so the
            // two stay in step.
            bool showPodium = EsportsStoryDLC.ShouldShowPodium();
            m_screenAnimator.SetBool("showPodium", showPodium);

            m_arenaParticles.Show(showPodium);

            // All four coroutines start now and run side by side; the matching 4.75 s defaults
            // make the winner and logo-move sounds play together.
            PlaySoundDelayed(m_versusSound, m_versusSoundDelay, volume);
            PlaySoundDelayed(m_matchWinnerIndicatedSound, m_matchWinnerIndicatedSoundDelay, volume);
            PlaySoundDelayed(m_matchWinnerTeamLogoMoveSound, m_matchWinnerTeamLogoMoveSoundDelay, volume);
            PlaySoundDelayed(m_leagueResultsPodiumSound, m_leagueResultsPodiumSoundDelay, volume);
        }

        public void SetUpScreenDisplay()
        {
            //Our Team
            EsportsTeamDesc ourTeam = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.CurrentTeam;

            m_ourTeamName.text = ourTeam.GetLocalisedName();
            m_ourTeamLogo.texture = ourTeam.LogoSmall;


            //Rival Team
            EsportsTeamDesc rivalTeam = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.GetCurrentRival();

            m_rivalName.text = rivalTeam.GetLocalisedName();
            m_rivalLogo.texture = rivalTeam.LogoSmall;

            //Score
            m_score.text = string.Format("{0}-{1}", SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.OurArenaScore,  SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.RivalArenaScore);

            //League Table
            EsportsEventResults results = SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EventResults[SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EventResults.Count-1];
            // The results are the last entry of EventResults, so at least one event must be
            // recorded before this runs; the same object feeds the podium below.
            m_leagueTable.ShowArenaResults(results);

            //Podium
            for(int ii = 0; ii < 3; ++ii)
            {
                // Positions 0 to 2 are first to third place; m_podiumLogos and m_podiumTexts each
                // need at least three entries.
                EsportsTeamDesc matchResult = results.GetTeamInPosition(ii);

                m_podiumLogos[ii].texture = matchResult.LogoSmall;
                m_podiumTexts[ii].text = matchResult.GetLocalisedName();
            }
        }

        public void ShowNextWeekAnimation(EsportsGameDesc _nextGame)
        {
            // A null next game means no game follows: the end trigger and sound play, and the
            // next-week panel stays hidden.
            if(_nextGame == null)
            {
                //Tournament is over.
                m_screenAnimator.SetTrigger("ShowEndDLC");
                PlaySoundDelayed(m_endDLCSound, m_endDLCSoundDelay, volume);

                return;
            }

            m_nextWeekGameLogo.texture = _nextGame.LogoOnly;
            m_nextWeekGameBackdrop.texture = _nextGame.LogoBackground;
            m_nextWeekRoot.gameObject.SetActive(true);

            // Unlike the other sounds, this clip comes from the story DLC's audio settings rather
            // than from a field on this component.
            PlaySoundDelayed(SceneOnlySingleton<EsportsStoryDLC>.Instance.Audio.m_arenaNextWeek, m_nextWeekAudioDelay, volume);

            m_screenAnimator.SetTrigger("ShowNextWeek");
            m_arenaParticles.ShowNextWeek();
        }

        /// <summary>
        /// The wait runs as a coroutine of this component, so deactivating or destroying its
        /// GameObject before the delay ends cancels the pending sound.
        /// </summary>
        private void PlaySoundDelayed(Transform _sound, float _delay, float _volume)
        {
            StartCoroutine(PlaySoundDelayedCoroutine(_sound, _delay, volume));
        }

        private static System.Collections.IEnumerator PlaySoundDelayedCoroutine(Transform _sound, float _delay, float _volume)
        {
            yield return new WaitForSeconds(_delay);
            SoundPlayer.Get().Play2DSoundAtVolume(_sound, _volume);
        }
    }
}
