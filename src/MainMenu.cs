/*
 * Drives the main menu: starting or continuing a career, free build, loading, options, the
 * tutorial scene and the what's-new popup. Start registers the menu as the current UI state, finds
 * the options and load menus under the HUD, makes sure the save folder exists and wires the
 * context's buttons and color theme. PlayCareer and PlayFree set flags on LevelLoadPersistency,
 * warn through MessageBox when an autosave would be overwritten or hard mode is chosen, and then
 * either open workshop selection or start a game. The tutorial path takes a screenshot and loads
 * its scene through LoadingScreenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;
using PCBS;
using System.Linq;
using I2.Loc;

public class MainMenu : MonoBehaviour
{
    public Button howToBuildAPC;
    public Scene freePlayScene;
    public GameObject mainMenu;
    public OptionsMenu optionsMenu;
    public GameObject menuCanvas;
    public GameObject hud;
    public GameObject continueOptions;
    public GameObject socialGlobal;
    public GameObject socialChina;
    public WhatsNewPopUp whatsNew;
    public MenuContext m_context;
    public SaveLoadMenu loadMenu;
    public WorkshopSelectionMenu workshopSelectionMenu;

    [SerializeField]
    private Text[] m_textsAffectedByColorTheme;
    [SerializeField]
    private Image[] m_imagesAffectedByColorTheme;

    static System.Action bcp;

    private void Start()
    {
        // Registers the menu itself as the current UI state with an empty back action.
        GameController.Get().SetCurrentState(new UIState(gameObject, () => { }));
        // The true argument also finds inactive components under the HUD.
        optionsMenu = hud.GetComponentInChildren<OptionsMenu>(true);
        loadMenu = hud.GetComponentInChildren<SaveLoadMenu>(true);

        // Makes sure the save directory exists before any save is listed or checked.
        if (!Directory.Exists( SaveLoadSystem.s_saveDir ))
            Directory.CreateDirectory( SaveLoadSystem.s_saveDir );

        howToBuildAPC.onClick.AddListener(PlayHowToBuildAPC);

        InitContext();

        CacheResources.ClearCache();

        whatsNew.ShowWhatsNewIfRequired();
    }

    private void OnEnable()
    {
        // Any screenshot from a previous tutorial load is dropped each time the menu is enabled.
        Singleton<LevelLoadPersistency>.Instance.MainMenuScreenshot = null;
        RefreshSocialUI();
    }

    public void SetContext(MenuContext context)
    {
        m_context = context;
        InitContext();
    }

    private void InitContext()
    {
        // Without a context no button listeners or theme are set.
        if (m_context != null)
        {
            m_context.options.onClick.AddListener(ShowOptions);
            m_context.exit.onClick.AddListener(ExitGame);
            SetColorTheme(m_context.m_colorTheme);
        }
    }

    private void SetColorTheme(Color newColor)
    {
        for (int i = 0; i < m_textsAffectedByColorTheme.Length; i++)
        {
            // Null entries in the theme arrays are skipped.
            if (m_textsAffectedByColorTheme[i] != null)
            {
                m_textsAffectedByColorTheme[i].color = newColor;
            }
        }

        for (int i = 0; i < m_imagesAffectedByColorTheme.Length; i++)
        {
            if (m_imagesAffectedByColorTheme[i] != null)
            {
                m_imagesAffectedByColorTheme[i].color = newColor;
            }
        }
    }

    public void PlayCareer(GameMode gameMode, bool hard)
    {
        var llp = Singleton<LevelLoadPersistency>.Instance;

        // msg collects warnings: hard mode first, then the new-game warning if an autosave exists
        // for this mode, joined by a blank line. For a hard career with an existing autosave both
        // appear; for a normal career without one, msg stays empty and no box is shown.
        string msg = string.Empty;

        llp.startHardCareer = hard;
        if (hard)
        {
            msg = ScriptLocalization.Menu.HardModeWarning;
        }

        llp.startStoryDLC_Esports = false;
        llp.startStoryDLC_ITSupport = false;

        string autoSave = SaveLoadSystem.s_saveDir + "/" + SaveLoadSystem.GetAutoSaveFileName(gameMode, hard);

        if(File.Exists(autoSave))
        {
            if(!string.IsNullOrEmpty(msg))
            {
                msg += "\n\n";
            }
            msg += ScriptLocalization.Menu.NewGameWarning;
        }

        bool canSwapWorkshop = WorkshopManager.IsSwapActive;

        // DLC modes fix their starter workshop and turn off workshop selection.
        if (gameMode == GameMode.DLC_ESPORTS)
        {
            Singleton<WorkshopManager>.Instance.WorkshopToLoad = "Workshop_DLC1_Starter";
            llp.startStoryDLC_Esports = true;
            canSwapWorkshop = false;
        }
        else if( gameMode == GameMode.DLC_ITSUPPORT)
        {
            Singleton<WorkshopManager>.Instance.WorkshopToLoad = "Workshop_DLC2_1";
            llp.startStoryDLC_ITSupport = true;
            canSwapWorkshop = false;
        }

        // With selection possible the player goes to the workshop selection menu; otherwise a new
        // game starts at once. Either way a non-empty msg must be confirmed first.
        if(canSwapWorkshop)
        {
            workshopSelectionMenu.Init(WorkshopSelectionMenu.Mode.CareerNewGame);
            if(!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(string.Empty, msg, () =>
                {
                    GameController.Get().SetCurrentState(new UIState(workshopSelectionMenu.gameObject, () => { workshopSelectionMenu.OnBack(); }));
                });
            }
            else
            {
                GameController.Get().SetCurrentState(new UIState(workshopSelectionMenu.gameObject, () => { workshopSelectionMenu.OnBack(); }));
            }
        }
        else
        {
            if(!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(string.Empty, msg, () =>
                {
                    llp.StartNewGame(false);
                });
            }
            else
            {
                llp.StartNewGame(false);
            }
        }
    }

    public void ShowLoadMenu(GameMode gameMode)
    {
        GameController.Get().SetCurrentState(new UIState(loadMenu.gameObject, null));
        loadMenu.Open(gameMode, false);
    }

    public void ContinueCareer(GameMode gameMode)
    {
        // Picks the first save whose header mode matches, in the order GetSaveGames returns them.
        SaveLoadSystem.SaveGameInfo saveInfo = SaveLoadSystem.GetSaveGames().FirstOrDefault(x => {
            return x.m_header.m_gameMode == gameMode;
        });

        if (saveInfo != null)
        {
            Singleton<LevelLoadPersistency>.Instance.LoadGameFromDir(saveInfo.m_info.Name, saveInfo.m_header.m_scene);
        }
        else
        {
            Debug.LogError("Can't find any game to load");
        }
    }

    void PlayHowToBuildAPC()
    {
        // -1 makes LoadingScreenManager use its default loading screen.
        Singleton<CareerModeManager>.Instance.CareerModeToLoad = -1;

        StartCoroutine(TakeScreenshotAndLoadHowToBuildAPC());
    }

    public void PlayFree()
    {
        Singleton<CareerModeManager>.Instance.CareerModeToLoad = -1;

        string autoSave = SaveLoadSystem.s_saveDir + "/" + SaveLoadSystem.GetAutoSaveFileName(GameMode.FREEBUILD, false);

        // Init runs before any warning so the selection menu is ready when the state switches.
        workshopSelectionMenu.Init(WorkshopSelectionMenu.Mode.FreeBuild);

        // An existing free-build autosave brings up a warning that must be confirmed first.
        if(File.Exists(autoSave))
        {
            MessageBox.Show(string.Empty, ScriptLocalization.Menu.NewFreeBuildWarning, () => 
            {
                GameController.Get().SetCurrentState(new UIState(workshopSelectionMenu.gameObject, () => { workshopSelectionMenu.OnBack(); }));
            });
        }
        else
        {
            GameController.Get().SetCurrentState(new UIState(workshopSelectionMenu.gameObject, () => { workshopSelectionMenu.OnBack(); }));
        }
    }

    void ShowOptions()
    {
        // Ignored while the main menu object is inactive.
        if (gameObject.activeSelf)
        {
            GameController.Get().SetCurrentState(new UIState(optionsMenu.gameObject, () => { optionsMenu.OnBack(false);}));
        }
    }

    public void ShowWhatsNew()
    {
        whatsNew.gameObject.SetActive(true);
    }

    void ExitGame()
    {
        Application.Quit();
    }

    IEnumerator TakeScreenshotAndLoadHowToBuildAPC()
    {
        // Waits for the end of the frame so the screenshot holds the fully rendered menu.
        yield return new WaitForEndOfFrame();

        Singleton<LevelLoadPersistency>.Instance.MainMenuScreenshot = HiResScreenShots.CaptureScreenshotToTexture2D();
        Singleton<LoadingScreenManager>.Instance.LoadScene("HowToBuildAPC_V2", false);
    }

    private void RefreshSocialUI()
    {
        // Region code "CN" shows the China social links; any other region shows the global ones.
        bool isGlobal = LocalizationManager.CurrentRegionCode != "CN";
        bool isChina = !isGlobal;
        socialGlobal.SetActive(isGlobal);
        socialChina.SetActive(isChina);
    }
}
