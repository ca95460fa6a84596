/*
 * Shows the IT Support easy-mode options as five toggles and writes each change into the settings
 * cached from the progression's EasyModeData. Awake wires each toggle to its handler. OnEnable
 * caches the data and seeds every entry from it. Update keeps a label that reports whether the
 * no-cheats achievement has been lost. Continue and exit both close the menu and recheck cheat
 * use, and on a new game they also show a one-time pop-up.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
    public class ITSupportDifficultySettingsMenu : MonoBehaviour
    {
        /// <summary>
        /// Label rebuilt by UpdateEverEnabledText. It is not tied to any toggle.
        /// </summary>
        [SerializeField] private Text m_everEnabledText;
        [SerializeField] private DifficultySettingsEntry m_postageSetting;
        [SerializeField] private DifficultySettingsEntry m_objectivesSetting;
        [SerializeField] private DifficultySettingsEntry m_cashInjectionSetting;
        [SerializeField] private DifficultySettingsEntry m_jobRewardBoostSetting;
        [SerializeField] private DifficultySettingsEntry m_tutorialSetting;
        [SerializeField] private Text m_additionalText;

        /// <summary>
        /// Assigned in OnEnable and again in AnyCheatsEnabled. Every toggle handler writes into
        /// this field, so the handlers depend on OnEnable having cached it first.
        /// </summary>
        private ITSupportStoryDLC.ITSupportProgression.EasyModeSettings m_easyModeSettings;

        /// <summary>
        /// The listeners are added in Awake rather than OnEnable, so reopening the menu does not
        /// add a second copy of each handler.
        /// </summary>
        private void Awake()
        {
            m_postageSetting.m_toggle.onValueChanged.AddListener(OnPostageToggle);
            m_cashInjectionSetting.m_toggle.onValueChanged.AddListener(OnCashInjectionToggle);
            m_jobRewardBoostSetting.m_toggle.onValueChanged.AddListener(OnJobRewardBoostToggle);
            m_objectivesSetting.m_toggle.onValueChanged.AddListener(OnObjectivesToggle);
            m_tutorialSetting.m_toggle.onValueChanged.AddListener(OnTutorialToggle);
        }

        public void OnEnable()
        {
            // cache data
            m_easyModeSettings = ITSupportStoryDLC.Instance.Progression.EasyModeData;

            // set initial values
            m_postageSetting.Initialise("DIFFICULTY_SETTING_FREE_POSTAGE", m_easyModeSettings.FreePostage);
            // Each entry gets a localisation key and the value currently stored in the easy-mode
            // data.
            m_cashInjectionSetting.Initialise("DIFFICULTY_SETTING_CASH_INJECTION", m_easyModeSettings.CashInjection);
            m_jobRewardBoostSetting.Initialise("DIFFICULTY_SETTING_JOB_REWARD_BOOST", m_easyModeSettings.JobRewardBoost);
            m_objectivesSetting.Initialise("DIFFICULTY_SETTING_OBJECTIVES", m_easyModeSettings.ShowHiddenObjectives);
            m_tutorialSetting.Initialise("DIFFICULTY_SETTING_TUTORIAL", m_easyModeSettings.ShowLegacyTutorial);
            // The instruction text is reactivated and localised again every time the menu opens.
            m_additionalText.gameObject.SetActive(true);
            m_additionalText.text = StringExt.Localized("EasyMode/DIFFICULTY_SETTINGS_INSTRUCTIONS");

            UpdateEverEnabledText();
        }

        private bool AnyCheatsEnabled()
        {
            m_easyModeSettings = ITSupportStoryDLC.Instance.Progression.EasyModeData;
            // Returns true if any of the four gameplay aids is on. ShowLegacyTutorial is not part
            // of the check.
            return m_easyModeSettings.JobRewardBoost || m_easyModeSettings.CashInjection || m_easyModeSettings.FreePostage || m_easyModeSettings.ShowHiddenObjectives;
        }

        /// <summary>
        /// The EVER_ENABLED text is a format pattern whose {0} receives the NO text by default. It
        /// receives the YES text instead once IsNoCheatsAchievementDisabled is set.
        /// </summary>
        private void UpdateEverEnabledText()
        {
            ITSupportStoryDLC.ITSupportProgression m_progression = ITSupportStoryDLC.Instance.Progression;

            string m_everEnabledString = StringExt.Localized("EasyMode/DIFFICULTY_SETTINGS_EVER_ENABLED");
            string m_everEnabledNoCheatsString = StringExt.Localized("EasyMode/DIFFICULTY_SETTINGS_EVER_ENABLED_NO");

            if (m_progression.EasyModeData.IsNoCheatsAchievementDisabled)
            {
                m_everEnabledNoCheatsString = StringExt.Localized("EasyMode/DIFFICULTY_SETTINGS_EVER_ENABLED_YES");
            }
            m_everEnabledText.text = string.Format(m_everEnabledString, m_everEnabledNoCheatsString);
        }

        /// <summary>
        /// Rebuilds the label every frame, so it follows IsNoCheatsAchievementDisabled for as long
        /// as the menu is enabled.
        /// </summary>
        public void Update()
        {
            ITSupportStoryDLC.ITSupportProgression m_progression = ITSupportStoryDLC.Instance.Progression;
            UpdateEverEnabledText();
        }

        public void OnPostageToggle(bool _value)
        {
            m_easyModeSettings.FreePostage = _value;
        }

        public void OnObjectivesToggle(bool _value)
        {
            m_easyModeSettings.ShowHiddenObjectives = _value;
        }

        public void OnTutorialToggle(bool _value)
        {
            m_easyModeSettings.ShowLegacyTutorial = _value;
        }

        // NOTE: must be done this way to modify cash for current pay day
        public void OnCashInjectionToggle(bool _value)
        {
            // The guard makes a notification that repeats the stored value change no cash. Only a
            // real switch between on and off moves money.
            if (m_easyModeSettings.CashInjection != _value)
            {
                m_easyModeSettings.CashInjection = _value;
                // Turning the option on adds s_easyModeCashInjection and turning it off subtracts
                // the same amount. Switching on, off and on again therefore leaves exactly one
                // injection.
                CareerStatus.Get().AddCash(_value == false ? -ITSupportCareerConstants.s_easyModeCashInjection : ITSupportCareerConstants.s_easyModeCashInjection);
            }
        }

        public void OnJobRewardBoostToggle(bool _value)
        {
            m_easyModeSettings.JobRewardBoost = _value;
        }

        /// <summary>
        /// Closes the menu first and then marks the intro pop-up as shown. The new-game pop-up only
        /// appears if it has never been shown before.
        /// </summary>
        public void OnContinuePressed()
        {
            CloseSettings();
            ITSupportStoryDLC.Instance.Progression.EasyModeData.HasShownIntroPopUp = true;
            if (ITSupportStoryDLC.Instance.IsNewGame() &&
                !ITSupportStoryDLC.Instance.Progression.EasyModeData.EverShownNewGameFinalPopUp) // shown message pops up only once when starting a new game
            {
                ShowNewGameFinalPopUp();
            }
        }

        /// <summary>
        /// Navigates back and then runs CheckForNoCheatsUsed, so the check sees the toggles as the
        /// player left them.
        /// </summary>
        private void CloseSettings()
        {
            GameController.Get().ForceGoBackExternal();
            ITSupportStoryDLC.Instance.Progression.EasyModeData.CheckForNoCheatsUsed();
        }

        /// <summary>
        /// Exit takes the same path as Continue, so the intro flag and the new-game pop-up are
        /// handled whichever button is used.
        /// </summary>
        public void HandleExitButton()
        {
            OnContinuePressed();
        }

        private void ShowNewGameFinalPopUp()
        {
            ITSupportStoryDLC.Instance.Onboarding.TriggerMessage(OnboardingManager.OnboardingMessages.TUTORIAL_DLC2_POPUP_MAINGAME);
            // Setting this flag after triggering the message is what makes the guard in
            // OnContinuePressed stop any later showing.
            ITSupportStoryDLC.Instance.Progression.EasyModeData.EverShownNewGameFinalPopUp = true; 
        }
}
}
