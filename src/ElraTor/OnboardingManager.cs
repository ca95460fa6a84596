/*
 * Queues tutorial pop-ups by enum id and shows them one at a time. TriggerMessage drops a request
 * when onboarding is off in the active DLC's debug scene config, or when the save marks it seen
 * (unless forced), or when it is already current or queued. Tick, driven from outside, dequeues
 * one message when input is enabled and the game state allows it, records it as current, and
 * pushes an OnboardingUIState. OnboardingUI later clears the current message on dismissal. The
 * start-message helpers enqueue scene-dependent messages for esports or show the IT support
 * opening dialog.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor {
public class OnboardingManager : MonoBehaviour {
  /// <summary>
  /// OnboardingUI builds localisation keys from these names ("Tutorial/" + name), so renaming a
  /// member changes which texts it looks up.
  /// </summary>
  public enum OnboardingMessages {
    NOT_SET = -1,

    TUTORIAL_POPUP_MAINGAME = 0,
    TUTORIAL_POPUP_PHONE,
    TUTORIAL_POPUP_PERSISTENTPC,
    TUTORIAL_POPUP_ARENA,
    TUTORIAL_POPUP_DISASTER,
    TUTORIAL_POPUP_CLEANINGJOB,
    TUTORIAL_POPUP_HOW_TO_RESTART,
    TUTORIAL_POPUP_NEWWORKSHOP,
    TUTORIAL_POPUP_MIDWEEK_DEADLINES,
    TUTORIAL_POPUP_LOCKDOWN,

    TUTORIAL_DLC2_POPUP_MAINGAME,
    TUTORIAL_DLC2_POPUP_CUSTOMISATION_PLACE_PROMPT,
    TUTORIAL_DLC2_POPUP_CUSTOMISATION_BUTTON_PROMPT,
    TUTORIAL_DLC2_POPUP_CUSTOMISATION_FIRST_SLOT,
    TUTORIAL_DLC2_POPUP_CUSTOMISATION_FIRST_PLACEMENT,
    TUTORIAL_DLC2_POPUP_CUSTOMISATION_FIRST_REMOVE,
    TUTORIAL_DLC2_POPUP_CUSTOMISATION_COMPLETE,
    TUTORIAL_DLC2_POPUP_SELL_PC_INTRODUCTION,
    TUTORIAL_DLC2_POPUP_SELL_PC_REMINDER,
    TUTORIAL_DLC2_POPUP_PRINTER,
    TUTORIAL_DLC2_POPUP_OFFSITE,
    TUTORIAL_DLC2_WORK_ON_PC,
    TUTORIAL_DLC2_TAKE_TO_WORKBENCH,
    TUTORIAL_DLC2_INSERT_USB,
    TUTORIAL_DLC2_POWER_ON,
    TUTORIAL_DLC2_INSTALL_PROGRAMS,
    TUTORIAL_DLC2_CLEAN,
    TUTORIAL_DLC2_REPLACE_PARTS,
    TUTORIAL_DLC2_RETURN_PC,
    TUTORIAL_DLC2_COLLECT_REWARD,
    TUTORIAL_DLC2_JOB_COMPLETE,
    TUTORIAL_DLC2_BUY_COMPONENTS,
    TUTORIAL_DLC2_TIME_DELIVERY,
    TUTORIAL_DLC2_END_DAY,
    TUTORIAL_DLC2_MORE_JOBS,
    TUTORIAL_DLC2_PARTS_ARRIVED,
    TUTORIAL_DLC2_HIDDEN_OBJECTIVES,
    TUTORIAL_DLC2_RUNNING_APPS,
    TUTORIAL_DLC2_WILL_IT_RUN,
    TUTORIAL_DLC2_DIAGNOSTIC_ACCEPT,
    TUTORIAL_DLC2_DIAGNOSTIC_STATE,
    TUTORIAL_DLC2_REFORMAT_OS,
  }

  [SerializeField] private OnboardingUI m_onboardingUI;
  [SerializeField] private bool m_disableForTestScene;

  /// <summary>
  /// Initial capacity is 8; the queue grows beyond that as needed.
  /// </summary>
  private Queue<OnboardingMessages> m_messageQueue =
      new Queue<OnboardingMessages>(8);
  private OnboardingMessages m_currMessage = OnboardingMessages.NOT_SET;

  public void TriggerStartMessages() {
    EsportsStoryDLC esportsStoryDLC =
        SceneOnlySingleton<EsportsStoryDLC>.Instance;

    if (!esportsStoryDLC.Progression.EasyModeData.HasShownIntroPopUp) {
      esportsStoryDLC.NewGameDialogueRequested = true;
    }

    // A workshop scene gets the new-workshop message, the arena gets the arena message, and the
    // starter scene gets neither.
    if (!esportsStoryDLC.IsCurrentSceneTheArena() &&
        !esportsStoryDLC.IsCurrentSceneTheStarter()) {
      TriggerMessage(OnboardingMessages.TUTORIAL_POPUP_NEWWORKSHOP);
    }
    if (esportsStoryDLC.IsCurrentSceneTheArena()) {
      TriggerMessage(OnboardingMessages.TUTORIAL_POPUP_ARENA);
    }
  }

  public void DLC2TriggerStartMessages() {
    ITSupportStoryDLC itSupportStoryDLC =
        SceneOnlySingleton<ITSupportStoryDLC>.Instance;
    
    // Shown only while the final new-game pop-up has not been recorded and onboarding is enabled;
    // both callbacks open the difficulty options, and the second also turns on the cash injection
    // and legacy tutorial and adds the easy-mode cash.
    if (!itSupportStoryDLC.Progression.EasyModeData.EverShownNewGameFinalPopUp &&
      itSupportStoryDLC.DebugSceneConfig.ShowOnboarding)
    {
      MessageBox.Show(
        "Tutorial/TUTORIAL_DLC2_POPUP_MAINGAME_TITLE".Localized(),
        "Tutorial/TUTORIAL_DLC2_POPUP_EASY_NEWGAME_B_PLAYED_BEFORE_BODY_1".Localized(),
        () => {
          InGameMenu.OpenDLCDifficultyOptions();
        }, true, () => {
            itSupportStoryDLC.Progression.EasyModeData.CashInjection = true;
            itSupportStoryDLC.Progression.EasyModeData.ShowLegacyTutorial = true;
            CareerStatus
                .Get().AddCash(ITSupportCareerConstants.s_easyModeCashInjection);
            InGameMenu.OpenDLCDifficultyOptions();
            }, null);
    }
  }

  public void TriggerMessage(
      OnboardingMessages _messageID, bool _forceShow = false) {
    // Any game that is not the esports DLC takes the IT support branch and reads that DLC's
    // onboarding data.
    if (GameController.IsEsportsDLC())
    {
      EsportsStoryDLC esportsStoryDLC =
          SceneOnlySingleton<EsportsStoryDLC>.Instance;

      if (!esportsStoryDLC.DebugSceneConfig.ShowOnboarding) {
        return;
      }

      if (!_forceShow &&
          esportsStoryDLC.Progression.HasOnboardingMessageBeenSeen(_messageID)){
        return;
      }
    } else {
      ITSupportStoryDLC itSupportStoryDLC =
          SceneOnlySingleton<ITSupportStoryDLC>.Instance;
      if (!itSupportStoryDLC.DebugSceneConfig.ShowOnboarding) {
        return;
      }

      if (!_forceShow && itSupportStoryDLC.Progression.GetOnboardingData()
                             .HasOnboardingMessageBeenSeen(_messageID)) {
        return;
      }
    }

    // Together with the queue check, this keeps each id present at most once between the current
    // slot and the queue.
    if (m_currMessage == _messageID) {
      return;
    }

    if (m_messageQueue.Contains(_messageID)) {
      return;
    }

    m_messageQueue.Enqueue(_messageID);
  }

  /// <summary>
  /// The UI is initialised before its state is pushed, and the back button is turned off for it.
  /// </summary>
  private void ShowMessage(OnboardingMessages _messageID) {
    m_onboardingUI.Init(this, _messageID);
    OnboardingUIState state =
        new OnboardingUIState(m_onboardingUI.gameObject, null);
    state.SetBackButton(false);
    GameController.Get().SetCurrentState(state);
  }

  public bool IsShowing(OnboardingMessages _messageID) {
    return m_currMessage == _messageID;
  }

  public void ClearCurrentMessage() {
    m_currMessage = OnboardingMessages.NOT_SET;
  }

  public bool AnyOnboardingShowing() {
    return m_currMessage != OnboardingMessages.NOT_SET;
  }

  /// <summary>
  /// Tutorials may open only in the listed gameplay states, or in a UI state whose game object
  /// carries a DaySummary; the onboarding state itself falls to false, so a second tutorial never
  /// opens over a showing one.
  /// </summary>
  private bool DoesThisStateAllowTutorials() {
    var currentState = GameController.Get().GetCurrentGameState();

    bool ret = false;
    switch (currentState) {
    case PCBS.GameState.LookingAtMonitorState:
    case PCBS.GameState.WalkingState:
    case PCBS.GameState.WorkingOnComputerStateBase:
    case PCBS.GameState.DLC_UsingPhoneState:
    case PCBS.GameState.DLC2_UsingPrinterState:
    case PCBS.GameState.DLC2_MothershipCustomisationState:
    case PCBS.GameState.DLC2_MothershipManifestState:
      ret = true;
      break;

    case PCBS.GameState.UI: {
      bool check_ui = false;
      var state =
          GameController.Get().GetCurrentStateForOneSpecificInstanceWhereINeedItDontUseThisGenerically();

      if (state != null) {
        UIState ui_state = state as UIState;
        if (ui_state != null) {
          GameObject go = ui_state.GetUIGameObject();
          if (go != null) {
            if (go.GetComponent<DaySummary>() != null) {
              check_ui = true;
            }
          }
        }
      }
      ret = check_ui;
      break;
    }
    
    case PCBS.GameState.DLC_ArenaState:
    case PCBS.GameState.DLC_UI_Onboarding:
    default:
      break;
    }

    return ret;
  }

  public void CheckEsportsFirstPC(int _jobID) {

    EsportsStoryDLC esportsStoryDLC =
        SceneOnlySingleton<EsportsStoryDLC>.Instance;
    // only do this once per save to avoid duplicate messages
    if (esportsStoryDLC.Progression.HasOnboardingMessageBeenSeen(
            OnboardingMessages.TUTORIAL_POPUP_PERSISTENTPC)) {
      return;
    }

    // Every job is scanned without breaking; a repeat trigger is dropped by TriggerMessage's
    // duplicate checks.
    var jobs = CareerStatus.Get().GetJobs();
    foreach (var job in jobs) {
      var esports_job = job as EsportsJob;
      if ((esports_job != null) && (esports_job.GetId() == _jobID) &&
          (esports_job.Target != null)) {
        // Only the job whose target id is "C_1A1" and whose description id is "MANAGER_C_1A1"
        // raises the persistent-PC message.
        if ((esports_job.Target.ID == "C_1A1") &&
            (esports_job.GetDesc().m_id == "MANAGER_C_1A1")) {
          TriggerMessage(OnboardingMessages.TUTORIAL_POPUP_PERSISTENTPC);
        }
      }
    }
  }

  /// <summary>
  /// At most one message is dequeued per call; the next waits until the current one is dismissed
  /// and the game leaves the onboarding state.
  /// </summary>
  public void Tick() {
    if (m_disableForTestScene) {
      return;
    }

    if (m_messageQueue.Count > 0) {
      if (PCBSInput.m_isInputEnabled && DoesThisStateAllowTutorials()) {
        OnboardingMessages msg = m_messageQueue.Dequeue();
        m_currMessage = msg;
        ShowMessage(msg);
      }
    }
  }
}
}
