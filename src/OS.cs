/*
 * Runs the simulated desktop of a virtual computer. OnStartup stores the save, lays out desktop
 * icons for installed programs and user files, applies the wallpaper and registers for new emails.
 * OnShutdown closes the open window frames, destroys the icons and per-session descriptors, and
 * closes the start menu. Launch turns a program descriptor into a window frame parented under this
 * transform, or raises one that already exists, and charges its memory to the computer simulation;
 * CloseWindow refunds that memory. Each press of the action input raycasts at the cursor to close
 * the start menu, clear icon highlights and raise the clicked window.
 */
using ElraTor;
using PCBS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class OS : MonoBehaviour
{
    public WindowFrame m_framePrefab;
    public ProgramIcon m_programIconPrefab;
    public TaskBar m_taskBar;
    public float m_taskbarHeight = 50f;
    public StartMenu m_startMenuPrefab;
    public Image m_background;
    public Image m_desktop;
    /// <summary>
    /// Template cloned once per user file entry (an installed id containing '.') to build a
    /// descriptor for that file at startup.
    /// </summary>
    public OSProgramDesc m_userAppDesc;
    /// <summary>
    /// Icons chosen by the user file's suffix after the '.': exe, image or doc.
    /// </summary>
    public Sprite m_exeIcon;
    public Sprite m_imageIcon;
    public Sprite m_docIcon;

    /// <summary>
    /// Raised by OnGainFocus; the null check covers the case of no subscribers.
    /// </summary>
    public event Action m_gainFocus;

    void Awake()
    {
        m_soundPlayer = SoundPlayer.Get();
        m_rayCaster = GetComponentInParent<GraphicRaycaster>();
        // Captured before any wallpaper is applied, so GetWallPaperSprite, SetWallpaper and
        // SetCustomWallpaper can fall back to the scene's own sprite.
        m_defaultDesktop = m_desktop.sprite;
    }

    public void OnGainFocus()
    {
        if (m_gainFocus != null)
        {
            m_gainFocus();
        }
    }

    void Update()
    {
        // Runs only on the frame the action input goes down, not while it is held.
        if (PCBSInput.m_action.IsDown())
        {
            BringClickedWindowToFront();
        }
    }

    void BringClickedWindowToFront()
    {
        // Only the first result is used below; a click that hits nothing leaves the start menu,
        // highlights and window order unchanged.
        List<RaycastResult> hits = UnityExt.Raycast(m_rayCaster, InputModule.GetLocalCursorPos());
        if (hits.Count > 0)
        {
            RaycastResult raycastResult = hits[0];
            GameObject go = raycastResult.gameObject;

            // Clicks inside the start menu leave it open so its items can be pressed; any other
            // hit closes it.
            if (m_startMenu != null && !go.transform.IsChildOf(m_startMenu.transform))
            {
                CloseStartMenu();
            }

            // Keeps the highlight on the clicked icon and clears the others; when the hit is not
            // on an icon the argument is null and every icon is deselected.
            DeselectIconsExcept(go.GetComponentInParent<ProgramIcon>());

            m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_mouseClickSounds, transform);
            var winFrame = go.GetComponentInParent<WindowFrame>();
            if (winFrame != null)
            {
                BringToFront(winFrame);
            }
        }
    }

    /// <summary>
    /// Requires OnStartup to have run first, since the spec check reads m_computer and memory is
    /// charged to the parent VirtualComputer.
    /// </summary>
    public void Launch(OSProgramDesc desc)
    {
        CloseStartMenu();
        // Passing null clears the highlight on every desktop icon before the program opens.
        DeselectIconsExcept(null);

        // In debug install-all mode, the ADDPROGRAM entry installs the missing programs instead of
        // opening a window.
        if (DebugVars.s_installAllApps)
        {
            if (desc.m_id == "ADDPROGRAM")
            {
                OnDebugInstallAll();
                return;
            }
        }

        // Spec checks only run in the ElraTor DLC and only for programs with a m_minSpecs key. A
        // failing machine opens the error app instead.
        if (GameController.IsElraTorDLC() == true && !string.IsNullOrEmpty(desc.m_minSpecs))
        {
            bool checkReguirements = true;

            // The IT Support debug scene config can switch the spec check off even when a program
            // has a requirements key.
            if (GameController.IsITSupportDLC() == true)
            {
                if(SceneOnlySingleton<ITSupportStoryDLC>.Instance.DebugSceneConfig.IgnoreProgramRequirements == true)
                {
                    checkReguirements = false;
                }
            }

            ProgramRequirementsDesc progRequirements = CareerDesc.GetProgramRequirements(desc.m_minSpecs);
            if (checkReguirements == true && !progRequirements.Assess(m_computer))
            {
                Debug.LogWarning("OS:Launch:The PC specs cannot run this software: " + desc.m_id);
                // From here on, the error app's descriptor replaces the requested one, so the
                // duplicate check and window creation below use ERROR_APP.
                desc = PartsDatabase.GetProgram("ERROR_APP");
            }
        }

        // Only one window per descriptor instance: a direct child frame already showing it is
        // restored through OnTaskBar and raised, and the method returns before memory is charged
        // again.
        for (int i = 0; i < transform.childCount; ++i)
        {
            var wf = transform.GetChild(i).GetComponent<WindowFrame>();
            if (wf && wf.GetProgramDesc() == desc)
            {
                wf.OnTaskBar();
                BringToFront(wf);
                return;
            }
        }

        WindowFrame taskbarWindow;
        // A panel that carries its own WindowFrame is instantiated as the frame itself; otherwise
        // the generic frame prefab is used and a copy of the panel is placed inside it further
        // down.
        bool hasOwnFrame = desc.m_panel.GetComponent<WindowFrame>();
        if (hasOwnFrame)
        {
            taskbarWindow = Instantiate(desc.m_panel).GetComponent<WindowFrame>();
        }
        else
        {
            taskbarWindow = Instantiate(m_framePrefab);
        }
        taskbarWindow.Init(desc, hasOwnFrame);

        var newFrame = taskbarWindow.gameObject;
        m_taskBar.AddProgram(desc, taskbarWindow);
        var rectTransform = newFrame.transform as RectTransform;
        rectTransform.SetParent(transform, false);
        // Anchors stretch over the whole OS rect, then the offsets cut out the start rectangle:
        // 150 px from the left, 50 px below the top. For an OS rect of 1920x1080 and a start size
        // of 800x600, offsetMin is (150, 430) and offsetMax is (-970, -50), giving 1920-150-970 =
        // 800 wide and 1080-430-50 = 600 high.
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);

        Rect osSize = (transform as RectTransform).rect;

        int padding = 150;
        rectTransform.offsetMin = new Vector2(padding, -50f + osSize.height - desc.m_initHeight);
        rectTransform.offsetMax = new Vector2(-osSize.width + desc.m_initWidth + padding, -50f);

        if (!hasOwnFrame)
        {
            var panel = Instantiate(desc.m_panel.gameObject);
            panel.transform.SetParent(rectTransform, false);
        }

        if (taskbarWindow != null)
        {
            BringToFront(taskbarWindow);
        }

        // Memory is charged in GB here and refunded with the same m_gbMem in CloseWindow, so the
        // two calls must stay paired.
        GetComponentInParent<VirtualComputer>().GetComputerSim().AllocateMemory(desc.m_gbMem);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the frame object still exists while the task
    /// bar handles OnClose.
    /// </summary>
    public void CloseWindow(WindowFrame wf)
    {
        GetComponentInParent<VirtualComputer>().GetComputerSim().AllocateMemory(-wf.GetProgramDesc().m_gbMem);
        m_taskBar.OnClose(wf);
        Destroy(wf.gameObject);
    }

    /// <summary>
    /// UI sibling order is draw order: the window moves last, then the task bar moves after it so
    /// it stays drawn above every window.
    /// </summary>
    public void BringToFront(WindowFrame wf)
    {
        wf.transform.SetAsLastSibling();
        m_taskBar.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Matches by id, not by descriptor instance. The overload without includeInactive skips frames
    /// on inactive objects.
    /// </summary>
    public bool IsRunning(string id)
    {
        return GetComponentsInChildren<WindowFrame>().Any(x => x.GetProgramDesc().m_id == id);
    }

    /// <summary>
    /// Works as a toggle: pressing while the menu is open closes it. The menu is parented to the
    /// task bar so it draws above the windows.
    /// </summary>
    public void OnOpenStartMenu()
    {
        if (m_startMenu)
        {
            CloseStartMenu();
            return;
        }

        m_startMenu = Instantiate(m_startMenuPrefab);
        m_startMenu.transform.SetParent(m_taskBar.transform, false);

        // Lists database programs found in the installed list captured at startup, so programs
        // added later by OnDebugInstallAll only appear after the next startup.
        foreach (OSProgramDesc prog in PartsDatabase.GetAllPrograms())
        {
            // Array.Find returns null for a string array when no element matches, so a non-null
            // result means the id is installed.
            if (Array.Find(m_programsInstalled, (p) => p == prog.m_id) != null)
            {
                m_startMenu.AddItem(prog);
            }
        }
    }

    public void OnDebugInstallAll()
    {
        ComputerSoftware software = m_computer.m_software;

        // For each program not installed, add to start menu and desktop and made installed
        var list = new List<string>(software.m_programs);
        foreach (OSProgramDesc prog in PartsDatabase.GetAllPrograms())
        {
            if (Array.Find(m_programsInstalled, (p) => p == prog.m_id) == null && prog.m_canBeInstalled)
            {
                AddProgramIcon(prog);
                list.Add(prog.m_id);
            }
        }

        software.m_programs = list.ToArray();

        var station = GetComponentInParent<WorkStation>();
        if (station)
        {
            // Sets the workstation slot's updateStatus flag so it re-evaluates the machine after
            // the software list changes.
            station.m_slot.updateStatus = true; // Check for compatibility
        }
    }

    /// <summary>
    /// Does nothing when no menu is open. Clearing the field lets OnOpenStartMenu create a new menu
    /// on the next press.
    /// </summary>
    void CloseStartMenu()
    {
        if (m_startMenu != null)
        {
            Destroy(m_startMenu.gameObject);
            m_startMenu = null;
        }
    }

    /// <summary>
    /// Returns null when this OS is not under a WorkStation.
    /// </summary>
    public Motherboard GetMotherboard()
    {
        var station = GetComponentInParent<WorkStation>();
        if (station != null)
        {
            return station.GetMotherboard();
        }

        return null;
    }

    public void OnShutdown()
    {
        // sometimes turn off computer before done starting up causing sound being destroyed (writes an error)
        if (m_startUpSound)
        {
            m_startUpSound.Stop();
        }
        // Destroy is deferred, so the children stay in place during the loop and indexing by
        // childCount stays valid; each window refunds its memory through CloseWindow.
        for (int i = 0; i < transform.childCount; i++)
        {
            var wf = transform.GetChild(i).GetComponent<WindowFrame>();
            if (wf != null)
            {
                CloseWindow(wf);
            }
        }

        foreach (ProgramIcon icon in m_icons)
        {
            Destroy(icon.gameObject);
        }
        m_icons.Clear();

        // User file descriptors are cloned on every startup, so they are destroyed here rather
        // than piling up across restarts.
        foreach (OSProgramDesc userDesc in m_userDescs)
        {
            Destroy(userDesc);
        }
        m_userDescs.Clear();

        CloseStartMenu();
    }

    public void OnStartup(ComputerSave computer, bool _playStartUpSounds = true)
    {
        m_computer = computer;

        /* dont play startup sounds on first start-up which happens shortly after generating a new DLC game
         * there is an issue if playing startup sounds then leaving and saving/loading right after game start -> 
         * audio is null because waited until main game start
         */
        if (Time.timeSinceLevelLoad > 5)
        {
            if (_playStartUpSounds == true)
            {
                m_startUpSound = m_soundPlayer.PlaySoundAtSource(m_soundPlayer.m_osStartSound, transform);
            }
        }

        // Marks the save as booted, then has the workstation case update its status when this OS
        // sits under a WorkStation.
        computer.m_status.bootedToOS = true;

        if (GetComponentInParent<WorkStation>())
        {
            GetComponentInParent<WorkStation>().GetComponentInChildren<Case>().UpdateGameStatus();
        }

        // Cloned so later replacement or edits of the save's program list don't change this
        // session's list; the same array is stored as the save's startup list.
        m_programsInstalled = (string[])m_computer.m_software.m_programs.Clone();
        m_computer.m_software.m_programsAtStartup = m_programsInstalled;

        // Icon slots start at the top-left: x = 100 and y = height - 100, so a 1080 px high
        // desktop puts the first icon at (100, 980).
        m_desktopRect = (transform as RectTransform).rect;
        m_nextIconX = m_iconSpacing;
        m_nextIconY = m_desktopRect.height - m_iconSpacing;

        // First throws if the database has no ADDPROGRAM entry; it is held back here and added
        // after all other icons.
        var installProgram = PartsDatabase.GetAllPrograms().First(p => p.m_id == "ADDPROGRAM");

        foreach (OSProgramDesc prog in PartsDatabase.GetAllPrograms())
        {
            // Programs with m_canBeInstalled false get no icon even when they appear in the
            // installed list.
            if (prog != installProgram && Array.Find(m_programsInstalled, (p) => p == prog.m_id) != null && prog.m_canBeInstalled)
            {
                AddProgramIcon(prog);
            }
        }

        // An id such as "OSProgramName/Image_2.image" becomes a descriptor with id
        // "OSProgramName/Image_2" and the image icon. A suffix that matches no case keeps the
        // template's icon, and only the first two '.'-separated parts are read.
        foreach (string progId in m_programsInstalled)
        {
            int idx = progId.IndexOf('.');
            if (idx != -1)
            {
                string[] parts = progId.Split('.');

                var desc = Instantiate(m_userAppDesc, transform);
                desc.m_id = parts[0];
                switch (parts[1])
                {
                    case "image":
                        desc.m_icon = m_imageIcon;
                        break;
                    case "doc":
                        desc.m_icon = m_docIcon;
                        break;
                    case "exe":
                        desc.m_icon = m_exeIcon;
                        break;
                }

                AddProgramIcon(desc);
                m_userDescs.Add(desc);
            }
        }

        AddProgramIcon(installProgram);

        SetWallpaper(computer.m_software.m_wallpaper, computer.m_software.m_preserveWallpaperAspect);

        // Icons were just parented under this transform, so the task bar is moved back to last to
        // draw above them.
        m_taskBar.transform.SetAsLastSibling();

        // Registered on every startup; OnDestroy removes it again.
        CareerStatus.Get().RegisterEmailListener(OnNewEmail);
    }

    /// <summary>
    /// Icons fill columns from top to bottom. With height 1080, icons go at y = 980, 880 … 180;
    /// after the one at 180 the next y would be 80, and 80 - 100 &lt; 0, so the next icon starts a
    /// new column 120 px to the right at y = 980. That makes nine icons per column.
    /// </summary>
    void AddProgramIcon(OSProgramDesc prog)
    {
        var programIcon = Instantiate(m_programIconPrefab);
        programIcon.Init(prog, true);

        programIcon.transform.SetParent(transform, false);
        programIcon.transform.localPosition = new Vector3(m_nextIconX, m_nextIconY);
        m_icons.Add(programIcon);

        m_nextIconY -= m_iconSpacing;
        if (m_nextIconY - m_iconSpacing < 0)
        {
            m_nextIconX += m_iconSpacingX;
            m_nextIconY = m_desktopRect.height - m_iconSpacing;
        }
    }

    void OnDestroy()
    {
        CareerStatus.Get().RemoveEmailListener(OnNewEmail);
    }

    void OnNewEmail(IEmail email, bool newlyGenerated)
    {
        // Plays only for newly generated emails and only while a SoundPlayer exists.
        if (SoundPlayer.Get())
        {
            if(newlyGenerated == true)
            {
                bool playNewEmailSound = true;

                // Don't play email sound if esports dlc, and email is phone job (overloaded job board email)
                if (GameController.IsEsportsDLC() == true)
                {
                    // In the Esports DLC, phone jobs arrive as emails but play no sound.
                    EsportsJob job = email as EsportsJob;
                    if(job != null)
                    {
                        if(job.IsPhoneJob() == true)
                        {
                            playNewEmailSound = false;
                        }
                    }
                }

                if (playNewEmailSound == true)
                {
                    SoundPlayer.Get().PlaySoundAtSource(SoundPlayer.Get().m_newEmailSound, transform);
                }
            }
        }
    }

    /// <summary>
    /// Passing null clears the highlight on every icon.
    /// </summary>
    void DeselectIconsExcept(ProgramIcon except)
    {
        foreach (var icon in m_icons)
        {
            if (icon != except)
            {
                icon.OnLoseFocus();
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so r is 0–99: 20% gives a WillItRun
    /// program name with ".exe", 40% an image and 40% a document. OnStartup later splits each name
    /// at the '.' into id and icon type.
    /// </summary>
    public static string GenerateRandomUserFile()
    {
        int r = Random.Range(0, 100);
        if (r < 20)
        {
            IEnumerable<ProgramRequirementsDesc> programRequirements = CareerDesc.GetProgramRequirements().Values;

            if(GameController.IsITSupportDLC() == true)
            {
                // In the IT Support DLC, requirement entries whose name matches a database program
                // id, ignoring case, are left out of the pick.
                List<ProgramRequirementsDesc> filteredProgramRequirements = new List<ProgramRequirementsDesc>();

                foreach (ProgramRequirementsDesc desc in programRequirements)
                {
                    bool hasSameName = false;

                    foreach (var otherProgram in PartsDatabase.GetAllPrograms())
                    {
                        StringComparison s = StringComparison.OrdinalIgnoreCase;
                        if (String.Equals(desc.m_name, otherProgram.m_id, s) == true)
                        {
                            hasSameName = true;
                            break;
                        }
                    }

                    if (hasSameName == false)
                    {
                        filteredProgramRequirements.Add(desc);
                    }
                }

                programRequirements = filteredProgramRequirements;
            }

            return "WillItRun/" + programRequirements.ToList().ChooseRandom().m_name + ".exe";
        }

        if (r < 60)
        {
            return GetRandomTerm("OSProgramName/Image_") + ".image";
        }
        return GetRandomTerm("OSProgramName/Doc_") + ".doc";
    }

    /// <summary>
    /// Probes stem+1, stem+2 … until the localized lookup is empty, then picks below that first
    /// gap. With Doc_1 to Doc_4 defined, firstMissing ends at 5 and the pick is one of Doc_1 to
    /// Doc_4.
    /// </summary>
    static string GetRandomTerm(string stem)
    {
        int firstMissing = 1;
        while (!string.IsNullOrEmpty((stem + firstMissing).Localized(false)))
        {
            ++firstMissing;
        }

        return stem + Random.Range(1, firstMissing);
    }

    /// <summary>
    /// Resolves the key in order: the USER_WALLPAPER key, an existing file path, an existing
    /// directory treated as a workshop item, then a Resources path; null or empty gives the default
    /// desktop sprite.
    /// </summary>
    public Sprite GetWallPaperSprite(string wallpaper)
    {
        if (wallpaper == "USER_WALLPAPER")
        {
            return GetUserWallpaper();
        }

        if (!string.IsNullOrEmpty(wallpaper))
        {
            if (PCBS.FileExplorer.Tools.FileExists(wallpaper))
            {
                return GetFileWallpaper(wallpaper);
            }

            if (PCBS.FileExplorer.Tools.DirectoryExists(wallpaper))
            {
                return GetWorkshopWallpaper(wallpaper);
            }
            return Resources.Load<Sprite>(wallpaper);
        }
        return m_defaultDesktop;
    }

    private Sprite GetUserWallpaper()
    {
        Texture2D loadedTexture = UserWallPaper.Get();
        return loadedTexture ? Sprite.Create(loadedTexture, new Rect(0, 0, loadedTexture.width, loadedTexture.height), Vector2.zero) : null;
    }

    private Sprite GetFileWallpaper(string wallpaper)
    {
        return PCBS.FileExplorer.Tools.LoadSpriteFromFilePath(wallpaper);
    }

    private Sprite GetWorkshopWallpaper(string wallpaper)
    {
        Texture2D workshopTexture = SteamWorkshopWallpaper.Get(wallpaper);
        return workshopTexture ? Sprite.Create(workshopTexture, new Rect(0, 0, workshopTexture.width, workshopTexture.height), Vector2.zero) : null;
    }

    /// <summary>
    /// A key that resolves to no sprite shows the default desktop and keeps the current scale, yet
    /// the key and aspect flag are still written to the save. m_computer must be set first, as
    /// OnStartup does.
    /// </summary>
    public void SetWallpaper(string wallpaper, bool preserveAspect = false)
    {
        var newWallPaper = GetWallPaperSprite(wallpaper);
        m_desktop.sprite = newWallPaper ? newWallPaper : m_defaultDesktop;

        if (newWallPaper)
        {
            // Re-apply user settings each time OS starts incase screen resolution changes
            if (wallpaper == "USER_WALLPAPER")
                SetDesktop(UserWallPaper.GetBackgroundColour(), UserWallPaper.GetStyle());
            else if (!string.IsNullOrEmpty(wallpaper))
                SetDesktop(Color.black, UserWallPaper.Style.Stretch);
        }

        m_computer.m_software.m_wallpaper = wallpaper;
        m_computer.m_software.m_preserveWallpaperAspect = preserveAspect;
    }

    /// <summary>
    /// With a null sprite only the displayed image resets to the default; the save's wallpaper
    /// fields keep their values.
    /// </summary>
    public void SetCustomWallpaper(Sprite custom, string path, bool preserveAspect)
    {
        if (custom) // Settings menu overwriting wallpaper
        {
            m_desktop.sprite = custom;
            m_computer.m_software.m_wallpaper = path;
            m_computer.m_software.m_preserveWallpaperAspect = preserveAspect;
            SetDesktop(Color.black, preserveAspect ? UserWallPaper.Style.Fit : UserWallPaper.Style.Stretch);
        }
        else
        {
            m_desktop.sprite = m_defaultDesktop;
        }
    }

    /// <summary>
    /// Aspect is handled through localScale, so preserveAspect is switched off. Image 2.0 wide on a
    /// 1.778 frame: Fill sets x = 2 / 1.778 ≈ 1.125, overflowing the width; Fit sets y = 1.778 / 2
    /// ≈ 0.889, showing the background colour above and below. Stretch, or any other style, keeps
    /// scale 1.
    /// </summary>
    private void SetDesktop(Color backgroundColor, UserWallPaper.Style style)
    {
        m_background.color = backgroundColor;
        m_desktop.preserveAspect = false;

        Sprite sprite = m_desktop.sprite;
        // Needs a sprite on the desktop image; both callers only get here after assigning one.
        Texture2D texture = sprite.texture;

        Vector2Int displaySize = new Vector2Int(Display.main.systemWidth, Display.main.systemHeight);

        float imageAspect = (float)texture.width / (float)texture.height;
        Rect spriteRect = m_desktop.rectTransform.rect;
        float spriteAspect = spriteRect.width / spriteRect.height;

        // Default stretch to fit
        Vector3 scale = Vector3.one;
        if (style == UserWallPaper.Style.Fill)
        {
            // Fill - Scale only 1 dimension to maintain image aspect and fill frame
            if (imageAspect < spriteAspect)
            {
                scale.y = 1 / (imageAspect / spriteAspect);
            }
            else
            {
                scale.x = imageAspect / spriteAspect;
            }
        }
        else if (style == UserWallPaper.Style.Fit)
        {
            // Fit - Scale only 1 dimension to maintain image aspect and fit within frame
            if (imageAspect < spriteAspect)
            {
                scale.x = imageAspect / spriteAspect;
            }
            else
            {
                scale.y = 1 / (imageAspect / spriteAspect);
            }
        }
        else if (style == UserWallPaper.Style.ActualSize)
        {
            // Actual Size - image is scaled to match screen resolution
            float widthRatio = (float)texture.width / displaySize.x;
            // Width is scaled by texture width over screen width, so a 960 px texture on a 1920 px
            // display gives x = 0.5, and y follows from x to keep the image's aspect.
            scale = new Vector3(widthRatio, widthRatio / (imageAspect / spriteAspect), 1);
        }

        m_desktop.transform.localScale = scale;
    }

    /// <summary>
    /// Descriptors cloned for user files in OnStartup and owned by this OS until OnShutdown
    /// destroys them.
    /// </summary>
    List<OSProgramDesc> m_userDescs = new List<OSProgramDesc>();
    Sprite m_defaultDesktop;
    GraphicRaycaster m_rayCaster;
    StartMenu m_startMenu;
    ComputerSave m_computer;
    SoundPlayer m_soundPlayer;
    AudioSource m_startUpSound; // sometimes turn off computer before done starting up causing sound being destroyed (writes an error)
    /// <summary>
    /// Installed ids captured at startup; the start menu and debug install read this rather than
    /// the save's live list.
    /// </summary>
    string[] m_programsInstalled;
    /// <summary>
    /// Next desktop icon slot, reset to the top-left on every OnStartup and advanced by
    /// AddProgramIcon.
    /// </summary>
    float m_nextIconX;
    float m_nextIconY;
    Rect m_desktopRect;
    const float m_iconSpacing = 100;
    const float m_iconSpacingX = 120;
    readonly List<ProgramIcon> m_icons = new List<ProgramIcon>();
}
