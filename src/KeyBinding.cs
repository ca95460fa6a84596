/*
 * A settings row for one redefinable control: it shows the control's localized name and icons for
 * its current keyboard/mouse and joystick bindings, and hands redefine requests to the
 * KeyBindingMenu above it. Instantiate clones the prefab and runs Init, which stores the control,
 * subscribes to localization changes (undone in OnDestroy) and builds the icons. UpdateBinding
 * rebuilds those icons each time the menu changes a binding.
 */
using I2.Loc;
using PCBS;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class KeyBinding : MonoBehaviour
{
    public Text m_text;
    public Button m_keyboard;
    public Button m_joystick;

    private GameObject m_keyBinding;
    private GameObject m_jsBinding;
    private InputBase m_control;

    /// <summary>
    /// Called on the prefab; the clone is parented under parent and initialised before it is
    /// returned.
    /// </summary>
    public KeyBinding Instantiate(InputBase control, Transform parent)
    {
        KeyBinding keyBinding = Instantiate(this, parent);
        keyBinding.Init(control, parent);
        return keyBinding;
    }

    void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    private void Init(InputBase control, Transform parent)
    {
        m_control = control;

        LocalizationManager.OnLocalizeEvent += OnLocalize;
        OnLocalize();
        UpdateBinding();

        Player player = ReInput.players.GetPlayer(0);

        List<ActionElementMap> actionElementMaps = new List<ActionElementMap>();
        // The keyboard button stays usable only when the count of player 0's mouse element maps
        // for this action is zero.
        m_keyboard.interactable = player.controllers.maps.GetElementMapsWithAction(player.controllers.Mouse, control.GetActionId(), true, actionElementMaps) == 0;

        InputAxis axisControl = control as InputAxis;

        // Axes set to show a mouse axis also lock the keyboard button.
        if (axisControl != null && axisControl.m_showMouseAxis != InputAxis.ShowMouseAxis.NONE)
        {
            m_keyboard.interactable = false;
        }
    }

    public void OnRedefineKey()
    {
        Player player = ReInput.players.GetPlayer(0);

        GetComponentInParent<KeyBindingMenu>().Redefine(m_control, player.controllers.maps.GetFirstMapInCategory(player.controllers.Keyboard, m_control.GetMapCategory()));
    }

    public void OnRedefineJoystick()
    {
        Player player = ReInput.players.GetPlayer(0);

        // With no joystick connected the click does nothing; otherwise the first joystick's map in
        // the control's category is used.
        if (player.controllers.Joysticks.Count > 0)
        {
            GetComponentInParent<KeyBindingMenu>().Redefine(m_control, player.controllers.maps.GetFirstMapInCategory(player.controllers.Joysticks[0], m_control.GetMapCategory()));
        }
    }

    public void UpdateBinding()
    {
        // Old icons are destroyed first so repeated calls do not stack icons under the buttons.
        if(m_keyBinding)
        {
            Destroy(m_keyBinding);
        }
        if(m_jsBinding)
        {
            Destroy(m_jsBinding);
        }

        InputIcon inputIcon = CommonUI.inputIcon;

        m_keyBinding = inputIcon.Align(inputIcon.CreateForKM(m_control, m_keyboard.transform), 0.5f);

        Player player = ReInput.players.GetPlayer(0);

        // Without a joystick a placeholder icon is shown instead of a binding.
        if (player.controllers.Joysticks.Count == 0)
        {
            m_jsBinding = inputIcon.Align(Instantiate(inputIcon.m_noJoystickIcon, m_joystick.transform).gameObject, 0.5f);
        }
        else
        {
            m_jsBinding = inputIcon.Align(inputIcon.CreateForJoy(m_control, m_joystick.transform), 0.5f);
        }
    }

    private void OnLocalize()
    {
        m_text.text = m_control.m_uiName;
    }
}
