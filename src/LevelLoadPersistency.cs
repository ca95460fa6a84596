using System.Collections;
using ElraTor;
using PCBS;
using UnityEngine;
using UnityEngine.SceneManagement;

// Carries a new game or a load across the change into a workshop scene: the mode, the hard and
// story flags, the save to load. Once the workshop is up, it sets the mode and loads the save.
public class LevelLoadPersistency : Singleton<LevelLoadPersistency>
{
    public bool startHardCareer;
    public bool startStoryDLC_Esports;
    public bool startStoryDLC_ITSupport;

    private GameMode m_mode;
    private bool m_loadSave;
    private bool m_viaLift;
    private bool m_reset;

    public Texture2D MainMenuScreenshot { get; set; }

    // The save last written, or the one to load: "Saves/<file>".
    public string SaveName { get; set; }

    // WorkshopToLoad must be set first; the story flags pick the DLC careers.
    public void StartNewGame(bool _freebuild)
    {
        if (_freebuild)
        {
            startHardCareer = startStoryDLC_Esports = startStoryDLC_ITSupport = false;
        }
        SaveName = null;
        GameMode mode = _freebuild ? GameMode.FREEBUILD : startStoryDLC_Esports ? GameMode.DLC_ESPORTS : startStoryDLC_ITSupport ? GameMode.DLC_ITSUPPORT : GameMode.CAREER;
        Go(mode, false, null, false);
    }

    // _file is a file name in the save folder (or a path in it), _scene the workshop it was saved in.
    public void LoadGameFromDir(string _file, string _scene)
    {
        SaveName = _file.StartsWith(SaveLoadSystem.s_saveDir + "/") ? _file : SaveLoadSystem.s_saveDir + "/" + _file;
        SaveGameHeader header = SaveLoadSystem.GetHeader(SaveName);
        startHardCareer = header.m_hardMode;
        startStoryDLC_Esports = header.m_gameMode == GameMode.DLC_ESPORTS;
        startStoryDLC_ITSupport = header.m_gameMode == GameMode.DLC_ITSUPPORT;
        Go(header.m_gameMode, true, _scene, false);
    }

    // Reopens the game being played from its last save, in the workshop _scene. The IT support
    // lift and workshop switcher fade out themselves, so they get no loading screen.
    public void LoadCurrentGame(string _scene)
    {
        Go(GameController.Get().m_gameMode, true, _scene, GameController.IsITSupportDLC());
    }

    // A fresh free build of the current workshop.
    public void ResetFreebuild()
    {
        m_reset = true;
        StartNewGame(true);
    }

    private void Go(GameMode _mode, bool _load, string _scene, bool _viaLift)
    {
        m_mode = _mode;
        m_loadSave = _load;
        m_viaLift = _viaLift;
        WorkshopManager workshops = Singleton<WorkshopManager>.Instance;
        if (!string.IsNullOrEmpty(_scene))
        {
            workshops.WorkshopToLoad = _scene;
        }
        Singleton<CareerModeManager>.Instance.CareerModeToLoad = CareerModeManager.ToCareerMode(_mode);
        StopAllCoroutines();
        StartCoroutine(HandOver(WorkshopController.Get()));
        if (_viaLift)
        {
            SceneManager.LoadSceneAsync(workshops.WorkshopToLoad);
        }
        else
        {
            Singleton<LoadingScreenManager>.Instance.LoadScene(workshops.WorkshopToLoad, true);
        }
    }

    // Runs in the first frame of the new workshop, after its objects have started.
    private IEnumerator HandOver(WorkshopController _old)
    {
        WorkshopController ctrl = null;
        while (!ctrl || ReferenceEquals(ctrl, _old))
        {
            yield return null;
            ctrl = WorkshopController.Get();
        }
        GameController.Get().m_gameMode = m_mode;
        if (m_loadSave)
        {
            ctrl.slsys.LoadGame(SaveName);
        }
        else if (m_mode == GameMode.DLC_ITSUPPORT && ITSupportStoryDLC.Instance)
        {
            // A load gets this from CareerStatus.SetState; a new story needs it too, to start its
            // onboarding.
            ITSupportStoryDLC.Instance.DoPostLoad();
        }
        if (m_reset)
        {
            m_reset = false;
            FreebuildConfig config = FindObjectOfType<FreebuildConfig>();
            if (config)
            {
                config.ResetConfigure();
            }
        }
        if (m_viaLift && Singleton<ITSupportLiftLoadingManager>.Instance)
        {
            Singleton<ITSupportLiftLoadingManager>.Instance.PostLoad();
        }
    }
}
