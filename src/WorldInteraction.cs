using System;
using System.Collections.Generic;

// One action the player can take on what they look at: its text, the control that runs it and what it does.
public class WorldInteraction
{
    public enum Control
    {
        NONE,
        DEFAULT,
        ALTERNATIVE,
        POWER,
        HOLD_DEFAULT,
        DRAG_DEFAULT,
        CAMERA_ROTATE
    }

    public string m_text;
    public Control m_control;
    public Action m_action;

    // A hold action runs through the controller's long press, so the loop can always just call m_action.
    public WorldInteraction(string _text, Control _control = Control.NONE, Action _action = null)
    {
        m_text = _text;
        m_control = _control;
        m_action = _action ?? delegate { };
        if (_control == Control.HOLD_DEFAULT && _action != null)
        {
            m_action = () => GameController.Get().DoAfterLongPress(_action);
        }
    }

    public InputBase GetInput()
    {
        switch (m_control)
        {
            case Control.DEFAULT:
            case Control.HOLD_DEFAULT:
            case Control.DRAG_DEFAULT:
                return PCBSInput.m_action;
            case Control.ALTERNATIVE:
                return PCBSInput.m_secondaryAction;
            case Control.POWER:
                return PCBSInput.m_power;
            case Control.CAMERA_ROTATE:
                return PCBSInput.m_cameraRotate;
        }
        return null;
    }

    // True on the frame the interaction's control goes down.
    public bool Test()
    {
        InputBase input = GetInput();
        return input != null && m_control != Control.CAMERA_ROTATE && input.IsDown();
    }

    public static void AddCameraControls(List<WorldInteraction> _list)
    {
        _list.Add(new WorldInteraction("InWorldActions/ROTATE_CAMERA".Localized(), Control.CAMERA_ROTATE));
    }
}
