/*
 * Wires the pause menu's buttons to game controller actions in Awake, then shows or hides each
 * button by game mode and DLC. The freebuild options and tool options buttons both open the same
 * shared options panel through OpenFreebuildOptions; they differ only in the title text written
 * onto it. OpenDLCDifficultyOptions is static, so it can be called without a menu instance, and it
 * chooses between the Esports and IT Support difficulty panels.
 */
using ElraTor;
using UnityEngine;
using UnityEngine.UI;
using PCBS;
using Object = UnityEngine.Object;

public class InGameMenu : MonoBehaviour
{
    public Button resumeButton;
    public Button toolOptionsButton;
    public Button saveGameButton;
    public Button freebuildOptionsButton;
    public Button changeWorkshopButton;
    public Button mainMenuButton;
    public Button dlcDifficultyButton;
	public MenuContext context;
    private GameController ctrl;

    private void Awake()
    {
        // The controller is cached once, and every listener below calls into this instance.
        ctrl = GameController.Get();

        resumeButton.onClick.AddListener(() =>
        {
            ctrl.GoToPreviousState();
        });
        context.options.onClick.AddListener(ctrl.ToggleOptions);
        // Listeners are added only in the matching mode. The buttons' visibility is set separately
        // further down, using the same conditions.
        if (ctrl.m_gameMode == GameMode.FREEBUILD)
        {
            freebuildOptionsButton.onClick.AddListener(() =>
            {
                OpenFreebuildOptions(I2.Loc.ScriptLocalization.OptionsMenu.FreebuildOptions);
            });
        }
        if (ctrl.m_gameMode == GameMode.CAREER || GameController.IsElraTorDLC())
        {
            toolOptionsButton.onClick.AddListener(()=>
            {
                OpenFreebuildOptions(I2.Loc.ScriptLocalization.OptionsMenu.ToolOptions);
            });
        }
        if (GameController.IsITSupportDLC())
        {
            // In the IT Support DLC the workshop button opens that DLC's own switcher instead of
            // the controller's selection screen.
            changeWorkshopButton.onClick.AddListener(SceneOnlySingleton<ITSupportStoryDLC>.Instance.UI.ShowWorkshopSwitcher);
        }
        else
        {
            changeWorkshopButton.onClick.AddListener(ctrl.OpenWorkshopSelection);
        }

        mainMenuButton.onClick.AddListener(ctrl.GoToMainMenu);
        context.exit.onClick.AddListener(ctrl.ExitGame);
        saveGameButton.onClick.AddListener(ctrl.ShowSaveMenu);

        freebuildOptionsButton.gameObject.SetActive(ctrl.m_gameMode == GameMode.FREEBUILD);
        toolOptionsButton.gameObject.SetActive((ctrl.m_gameMode == GameMode.CAREER || GameController.IsElraTorDLC()));
        // Saving is offered in every mode except How To Build A PC.
        saveGameButton.gameObject.SetActive(ctrl.m_gameMode != GameMode.HOW_TO_BUILD_A_PC);

        // Workshop switching needs swapping to be active and is off for How To Build A PC and the
        // ElraTor DLC; the IT Support DLC always shows it.
        var showChangeWorkshopOption = WorkshopManager.IsSwapActive && ctrl.m_gameMode != GameMode.HOW_TO_BUILD_A_PC && !GameController.IsElraTorDLC();
        if (GameController.IsITSupportDLC())
        {
            showChangeWorkshopOption = true;
        }

        changeWorkshopButton.gameObject.SetActive(showChangeWorkshopOption);
        
        dlcDifficultyButton.onClick.AddListener(()=>
        {
            OpenDLCDifficultyOptions();
        });
        // The button is visible only for Esports or IT Support, because OpenDLCDifficultyOptions
        // treats anything that isn't Esports as IT Support.
        dlcDifficultyButton.gameObject.SetActive(GameController.IsEsportsDLC() || GameController.IsITSupportDLC());
    }

    private void OpenFreebuildOptions(string title)
    {
        // The title must be written before the state change because both options buttons share
        // this one panel.
        WorkshopUI.m_freebuildOptions.m_title.text = title;
        ctrl.SetCurrentState(new UIState(WorkshopUI.m_freebuildOptions.gameObject));
    }
    
    public static void OpenDLCDifficultyOptions()
    {
        if (GameController.IsEsportsDLC())
        {
	        // The second argument runs the panel's HandleExitButton, which the inline comment says
	        // reverts changes. Both branches build the same kind of state and differ only in which
	        // panel and exit handler they use.
	        var state = new UIState(WorkshopUI.m_dlcDifficultySettings.gameObject, () =>
	        {
		        //revert any changes made
		        WorkshopUI.m_dlcDifficultySettings.HandleExitButton(); 
	        });
			state.SetBackButton(false);
	        GameController.Get().SetCurrentState(state);

        }
        else
        {
	        var state = new UIState(WorkshopUI.m_itSupportDlcDifficultySettings.gameObject,()=>
	        {
		        //revert any changes made
		        WorkshopUI.m_itSupportDlcDifficultySettings.HandleExitButton(); 
	        });   
	        state.SetBackButton(false);
	        GameController.Get().SetCurrentState(state);
        }
    }
}
