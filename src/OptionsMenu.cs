/*
 * Runs the options screen. Each time it is enabled, it loads the current settings into its
 * controls. Every later control change sets a dirty flag. Apply writes the values out. Back asks
 * whether to discard when the flag is set. The volume sliders act live while the screen is open,
 * and Close puts them back to the last applied values. Two flags make OnEnable skip reloading when
 * the screen comes back from the discard prompt or from key bindings, so pending edits survive.
 * The language dropdown index and the language id are mapped by hand in both directions, and the
 * two mappings must stay in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PCBS;
using System.Linq;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using ElraTor;
using UnityEngine.Events;

public class OptionsMenu : MonoBehaviour
{
    public Dropdown m_language;
    public Dropdown quality;
    public Dropdown screenResolution;
    public Toggle fullscreen;
    public Toggle vsync;
    public Toggle invertY;
    public Toggle tooltips;
    public Toggle pushScroll;
    public Toggle enableChroma;
    public Toggle enableAura;
    public Toggle hideTabletWhenMinimised;
    public Button apply;
    public Button back;
    public Slider lookSens;
    public Slider cursorSens;
    public Slider zoomSens;

    public Slider musicVolume;
    public Slider soundVolume;

    public GameController ctrl;

    public GameObject m_credits;

    public CultureSwap[] m_cultureSettings;

    /// <summary>
    /// Volumes as they were on opening or at the last Apply; Close writes these back to the
    /// sliders.
    /// </summary>
    private float m_restoreMusicVolume;
    private float m_restoreSoundVolume;

    private bool m_runningInExclusiveMode;
    /// <summary>
    /// Options behind screenResolution, in the same order as its items, so a dropdown index is an
    /// index into this sequence.
    /// </summary>
    private IEnumerable<Resolution> m_resolutions;

    /// <summary>
    /// While the discard prompt is up this is true, and OnEnable returns at once instead of
    /// reloading the controls.
    /// </summary>
    private bool m_isDiscardingChanges;
    /// <summary>
    /// Set by OnKeyBindings; the next OnEnable clears it and skips the reload just once.
    /// </summary>
    private bool m_isChaningKeyBinding;

    private bool m_hasAnyValueChanged;
    private bool m_hasSubscribedToValueChanges;

    void Start()
    {
        ctrl = GameController.Get();

        apply.onClick.AddListener(ApplySettings);

        back.onClick.AddListener(() => OnBack());

        musicVolume.onValueChanged.AddListener(ChangeMusicVolume);
        soundVolume.onValueChanged.AddListener(ChangeSoundVolume);
    }

    void OnEnable()
    {
        if (m_isDiscardingChanges) return;

        if (m_isChaningKeyBinding)
        {
            m_isChaningKeyBinding = false;
            return;
        }

        m_runningInExclusiveMode = false;
        string[] args = Environment.GetCommandLineArgs();
        // The loop stops one short of the end so args[i + 1] stays in range. Exclusive mode is
        // detected only from the pair "-window-mode exclusive".
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "-window-mode" && args[i + 1] == "exclusive")
                m_runningInExclusiveMode = true;
        }

        if (m_language)
            m_language.value = GetCurrentLanguageIndex();

        quality.value = QualitySettings.GetQualityLevel();
        fullscreen.isOn = Screen.fullScreen;
        vsync.isOn = PlayerPrefs.GetInt("VSync", 1) != 0;
        pushScroll.isOn = PCBSInput.m_pushScrollEnabled;

        ManageRealIlluminationOptions();

        // This is a lazy LINQ query. It drops exact duplicates and any mode below 768 pixels high,
        // and it is run again each time it is enumerated.
        m_resolutions = Screen.resolutions.Reverse().Distinct().Where(x => x.height >= 768);

        if (!m_runningInExclusiveMode)
        {
            // in windowed mode, only one option per resolution must be available (to avoid duplicates covering various refresh rates)
            List<Resolution> resolutionsList = new List<Resolution>();


            using (IEnumerator<Resolution> it = m_resolutions.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    Resolution resolution = it.Current;
                    // Keeps only the first entry for each width and height. For example, if
                    // 1920x1080 appears at two refresh rates, only the first one reached is kept.
                    if (resolutionsList.Any(x => x.width == resolution.width && x.height == resolution.height))
                        continue;

                    resolutionsList.Add(resolution);
                }
            }

            // overwrite our filtered list 
            m_resolutions = resolutionsList;
        }

        screenResolution.ClearOptions();
        // Labels look like "1920x1080" in windowed mode and "1920x1080@60 Hz" in exclusive mode,
        // where the refresh rate tells entries apart.
        screenResolution.AddOptions(m_resolutions.Select(x => x.width + "x" + x.height + (!m_runningInExclusiveMode ? string.Empty : "@" + x.refreshRate + " Hz")).ToList());
        // Index 0 is the fallback when no entry matches the current screen.
        screenResolution.value = 0;
        
        // select current resolution corresponding to screen settings
        for (int i = 0; i < m_resolutions.Count(); i++)
        {
            Resolution res = m_resolutions.ElementAt(i);
            if (res.width == Screen.width && res.height == Screen.height )
            {
                // In exclusive mode the refresh rate must also match, or the search moves on to
                // the next entry of the same size.
                if (m_runningInExclusiveMode && res.refreshRate != Screen.currentResolution.refreshRate)
                    continue;
                
                screenResolution.value = i;
                break;
            }
        }

        lookSens.value = GetPrefFloat(MouseLook.Pref, 15.0f);
        cursorSens.value = PCBSInput.m_cursorSensitivity;
        zoomSens.value = PCBSInput.m_zoomSensitivity;

        musicVolume.value = GetPrefFloat(MusicManager.VolumePref, 1.0f);
        soundVolume.value = GetPrefFloat(SoundPlayer.Pref, 1.0f);

        m_restoreMusicVolume = musicVolume.value;
        m_restoreSoundVolume = soundVolume.value;

        invertY.isOn = PCBSInput.m_invertY;
        tooltips.isOn = ToolTips.AllowTooltips();

        // On later openings the listeners are already attached, so assigning values above has set
        // the flag. It is cleared here, after all the values are loaded.
        m_hasAnyValueChanged = false;

        SubscribeToValueChanges();

        if(WorkshopController.Get())
        {
            // Inside the workshop the tablet option depends on the DLC check. Elsewhere it needs a
            // career manager with a valid IT career.
            hideTabletWhenMinimised.gameObject.SetActive(GameController.IsITSupportDLC());
        }
        else
        {
            hideTabletWhenMinimised.gameObject.SetActive(CareerModeManager.Instance && CareerModeManager.Instance.IsCareerDLCValid(CareerID.IT));
        }

        if(hideTabletWhenMinimised.gameObject.activeSelf)
        {
            hideTabletWhenMinimised.isOn = PlayerPrefs.GetInt(PhoneController.PrefHideWhenMinimised, 0) != 0;
        }
    }

    void ManageRealIlluminationOptions()
    {
        if (RealIllumination.IsAvailable(RealIllumination.ID.RazerChroma))
            enableChroma.isOn = RealIllumination.IsActive();
        else
            DisableRealIlluminationToggle(enableChroma);

        if (RealIllumination.IsAvailable(RealIllumination.ID.AsusAura))
            enableAura.isOn = RealIllumination.IsActive();
        else
            DisableRealIlluminationToggle(enableAura);
    }

    /// <summary>
    /// Greys out a lighting toggle and stops it taking input, for when that lighting system is not
    /// available.
    /// </summary>
    void DisableRealIlluminationToggle(Toggle tg)
    {
        Color disabledColor = Color.gray;
        tg.enabled = false;
        tg.graphic.enabled = false;
        tg.targetGraphic.color = disabledColor;
        Text text = tg.GetComponentInChildren<Text>();
        if (text)
            text.color = disabledColor;
    }

    void OnDisable()
    {
        if (m_language)
            CloseDropDown(m_language);
        CloseDropDown(quality);
        CloseDropDown(screenResolution);
    }

    /// <summary>
    /// Hides the dropdown and destroys its "Dropdown List" child, so an open list does not linger
    /// after the screen is disabled.
    /// </summary>
    void CloseDropDown(Dropdown drop)
    {
        drop.Hide();
        Transform list = drop.transform.Find("Dropdown List");
        if (list)
            Destroy(list.gameObject);
    }

    float GetPrefFloat(string key, float def)
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetFloat(key);
        else
            return def;
    }

    /// <summary>
    /// Saves to PlayerPrefs and sets the music level straight away, without waiting for Apply.
    /// Close restores the slider, which calls this again with the old value.
    /// </summary>
    void ChangeMusicVolume(float vol)
    {
        PlayerPrefs.SetFloat(MusicManager.VolumePref, vol);

        if (MusicManager.Get())
            MusicManager.Get().SetVolume(vol);
    }

    void ChangeSoundVolume(float vol)
    {
        PlayerPrefs.SetFloat(SoundPlayer.Pref, vol);

        // Plays a sound at the new level so the user can hear the change.
        if (SoundPlayer.Get())
        {
            SoundPlayer.Get().SetVolume(vol);

            // now play a sound to give the user a chance to hear what the new volume is
            SoundPlayer.Get().PlaySoundContinouslyAtSource(SoundPlayer.Get().m_screwSounds, transform);
        }
    }

    void ApplyLanguage()
    {
        if (m_language && m_language.isActiveAndEnabled)
        {
            // Any dropdown value outside 0 to 9 falls back to this language.
            string languageId = "English (United Kingdom)"; // default
            switch (m_language.value)
            {
                case 0: 
                    languageId = "English (United Kingdom)"; 
                    break;
                case 1: 
                    languageId = "French"; 
                    break;
                case 2: 
                    languageId = "Russian"; 
                    break;
                case 3: 
                    languageId = "German"; 
                    break;
                case 4: 
                    languageId = "Portuguese"; 
                    break;
                case 5: 
                    languageId = "Japanese"; 
                    break;
                case 6: 
                    languageId = "Chinese (Simplified)"; 
                    break;
                case 7: 
                    languageId = "Spanish"; 
                    break;
                case 8: 
                    languageId = "Korean"; 
                    break;
                case 9: 
                    languageId = "Polish"; 
                    break;
            }

            // If the language is missing, an error is logged and the current language is left as
            // it is.
            if (LocalizationManager.HasLanguage(languageId))
            {
                LocalizationManager.CurrentLanguage = languageId;
            }
            else
            {
                Debug.LogError("No valid language selected");
            }
        }
    }

    /// <summary>
    /// The inverse of the switch in ApplyLanguage. An unknown language logs an error and selects
    /// index 0.
    /// </summary>
    int GetCurrentLanguageIndex()
    {
        if (LocalizationManager.CurrentLanguage == "English (United Kingdom)")
            return 0;

        if (LocalizationManager.CurrentLanguage == "French")
            return 1;

        if (LocalizationManager.CurrentLanguage == "Russian")
            return 2;

        if (LocalizationManager.CurrentLanguage == "German")
            return 3;

        if (LocalizationManager.CurrentLanguage == "Portuguese")
            return 4;

        if (LocalizationManager.CurrentLanguage == "Japanese")
            return 5;

        if (LocalizationManager.CurrentLanguage == "Chinese (Simplified)")
            return 6;

        if (LocalizationManager.CurrentLanguage == "Spanish")
            return 7;

        if (LocalizationManager.CurrentLanguage == "Korean")
            return 8;

        if (LocalizationManager.CurrentLanguage == "Polish")
            return 9;

        Debug.LogError("Current language not valid");
        return 0;
    }

    void ApplyCultureSettings()
    {
        for(int i = 0;i < m_cultureSettings.Length; ++i)
        {
            m_cultureSettings[i].TryApplyCulture();
        }
    }

    void ApplySettings()
    {
        ApplyLanguage();
        ApplyCultureSettings();

        QualitySettings.SetQualityLevel(quality.value);
        // The dropdown index picks the same position in m_resolutions, because both were built
        // from the same list.
        Resolution res = m_resolutions.ElementAt(screenResolution.value);
        Screen.SetResolution(res.width, res.height, fullscreen.isOn, res.refreshRate);
        PlayerPrefs.SetInt("VSync", vsync.isOn ? 1 : 0);
        GameController.ApplyVSync();
        PlayerPrefs.SetFloat(MouseLook.Pref, lookSens.value);

        WorkshopController workshopController = WorkshopController.Get();
        if (workshopController && workshopController.PlayerController)
        {
            workshopController.PlayerController.SetCameraSensitivity(lookSens.value);
        }

        // Applied volumes become the new restore point, so a later Close keeps them.
        m_restoreMusicVolume = musicVolume.value;
        m_restoreSoundVolume = soundVolume.value;

        PCBSInput.m_invertY = invertY.isOn;
        PCBSInput.m_cursorSensitivity = cursorSens.value;
        PCBSInput.m_zoomSensitivity = zoomSens.value;
        PCBSInput.m_pushScrollEnabled = pushScroll.isOn;

        PCBSInput.WritePrefs();

        RealIllumination.SetActive(RealIllumination.ID.RazerChroma, enableChroma.isOn);
        RealIllumination.SetActive(RealIllumination.ID.AsusAura, enableAura.isOn);

        ToolTips.SetAllowTooltips(tooltips.isOn);

        m_hasAnyValueChanged = false;

        if(hideTabletWhenMinimised.gameObject.activeSelf)
        {
            PlayerPrefs.SetInt(PhoneController.PrefHideWhenMinimised, hideTabletWhenMinimised.isOn ? 1 : 0);
        }
    }

    /// <summary>
    /// When values have changed, shows a discard prompt. Yes leaves the screen or goes to credits.
    /// No keeps the screen open with its edits. MessageBox pops its own state before the callback,
    /// so Close then pops the options state as well.
    /// </summary>
    public void OnBack(bool showCredits = false)
    {
        if (m_hasAnyValueChanged)
        {
            m_isDiscardingChanges = true;

            MessageBox.Show(ScriptLocalization.Menu.DiscardChangesTitle,
                            ScriptLocalization.Menu.DiscardChangesBody,
                            () =>
                            {
                                m_isDiscardingChanges = false;

                                if (showCredits)
                                    ShowCredits();
                                else
                                    Close();

                            },
                            true,
                            () =>
                            {
                                m_isDiscardingChanges = false; // do nothing continue
                            });
        }
        else
        {
            Close();
        }
    }

    void Close()
    {
        // Setting the sliders fires ChangeMusicVolume and ChangeSoundVolume, which write the
        // restored levels back to PlayerPrefs and the players.
        musicVolume.value = m_restoreMusicVolume;
        soundVolume.value = m_restoreSoundVolume;

        ctrl.GoToPreviousState();
    }

    public void OnKeyBindings()
    {
        // Saves input prefs first, so the key-binding screen starts from the current values.
        PCBSInput.WritePrefs();
        m_isChaningKeyBinding = true;
        UIState state = new UIState(CommonUI.keyBindings.gameObject, CommonUI.keyBindings.OnBack);
        state.SetBackButton(false);
        ctrl.SetCurrentState(state);
    }

    void SubscribeToValueChanges()
    {
        // OnEnable calls this on every opening; without the guard the listeners would be added
        // again each time.
        if (m_hasSubscribedToValueChanges)
            return;

        if (m_language)
            m_language.onValueChanged.AddListener((int a) => OnAnyValueChanged());
        quality.onValueChanged.AddListener((int a) => OnAnyValueChanged());
        screenResolution.onValueChanged.AddListener((int a) => OnAnyValueChanged());
        fullscreen.onValueChanged.AddListener((bool a) => OnAnyValueChanged());
        vsync.onValueChanged.AddListener((bool a) => OnAnyValueChanged());
        invertY.onValueChanged.AddListener((bool a) => OnAnyValueChanged());
        tooltips.onValueChanged.AddListener((bool a) => OnAnyValueChanged());
        pushScroll.onValueChanged.AddListener((bool a) => OnAnyValueChanged());
        // The two lighting toggles exclude each other. Turning one on turns the other off, which
        // fires that toggle's handler, and that handler only marks the change because its toggle
        // is now off.
        enableChroma.onValueChanged.AddListener((bool a) => OnToggleChroma());
        enableAura.onValueChanged.AddListener((bool a) => OnToggleAura());

        lookSens.onValueChanged.AddListener((float a) => OnAnyValueChanged());
        cursorSens.onValueChanged.AddListener((float a) => OnAnyValueChanged());
        zoomSens.onValueChanged.AddListener((float a) => OnAnyValueChanged());

        musicVolume.onValueChanged.AddListener((float a) => OnAnyValueChanged());
        soundVolume.onValueChanged.AddListener((float a) => OnAnyValueChanged());

        m_hasSubscribedToValueChanges = true;
    }

    public void OnCredits()
    {
        // With unsaved changes, the route goes through the discard prompt, and Yes then opens the
        // credits.
        if (m_hasAnyValueChanged)
            OnBack(true);
        else
            ShowCredits();
    }

    void ShowCredits()
    {
        if (m_credits != null)
        {
            // This state has no exit action, unlike the message box and key-binding states.
            var state = new UIState(m_credits);

            GameController.Get().SetCurrentState(state);
        }
        else
        {
            Debug.LogError("Cant acces credits: Options Menu script Credits Parameter is unasigned in the editor.");
        }
    }

    void OnAnyValueChanged()
    {
        m_hasAnyValueChanged = true;
    }

    void OnToggleChroma()
    {
        if (enableChroma.isOn)
            enableAura.isOn = false;

        OnAnyValueChanged();
    }

    void OnToggleAura()
    {
        if (enableAura.isOn)
            enableChroma.isOn = false;

        OnAnyValueChanged();
    } 
}
