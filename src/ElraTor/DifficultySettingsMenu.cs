/*
 * Shows four easy-mode toggles and writes each change into the story's cached easy-mode settings.
 * Awake wires the toggle listeners. OnEnable re-reads the settings from progression, seeds every
 * toggle, and sets the instruction and "ever enabled" texts. Update refreshes that label every
 * frame and locks or unlocks the budget toggle. Continue and Exit share one path: on a new game
 * that has not yet seen the final pop-up, the pop-up is shown and closes the menu when confirmed;
 * otherwise the menu closes at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor {
public class DifficultySettingsEntry : MonoBehaviour {
  public Toggle m_toggle;
  [SerializeField] private Text m_title;
  [SerializeField] private Text m_description;

  /// <summary>
  /// Both localisation keys are built from one id; for example, "DIFFICULTY_SETTING_TIMER" gives
  /// "EasyMode/DIFFICULTY_SETTING_TIMER" and "EasyMode/DIFFICULTY_SETTING_TIMER_DESCRIPTION".
  /// </summary>
  public void Initialise(string _baseID, bool _showOn) {
    m_title.text = ("EasyMode/" + _baseID).Localized();
    m_description.text = ("EasyMode/" + _baseID + "_DESCRIPTION").Localized();
    // The listeners are added in Awake, before this runs from OnEnable, so a change of value here
    // also fires the menu's toggle handler.
    m_toggle.isOn = _showOn;
  }

  public void SetAllowed(bool _allowed) {
    m_toggle.interactable = _allowed;
  }
}

public class DifficultySettingsMenu : MonoBehaviour {
  [SerializeField] private Text m_everEnabledText;
  [SerializeField] private DifficultySettingsEntry m_timerSetting;
  [SerializeField] private DifficultySettingsEntry m_postageSetting;
  [SerializeField] private DifficultySettingsEntry m_budgetSetting;
  [SerializeField] private DifficultySettingsEntry m_objectivesSetting;
  [SerializeField] private Text m_additionalText;

  /// <summary>
  /// Set in OnEnable and AnyCheatsEnabled; each toggle handler writes its flag into this object.
  /// </summary>
  EsportsStoryDLC.EsportsProgression.EasyModeSettings m_easyModeSettings;

  private void Awake() {
    m_timerSetting.m_toggle.onValueChanged.AddListener(OnTimerToggle);
    m_postageSetting.m_toggle.onValueChanged.AddListener(OnPostageToggle);
    m_budgetSetting.m_toggle.onValueChanged.AddListener(OnBudgetToggle);
    m_objectivesSetting.m_toggle.onValueChanged.AddListener(
        OnObjectivesToggle);
  }

  public void OnEnable() {
    EsportsStoryDLC esportsStoryDLC =
        SceneOnlySingleton<EsportsStoryDLC>.Instance;
    m_easyModeSettings = esportsStoryDLC.Progression.EasyModeData;

    m_timerSetting.Initialise("DIFFICULTY_SETTING_TIMER",
                              m_easyModeSettings.FreezeTimers);
    m_postageSetting.Initialise("DIFFICULTY_SETTING_FREE_POSTAGE",
                                m_easyModeSettings.FreePostage);
    m_budgetSetting.Initialise("DIFFICULTY_SETTING_EXTRA_BUDGET",
                               m_easyModeSettings.ExtraBudget);
    // Setting isOn fires onValueChanged only when the value changes, so the scheduler's budget
    // notification is sent directly here whether or not the toggle changed.
    OnBudgetToggle(m_easyModeSettings.ExtraBudget);  // Ensure coupled setting
    m_objectivesSetting.Initialise("DIFFICULTY_SETTING_OBJECTIVES",
                                   m_easyModeSettings.ShowHiddenObjectives);

    // The root is re-activated every time the menu is enabled.
    m_additionalText.gameObject.SetActive(true);
    m_additionalText.text = "EasyMode/DIFFICULTY_SETTINGS_INSTRUCTIONS"
                                .Localized();

    UpdateEverEnabledText();
  }

  private bool AnyCheatsEnabled() {
    EsportsStoryDLC esportsStoryDLC =
        SceneOnlySingleton<EsportsStoryDLC>.Instance;

    m_easyModeSettings = esportsStoryDLC.Progression.EasyModeData;
    return m_easyModeSettings.ExtraBudget || m_easyModeSettings.FreePostage ||
           m_easyModeSettings.FreezeTimers ||
           m_easyModeSettings.ShowHiddenObjectives;
  }

  /// <summary>
  /// The localised base text is used as a format string, with the yes or no word as argument {0};
  /// the yes word is chosen when progression reports the no-cheats achievement as disabled.
  /// </summary>
  private void UpdateEverEnabledText() {
    EsportsStoryDLC.EsportsProgression progression =
        SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
    string
        baseString = "EasyMode/DIFFICULTY_SETTINGS_EVER_ENABLED".Localized();
    string cheatString = "EasyMode/DIFFICULTY_SETTINGS_EVER_ENABLED_NO"
                             .Localized();
    if (progression.EasyModeData.IsNoCheatsAchievementDisabled) {
      cheatString = "EasyMode/DIFFICULTY_SETTINGS_EVER_ENABLED_YES".Localized();
    }
    m_everEnabledText.text = string.Format(baseString, cheatString);
  }

  /// <summary>
  /// The label is rebuilt every frame, and the budget toggle is interactable only while
  /// BudgetLocked is false.
  /// </summary>
  public void Update() {
    EsportsStoryDLC.EsportsProgression progression =
        SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression;
    UpdateEverEnabledText();
    m_budgetSetting.SetAllowed(!progression.EasyModeData.BudgetLocked);
  }

  public void OnTimerToggle(bool _value) {
    m_easyModeSettings.FreezeTimers = _value;
  }

  public void OnPostageToggle(bool _value) {
    m_easyModeSettings.FreePostage = _value;
  }

  /// <summary>
  /// Besides storing the flag, this notifies the story scheduler, so a budget change takes effect
  /// through it as well as through the settings.
  /// </summary>
  public void OnBudgetToggle(bool _value) {
    m_easyModeSettings.ExtraBudget = _value;

    EsportsStoryDLC esportsStoryDLC =
        SceneOnlySingleton<EsportsStoryDLC>.Instance;
    esportsStoryDLC.StoryScheduler.BudgetCheatChanged();
  }

  public void OnObjectivesToggle(bool _value) {
    m_easyModeSettings.ShowHiddenObjectives = _value;
  }

  /// <summary>
  /// HasShownIntroPopUp is set on both branches; while it is false,
  /// OnboardingManager.TriggerStartMessages requests the new-game dialogue.
  /// </summary>
  public void OnContinuePressed() {
    if (SceneOnlySingleton<EsportsStoryDLC>.Instance.IsNewGame() &&
        !SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EasyModeData
             .EverShownNewGameFinalPopUp) {
      ShowNewGameFinalPopUp();
    } else {
      CloseSettings();
    }
    SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EasyModeData
        .HasShownIntroPopUp = true;
  }

  /// <summary>
  /// Leaves the menu first, then asks the easy-mode data to check for cheat use against the
  /// settings as they now stand.
  /// </summary>
  private void CloseSettings() {
    GameController.Get().ForceGoBackExternal();
    SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EasyModeData
        .CheckForNoCheatsUsed();
  }

  /// <summary>
  /// Routes exit through the Continue logic, so the new-game pop-up check and the intro flag apply
  /// to it as well.
  /// </summary>
  public void HandleExitButton() {
    OnContinuePressed();
  }

  /// <summary>
  /// Confirm callback given to MessageBox.Show in ShowNewGameFinalPopUp.
  /// </summary>
  private void OnNewGameFinalPopUpYes() {
    // Note hack gross code here
    CloseSettings();
    CloseSettings();
  }

  private void ShowNewGameFinalPopUp() {
    MessageBox.Show(
        "EasyMode/TUTORIAL_POPUP_EASY_NEWGAME_B_CHECK_EMAIL_TITLE"
            .Localized(),
        "EasyMode/TUTORIAL_POPUP_EASY_NEWGAME_B_CHECK_EMAIL_BODY_1"
            .Localized(),
        OnNewGameFinalPopUpYes, false);
    // Marked right after showing, so a later Continue or Exit closes the menu directly.
    SceneOnlySingleton<EsportsStoryDLC>.Instance.Progression.EasyModeData
        .EverShownNewGameFinalPopUp = true;
  }
}
}
