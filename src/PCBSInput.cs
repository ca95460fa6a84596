using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;

/// <summary>
/// The game's controls over player 0 of Rewired, the device in use and the input settings kept
/// in the prefs.
/// </summary>
public static class PCBSInput
{
    // The device the prompts and icons are drawn for.
    public enum Mode
    {
        KM,
        JOYSTICK
    }

    // How a panel is driven with a gamepad: by widget navigation, or by a mouse-like cursor.
    public enum GuiControllerMode
    {
        Navigation,
        KM
    }

    private const string c_invertYPref = "InvertY";
    private const string c_cursorSensitivityPref = "CursorSensitivity";
    private const string c_zoomSensitivityPref = "ZoomSensitivity";
    private const string c_pushScrollPref = "PushScroll";
    private const string c_mapPref = "InputMap";
    private static readonly ControllerType[] s_mapTypes = { ControllerType.Keyboard, ControllerType.Mouse };

    // Filled as the controls below are made, in the order the bindings menu lists them.
    public static List<InputBase> m_inputs = new List<InputBase>();
    public static InputBase m_action = Add(new InputBase("Action"));
    public static InputBase m_secondaryAction = Add(new InputBase("SecondaryAction"));
    public static InputBase m_exit = Add(new InputBase("Exit", false));
    public static InputBase m_inventory = Add(new InputBase("Inventory"));
    public static InputBase m_power = Add(new InputBase("Power"));
    public static InputBase m_assemblyMode = Add(new InputBase("AssemblyMode"));
    public static InputBase m_disassemblyMode = Add(new InputBase("DisassemblyMode"));
    public static InputBase m_cablingMode = Add(new InputBase("CablingMode"));
    public static InputBase m_pipingMode = Add(new InputBase("PipingMode"));
    public static InputBase m_cameraRotate = Add(new InputBase("CameraRotate"));
    public static InputBase m_run = Add(new InputBase("Run"));
    public static InputAxis m_moveX = Add(new InputAxis("MoveX"));
    public static InputAxis m_moveY = Add(new InputAxis("MoveY"));
    public static InputAxis m_lookX = Add(new InputAxis("LookX", false));
    public static InputAxis m_lookY = Add(new InputAxis("LookY", false));
    public static InputAxis m_mouseX = Add(new InputAxis("MouseX", true, InputAxis.ShowMouseAxis.X));
    public static InputAxis m_mouseY = Add(new InputAxis("MouseY", true, InputAxis.ShowMouseAxis.Y));
    public static InputBase m_dlcUsePhone = Add(new InputBase("DLCUsePhone"));
    public static InputBase m_dlc2UseTablet = Add(new InputBase("DLC2UseTablet"));
    public static InputBase m_dlc2ToggleCustomisation = Add(new InputBase("DLC2ToggleCustomisation"));
    public static InputBase m_dlcEndPhase = Add(new InputBase("DLCEndPhase"));

    public static Mode m_inputMode;
    public static GuiControllerMode m_guiMode;
    public static bool m_isInputEnabled = true;
    // While set, changes of game state leave this frame's presses alone.
    public static bool m_suppressClearInputState;
    public static bool m_invertY;
    public static float m_cursorSensitivity;
    public static float m_zoomSensitivity;
    public static bool m_pushScrollEnabled;

    public static event Action m_onControlRedefineAction;

    static PCBSInput()
    {
        ReadPrefs();
        ReInput.ControllerConnectedEvent += OnControllersChanged;
        ReInput.ControllerDisconnectedEvent += OnControllersChanged;
        OnControllersChanged(null);
    }

    private static T Add<T>(T _control) where T : InputBase
    {
        m_inputs.Add(_control);
        return _control;
    }

    private static void OnControllersChanged(ControllerStatusChangedEventArgs _args)
    {
        m_inputMode = ReInput.players.GetPlayer(0).controllers.Joysticks.Count > 0 ? Mode.JOYSTICK : Mode.KM;
    }

    public static void ReadPrefs()
    {
        m_invertY = PlayerPrefs.GetInt(c_invertYPref, 0) != 0;
        m_cursorSensitivity = PlayerPrefs.GetFloat(c_cursorSensitivityPref, 1f);
        m_zoomSensitivity = PlayerPrefs.GetFloat(c_zoomSensitivityPref, 1f);
        m_pushScrollEnabled = PlayerPrefs.GetInt(c_pushScrollPref, 1) != 0;
        // The bindings kept by the last WritePrefs, over the defaults.
        Player.ControllerHelper.MapHelper maps = ReInput.players.GetPlayer(0).controllers.maps;
        foreach (ControllerType type in s_mapTypes)
        {
            maps.LoadDefaultMaps(type);
            foreach (ControllerMap map in maps.GetAllMaps(type).ToList())
            {
                string xml = PlayerPrefs.GetString(MapPref(type, map.categoryId));
                if (xml.Length > 0)
                {
                    maps.AddMapFromXml(type, 0, xml);
                }
            }
        }
    }

    private static string MapPref(ControllerType _type, int _category)
    {
        return c_mapPref + _type + _category;
    }

    public static void WritePrefs()
    {
        PlayerPrefs.SetInt(c_invertYPref, m_invertY ? 1 : 0);
        PlayerPrefs.SetFloat(c_cursorSensitivityPref, m_cursorSensitivity);
        PlayerPrefs.SetFloat(c_zoomSensitivityPref, m_zoomSensitivity);
        PlayerPrefs.SetInt(c_pushScrollPref, m_pushScrollEnabled ? 1 : 0);
        foreach (ControllerType type in s_mapTypes)
        {
            foreach (ControllerMap map in ReInput.players.GetPlayer(0).controllers.maps.GetAllMaps(type))
            {
                PlayerPrefs.SetString(MapPref(type, map.categoryId), map.ToXmlString());
            }
        }
    }

    // Back to the defaults; they are kept once WritePrefs runs (Apply).
    public static void ResetPrefs()
    {
        m_invertY = false;
        m_cursorSensitivity = 1f;
        m_zoomSensitivity = 1f;
        m_pushScrollEnabled = true;
        foreach (ControllerType type in s_mapTypes)
        {
            ReInput.players.GetPlayer(0).controllers.maps.LoadDefaultMaps(type);
        }
    }

    public static void TriggerControlRedefineEvent()
    {
        m_onControlRedefineAction?.Invoke();
    }

    // The presses of this frame are used up, so the press that changed the game state does not
    // act again in the new one.
    public static void ClearInputState()
    {
        if (m_suppressClearInputState)
        {
            return;
        }
        foreach (InputBase control in m_inputs)
        {
            control.ConsumeDown();
        }
    }
}
