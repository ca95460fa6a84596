/*
 * Keeps the states in a list used as a stack: SetCurrentState pushes, GoToPreviousState pops and
 * re-enters the one below, and only the top state ticks each frame. Every entry goes through
 * Enter, which drops a pending long press, clears input and sets the back button. The exit key and
 * the back button go through GoBack, which first lets the top state handle the exit itself.
 * Pausing is counted, career tutorials are queued until asked for, and the cable and pipe types
 * fall back to defaults from the parts database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElraTor;
using I2.Loc;
using PCBS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One per scene: the stack of game states (the top one ticks), the mode being played, the active
/// camera, pause, tutorials, long presses and the pause-menu actions.
/// </summary>
public class GameController : MonoBehaviour
{
    public static readonly string s_AppVersionKey = "AppVersion";
    // In the order of the Language enum.
    private static readonly string[] s_languages = { "English (United Kingdom)", "French", "Russian", "German", "Portuguese", "Japanese", "Chinese (Simplified)", "Spanish", "Korean", "Polish" };
    /// <summary>
    /// Cached by Awake; Get searches the scene when it is unset or its object was destroyed.
    /// </summary>
    private static GameController s_instance;
    /// <summary>
    /// Static, so the version is written once per run, not once per scene.
    /// </summary>
    private static bool s_versionStored;

    public GameMode m_gameMode;
    public string m_applicationVersion;
    [NonSerialized] public PartInstance selectedItem;
    public bool paused;
    public bool isUIShowing = true;
    public OptionsMenu m_options;
    public SaveLoadMenu m_saveLoadMenu;
    public InGameMenu m_inGameMenu;
    public WorkshopSelectionMenu m_workshopSelection;
    public HourglassUI m_longPressProgress;
    public float m_longPressTime = 0.5f;

    /// <summary>
    /// The last entry is the top state, the only one that ticks.
    /// </summary>
    private readonly List<State> m_states = new List<State>();
    private readonly List<GameTutorial> m_waitingTutorials = new List<GameTutorial>();
    private Camera m_activeCamera;
    private Action m_longPressAction;
    private float m_longPressTimer;
    /// <summary>
    /// The number of PauseGame calls not yet matched by UnpauseGame.
    /// </summary>
    private int m_pauseCount;
    private PartDesc m_cableType;
    private PartDesc m_pipeType;
    private PartDesc m_pipeConnectorType;

    public static GameController instance { get { return Get(); } }
    /// <summary>
    /// Sorts hits from nearest to farthest.
    /// </summary>
    public static IComparer<RaycastHit> CompareRayHits { get; } = Comparer<RaycastHit>.Create((a, b) => a.distance.CompareTo(b.distance));

    public Camera ActiveCamera { get { return m_activeCamera ? m_activeCamera : Camera.main; } }
    /// <summary>
    /// Counts as lit when there is no career status.
    /// </summary>
    public bool IsLightsOn { get { return CareerStatus.Get() == null || CareerStatus.Get().IsLightOn(); } }
    public bool ForceFastWork { get; set; }
    public ComponentPC LastComponentInstalled { get; set; }
    public ComponentPC NextComponentToUninstall { get; set; }
    public Stack<Slot> UninstalledSlots { get; } = new Stack<Slot>();

    private State Current { get { return m_states.Count > 0 ? m_states[m_states.Count - 1] : null; } }

    public static GameController Get()
    {
        if (!s_instance)
        {
            s_instance = FindObjectOfType<GameController>();
        }
        return s_instance;
    }

    public static bool IsEsportsDLC()
    {
        return IsMode(GameMode.DLC_ESPORTS);
    }

    public static bool IsITSupportDLC()
    {
        return IsMode(GameMode.DLC_ITSUPPORT);
    }

    public static bool IsElraTorDLC()
    {
        return IsEsportsDLC() || IsITSupportDLC();
    }

    private static bool IsMode(GameMode _mode)
    {
        GameController gc = Get();
        // False when there is no controller in the scene.
        return gc && gc.m_gameMode == _mode;
    }

    public static void ApplyVSync()
    {
        // VSync is on unless the stored setting is 0; with no stored setting it is on.
        QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSync", 1) != 0 ? 1 : 0;
    }

    public static Language GetLanguage()
    {
        int index = Array.IndexOf(s_languages, LocalizationManager.CurrentLanguage);
        // A language not in the table gives English; otherwise the index is cast, so "French" at
        // index 1 gives (Language)1.
        return index < 0 ? Language.En : (Language)index;
    }

    private void Awake()
    {
        s_instance = this;
        m_applicationVersion = Application.version;
        ApplyVSync();
        if (m_longPressProgress)
        {
            m_longPressProgress.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Only the cached controller clears the cache, so destroying a second controller leaves
        // it.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    private void Update()
    {
        // The long press runs before the exit key and the state's tick, so an action fired here is
        // done before the state sees this frame.
        TickLongPress();
        if (PCBSInput.m_exit.IsDown())
        {
            GoBack(true);
        }
        Current?.Tick();
    }

    private void LateUpdate()
    {
        Current?.LateTick();
        // Stored once the first frame's Start calls have compared it with the running version.
        if (!s_versionStored)
        {
            PlayerPrefs.SetString(s_AppVersionKey, Application.version);
            s_versionStored = true;
        }
    }

    // The new state covers the current one: an overlay leaves it overlayed, anything else exits it.
    public void SetCurrentState(State _state)
    {
        // Null empties the stack, exiting the top state and destroying every state.
        if (_state == null)
        {
            ClearStates();
            return;
        }
        State current = Current;
        if (current != null)
        {
            if (_state.IsOverlayState())
            {
                current.OnStateOverlayed();
            }
            else
            {
                current.OnStateExit();
            }
        }
        m_states.Add(_state);
        Enter(_state);
    }

    public void SetCurrentStateAndClearPrevious(State _state)
    {
        ClearStates();
        m_states.Add(_state);
        Enter(_state);
    }

    public void GoToPreviousState()
    {
        State current = Current;
        if (current == null)
        {
            return;
        }
        // The state below is re-entered through Enter and OnStateEnter, whether it was overlayed
        // or exited.
        m_states.RemoveAt(m_states.Count - 1);
        current.OnStateExit();
        current.OnStateDestroy();
        if (Current != null)
        {
            Enter(Current);
        }
    }

    // As the back button: the state may handle the exit itself, else the previous state returns.
    public void GoBackExternal()
    {
        GoBack(false);
    }

    // The bottom state (walking) stays: the difficulty menu closes its pop-up and itself with two of these.
    public void ForceGoBackExternal()
    {
        // Unlike GoBack, this skips HandleExit and never pops the last state.
        if (m_states.Count > 1)
        {
            GoToPreviousState();
        }
    }

    // The exit key on the bottom state (walking) opens the pause menu.
    private void GoBack(bool _menuAtBottom)
    {
        State current = Current;
        // HandleExit returning true means the state dealt with the exit, and the stack stays as it
        // is.
        if (current == null || current.HandleExit())
        {
            return;
        }
        if (m_states.Count > 1)
        {
            GoToPreviousState();
        }
        else if (_menuAtBottom && m_inGameMenu)
        {
            SetCurrentState(new UIState(m_inGameMenu.gameObject));
        }
    }

    private void Enter(State _state)
    {
        // A long press started in the old state is dropped, and input state is cleared, at every
        // entry.
        m_longPressAction = null;
        PCBSInput.ClearInputState();
        if (CommonUI.backButton)
        {
            // The back button shows only when a state lies below and the new state asks for it.
            CommonUI.backButton.gameObject.SetActive(m_states.Count > 1 && _state.ShowExitButton());
        }
        _state.OnStateEnter();
    }

    private void ClearStates()
    {
        // Only the top state gets OnStateExit, then every state is destroyed from top to bottom.
        Current?.OnStateExit();
        // Copied first so the list is already empty while the states are destroyed.
        State[] states = m_states.ToArray();
        m_states.Clear();
        for (int i = states.Length - 1; i >= 0; i--)
        {
            states[i].OnStateDestroy();
        }
    }

    public PCBS.GameState GetCurrentGameState()
    {
        // None when the stack is empty.
        return Current != null ? Current.GetState() : PCBS.GameState.None;
    }

    public State GetCurrentStateForOneSpecificInstanceWhereINeedItDontUseThisGenerically()
    {
        return Current;
    }

    public bool IsStateInStack(PCBS.GameState _state)
    {
        return m_states.Exists(s => s.GetState() == _state);
    }

    // The given camera becomes the one drawn and Camera.main; the previous one is switched off.
    public void SetCamera(Camera _camera)
    {
        Camera previous = ActiveCamera;
        // Passing the active camera again leaves it on.
        if (previous && previous != _camera)
        {
            previous.gameObject.SetActive(false);
            // Untagging the old camera lets Camera.main find the new one.
            if (previous.CompareTag("MainCamera"))
            {
                previous.tag = "Untagged";
            }
        }
        m_activeCamera = _camera;
        if (_camera)
        {
            _camera.tag = "MainCamera";
            _camera.enabled = true;
            _camera.gameObject.SetActive(true);
        }
    }

    // Paired calls: the game stays paused until every PauseGame has had its UnpauseGame.
    public void PauseGame()
    {
        m_pauseCount++;
        paused = true;
    }

    public void UnpauseGame()
    {
        // Example: two PauseGame calls and one UnpauseGame leave the count at 1 and the game
        // paused; extra unpauses stop at 0.
        m_pauseCount = Mathf.Max(0, m_pauseCount - 1);
        paused = m_pauseCount > 0;
    }

    public void AddUI(GameObject _ui)
    {
        // The UI starts shown or hidden to match the current UI visibility.
        _ui.SetActive(isUIShowing);
    }

    // Career tutorials wait until ShowWaitingTutorial; the IT support mode passes them to its onboarding.
    public void ShowTutorial(GameTutorial _tutorial)
    {
        if (IsITSupportDLC())
        {
            ITSupportLegacyTutorial.Show(_tutorial);
        }
        else if (m_gameMode == GameMode.CAREER && CareerStatus.Get() && CareerStatus.Get().WantsTutorial(_tutorial) && !m_waitingTutorials.Contains(_tutorial))
        {
            // A tutorial already waiting is not queued twice, and only career mode queues them.
            m_waitingTutorials.Add(_tutorial);
        }
    }

    // Shows the oldest waiting tutorial as a message box, unless a menu or message is up.
    public void ShowWaitingTutorial()
    {
        // Nothing shows while the top state is a UI state.
        if (m_waitingTutorials.Count == 0 || Current is UIState)
        {
            return;
        }
        GameTutorial tutorial = m_waitingTutorials[0];
        m_waitingTutorials.RemoveAt(0);
        // WantsTutorial is asked again at show time; a tutorial no longer wanted is dropped
        // unshown.
        if (!CareerStatus.Get().WantsTutorial(tutorial))
        {
            return;
        }
        CareerStatus.Get().CheckTutorial(tutorial);
        MessageBox.Show(("Tutorial/" + tutorial + "_TITLE").Localized(), ("Tutorial/" + tutorial).Localized(), null, false);
    }

    // The action runs once the action input has been held for m_longPressTime; letting go cancels it.
    public void DoAfterLongPress(Action _action)
    {
        m_longPressAction = _action;
        m_longPressTimer = 0f;
    }

    private void TickLongPress()
    {
        // Holding needs both a pending action and the action input held; the progress widget
        // follows this each frame.
        bool holding = m_longPressAction != null && PCBSInput.m_action.IsHeld();
        if (m_longPressProgress)
        {
            m_longPressProgress.gameObject.SetActive(holding);
        }
        if (!holding)
        {
            // Letting go drops the action, so pressing again does not resume it; it needs a new
            // DoAfterLongPress.
            m_longPressAction = null;
            return;
        }
        m_longPressTimer += Time.deltaTime;
        if (m_longPressProgress)
        {
            // Example: 0.25 seconds of a 0.5 second press shows 0.5; the value stops at 1.
            m_longPressProgress.SetProgress(Mathf.Clamp01(m_longPressTimer / m_longPressTime));
        }
        if (m_longPressTimer >= m_longPressTime)
        {
            Action action = m_longPressAction;
            // Cleared before the call, so the action can start a new long press without it being
            // wiped.
            m_longPressAction = null;
            action();
        }
    }

    // True when the cursor is over an interactable widget of an active UI.
    public bool CursorOverUI()
    {
        if (!Cursor.visible)
        {
            // A hidden cursor is never over UI.
            return false;
        }
        Vector3 cursor = InputModule.GetLocalCursorPos();
        foreach (GraphicRaycaster raycaster in FindObjectsOfType<GraphicRaycaster>())
        {
            // A hit counts only when it lies under an interactable Selectable; plain graphics and
            // widgets that are not interactable do not count.
            if (raycaster.isActiveAndEnabled && UnityExt.Raycast(raycaster, cursor).Exists(r => r.gameObject.GetComponentInParent<Selectable>() is Selectable s && s.IsInteractable()))
            {
                return true;
            }
        }
        return false;
    }

    public PartDesc GetCableType()
    {
        // Filled from the defaults on first use, or after being set to null.
        return m_cableType ?? (m_cableType = PartsDatabase.GetDefaultCables());
    }

    public void SetCableType(PartDesc _part)
    {
        m_cableType = _part;
    }

    public PartDesc GetPipeType()
    {
        return m_pipeType ?? (m_pipeType = FirstPart(PartDesc.Type.PIPES));
    }

    public void SetPipeType(PartDesc _part)
    {
        m_pipeType = _part;
    }

    public PartDesc GetPipeConnectorType()
    {
        return m_pipeConnectorType ?? (m_pipeConnectorType = FirstPart(PartDesc.Type.PIPE_CONNECTORS));
    }

    public void SetPipeConnectorType(PartDesc _part)
    {
        m_pipeConnectorType = _part;
    }

    // The cheapest part of the type, as the default cables are.
    private static PartDesc FirstPart(PartDesc.Type _type)
    {
        // Null when the database has no part of the type.
        return PartsDatabase.GetAllParts().Where(p => p.m_type == _type).OrderBy(p => p.m_price).FirstOrDefault();
    }

    public void ToggleOptions()
    {
        // With the options already on top, this pops them as the back button would; otherwise they
        // open as a new state.
        if (Current is UIState ui && ui.GetUIGameObject() == m_options.gameObject)
        {
            GoBackExternal();
        }
        else
        {
            SetCurrentState(new UIState(m_options.gameObject, () => m_options.OnBack(false)));
        }
    }

    public void ShowSaveMenu()
    {
        // The menu is opened after its state has been entered.
        SetCurrentState(new UIState(m_saveLoadMenu.gameObject, m_saveLoadMenu.OnBack));
        m_saveLoadMenu.Open(m_gameMode, true);
    }

    public void OpenWorkshopSelection()
    {
        // Init runs before the state is pushed.
        m_workshopSelection.Init(WorkshopSelectionMenu.Mode.ChangeWorkshop);
        SetCurrentState(new UIState(m_workshopSelection.gameObject, m_workshopSelection.OnBack));
    }

    public void GoToMainMenu()
    {
        Singleton<CareerModeManager>.Instance.CareerModeToLoad = -1;
        Singleton<LoadingScreenManager>.Instance.LoadScene(Scenes.MainMenu.ToString(), false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
