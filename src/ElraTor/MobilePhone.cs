/*
 * Drives the phone UI, which hosts a set of app components and tracks at most one open app. Start
 * gives every app a back-reference to the phone and then returns to the home screen without sound.
 * Opening an app closes the previous one and sets each app's showing state. The home button hides
 * every app. Each frame, Update refreshes the clock and date text for whichever DLC mode is
 * active, then ticks either the open app or, on the home screen, every app's icon badge.
 * LateUpdate sets back-button visibility from the open app and then performs any auto-open queued
 * through SetAutoOpenApp.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace ElraTor
{
    public class MobilePhone : MonoBehaviour
    {
        // config
        [SerializeField] MobilePhoneAppBase[] m_apps;
        /// <summary>
        /// The open app, or null on the home screen. IsOnHomeScreen, Update and LateUpdate all
        /// treat null as meaning the home screen.
        /// </summary>
        MobilePhoneAppBase m_currApp;

        /// <summary>
        /// Every root in this array is switched on or off together in LateUpdate.
        /// </summary>
        [SerializeField] GameObject[] m_backButtonRoots;

        [SerializeField] CanvasGroup m_canvasGroup;
        [SerializeField] Text m_actualTimeText;
        [SerializeField] GameObject m_homeButton;

        [Header("Date and Arena Timer")]
        [SerializeField] GameObject m_dateRoot;
        [SerializeField] Text       m_dateText;
        [SerializeField] GameObject m_arenaTimerRoot;
        [SerializeField] Text       m_arenaTimerText;
        [SerializeField] GameObject m_arenaTimerNormalRoot;
        [SerializeField] GameObject m_arenaTimerFrozenRoot;

        /// <summary>
        /// Starts at -1 so the first IT-support Update rebuilds the date strings, unless the
        /// current day is itself -1.
        /// </summary>
        int m_lastDateUpdateDay = -1;
        string m_longDateString;
        string m_shortDateString;
        
        /// <summary>
        /// Starts at -1 and realtimeSinceStartup is never negative, so the first IT-support Update
        /// always builds the time string.
        /// </summary>
        int m_lastTimeUpdateInMinutes = -1;
        string m_currTimeString;

        /// <summary>
        /// An app queued by SetAutoOpenApp. It is opened in the next LateUpdate and then cleared.
        /// </summary>
        MobilePhoneAppBase m_forceOpenApp;

        [UsedImplicitly]
        public void Start()
        {
            // Each app gets its phone reference before any app can be opened. App back handlers
            // call back into the phone through this reference.
            for (int i = 0; i < m_apps.Length; i++)
            {
                m_apps[i].Initialise(this);
            }

            if (GameController.IsEsportsDLC())
            {
                SceneOnlySingleton<EsportsStoryDLC>.Instance.Conversations.ResetAllConversations();
            }

            // Starts on the home screen with every app's UI root hidden, and plays no cancel
            // sound.
            OnHomeButtonPressedInternal(false);
        }

        /// <summary>
        /// In IT-support mode, the open app is only suspended or resumed and stays open. In other
        /// modes, becoming unavailable returns silently to the home screen, and becoming available
        /// does nothing beyond the canvas group flags.
        /// </summary>
        public void SetAvailable(bool _available)
        {
            m_canvasGroup.blocksRaycasts = _available;
            m_canvasGroup.interactable = _available;

            if(GameController.IsITSupportDLC())
            {
                if(m_currApp != null)
                {
                    if(_available)
                    {
                        m_currApp.OnResume();
                    }
                    else
                    {
                        m_currApp.OnSuspend();
                    }
                }
            }
            else
            {
                if(!_available)
                {
                    OnHomeButtonPressedInternal(false);
                }
            }
        }

        public void OnHomeButtonPressed()
        {
            OnHomeButtonPressedInternal();
        }

        public void OnHomeButtonPressed_NoSound()
        {
            OnHomeButtonPressedInternal(false);
        }

        [UsedImplicitly]
        void OnHomeButtonPressedInternal(bool _playAudio = true)
        {
            for (int i = 0; i < m_apps.Length; i++)
            {
                m_apps[i].SetShowing(false);
            }

            if (_playAudio)
                PlayCancelSound();

            CloseCurrentApp();
        }

        /// <summary>
        /// Calls OnClosed exactly once and clears the reference, so a second call does nothing.
        /// </summary>
        void CloseCurrentApp()
        {
            if (m_currApp != null)
            {
                m_currApp.OnClosed();
                m_currApp = null;
            }
        }

        [UsedImplicitly]
        public void OnBackButtonPressed()
        {
            PlayCancelSound();
            // Assumes an app is open, because m_currApp is dereferenced directly. LateUpdate only
            // shows the back buttons while one is.
            m_currApp.OnBackButtonPressed();
        }

        [UsedImplicitly]
        public void OnAppIconPressed(int _appIndex)
        {
            OpenAppAndShowData(_appIndex, null);
        }

        /// <summary>
        /// Looks the app up by array position. For example, with four apps and index 2, apps 0, 1
        /// and 3 are hidden and app 2 becomes current. An out-of-range index hides every app and
        /// leaves m_currApp null, which is the home screen, but the select sound still plays.
        /// ForceOpenItem runs after SetShowing, so the app's OnStartShowing has already run.
        /// </summary>
        public void OpenAppAndShowData(int _appIndex, string _data, bool _playSound = true)
        {
            CloseCurrentApp();

            for (int i = 0; i < m_apps.Length; i++)
            {
                if (i == _appIndex)
                {
                    m_currApp = m_apps[i];
                    m_apps[i].SetShowing(true);
                    if (_data != null)
                        m_apps[i].ForceOpenItem(_data);
                }
                else
                {
                    m_apps[i].SetShowing(false);
                }
            }

            if (_playSound)
            {
                PlaySelectSound();
            }
        }

        /// <summary>
        /// Unlike OpenAppAndShowData, this takes the instance directly and neither hides the other
        /// apps nor plays a sound.
        /// </summary>
        void OpenApp(MobilePhoneAppBase _app)
        {
            CloseCurrentApp();

            m_currApp = _app;
            _app.SetShowing(true);
        }

        /// <summary>
        /// Plays the phone or tablet select sound for the active DLC. With neither mode active it
        /// plays nothing.
        /// </summary>
        public static void PlaySelectSound()
        {
            if (GameController.IsEsportsDLC())
            {
                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<EsportsStoryDLC>.Instance.Audio.m_phoneSelect);
            }
            else if (GameController.IsITSupportDLC())
            {
                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_tabletSelect);
            }
        }

        public static void PlayCancelSound()
        {
            if (GameController.IsEsportsDLC())
            {
                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<EsportsStoryDLC>.Instance.Audio.m_phoneCancel);
            }
            else if (GameController.IsITSupportDLC())
            {
                SoundPlayer.Get().Play2DSound(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_tabletCancel);
            }
        }
        
        /// <summary>
        /// A non-negative PhaseTimer shows the arena timer; a PhaseTimer of 0 still counts as a
        /// timer. A negative value shows the calendar date instead. The two roots are mutually
        /// exclusive, and each text is written only while its root is shown.
        /// </summary>
        void UpdateArenaTimeOrDate()
        {
            var esports = SceneOnlySingleton<EsportsStoryDLC>.Instance;

            var phaseTimer = esports.Progression.PhaseTimer;
            bool showArenaTimer = false;

            if (phaseTimer >= 0.0f)
            {
                showArenaTimer = true;
                m_arenaTimerText.text = UtilityTime.LocaliseTimeShort(phaseTimer);
            }
            else
            {
                m_dateText.text = CareerStatus.Get().GetCalendar().GetDateString(CareerStatus.Get().GetToday(), "dddd, dd MMMM");
            }

            m_dateRoot.SetActive(!showArenaTimer);
            m_arenaTimerRoot.SetActive(showArenaTimer);

            if (showArenaTimer)
            {
                // The normal and frozen timer variants are opposites, so exactly one of them is
                // active under the timer root.
                m_arenaTimerNormalRoot.SetActive(!esports.TimerFrozenForEasyMode());
                m_arenaTimerFrozenRoot.SetActive(esports.TimerFrozenForEasyMode());
            }
        }

        public bool IsOnHomeScreen()
        {
            return m_currApp == null;
        }

        /// <summary>
        /// The request is deferred to the next LateUpdate. A later call before then replaces it,
        /// and passing null cancels it.
        /// </summary>
        public void SetAutoOpenApp(MobilePhoneAppBase _app)
        {
            m_forceOpenApp = _app;
        }

        [UsedImplicitly]
        void Update()
        {
            if (GameController.IsEsportsDLC())
            {
                // In Esports mode, the clock text is rebuilt on every frame.
                m_actualTimeText.text = UtilityTime.GetCurrentTimeLocalised(true);
                UpdateArenaTimeOrDate();
            }
            else if (GameController.IsITSupportDLC())
            {
                bool dirty = false;

                m_homeButton.SetActive(!IsOnHomeScreen());

                // Real time is split into whole minutes since startup. For example, 125 seconds
                // gives minute 2, and the time string is rebuilt only when that number changes.
                int minuteRealtime = Mathf.FloorToInt(Time.realtimeSinceStartup / 60.0f);

                if(minuteRealtime != m_lastTimeUpdateInMinutes)
                {
                    m_currTimeString = UtilityTime.GetCurrentTimeLocalised(false);
                    m_lastTimeUpdateInMinutes = minuteRealtime;
                    dirty = true;
                }

                int currDay = CareerStatus.Get().GetToday();
                if(m_lastDateUpdateDay != currDay)
                {
                    m_longDateString = CareerStatus.Get().GetCalendar().GetLongDateString(currDay);
                    m_shortDateString = CareerStatus.Get().GetCalendar().GetMonthDayString(currDay);

                    m_lastDateUpdateDay = currDay;
                    dirty = true;
                }

                // Text is reassigned only when the time or the date changed. In this mode the
                // arena timer text shows the clock, and the date text shows the long date.
                if(dirty)
                {
                    m_actualTimeText.text = m_currTimeString + "   " + m_shortDateString;
                    m_arenaTimerText.text = m_currTimeString;
                    m_dateText.text = m_longDateString;
                }
            }

            // Only the open app ticks. On the home screen, every app refreshes its icon badge
            // instead.
            if (m_currApp != null)
            {
                m_currApp.Tick();
            }
            else
            {
                for (int i = 0; i < m_apps.Length; i++)
                {
                    m_apps[i].TickForHomescreen();
                }
            }
        }

        [UsedImplicitly]
        void LateUpdate()
        {
            bool showBackButton;

            // The back button is hidden on the home screen. While an app is open it is always
            // shown, except in IT-support mode, where the app decides.
            if(m_currApp == null)
            {
                showBackButton = false;
            }
            else
            {
                showBackButton = true;

                if(GameController.IsITSupportDLC())
                {
                    if(!m_currApp.ShouldShowBackButton())
                    {
                        showBackButton = false;
                    }
                }
            }

            for (int i=0; i<m_backButtonRoots.Length; ++i)
            {
                m_backButtonRoots[i].SetActive(showBackButton);
            }

            // This runs after back-button visibility has been computed from the previous app, so
            // the buttons catch up on the next frame.
            if (m_forceOpenApp != null)
            {
                OpenApp(m_forceOpenApp);
                m_forceOpenApp = null;
            }
        }
    }
}
