using System;
using PCBS;
using UnityEngine;

/// <summary>
/// A menu or dialog as a game state: its object is shown while the state is current and hidden
/// when covered or left. The back action, when given, handles exit instead of returning.
/// </summary>
public class UIState : State
{
    private GameObject m_ui;
    private Action m_onBack;
    private bool m_showBackButton = true;

    public UIState(GameObject ui, Action onBack = null)
    {
        m_ui = ui;
        m_onBack = onBack;
    }

    public override GameState GetState()
    {
        return GameState.UI;
    }

    public GameObject GetUIGameObject()
    {
        return m_ui;
    }

    public void SetBackButton(bool enabled)
    {
        m_showBackButton = enabled;
    }

    public override bool ShowExitButton()
    {
        return m_showBackButton;
    }

    public override bool HandleExit()
    {
        if (m_onBack == null)
        {
            return false;
        }
        m_onBack();
        return true;
    }

    public override void OnStateEnter()
    {
        InputModule.SetCursorVisible(true);
        if (m_ui)
        {
            m_ui.SetActive(true);
        }
    }

    public override void OnStateExit()
    {
        if (m_ui)
        {
            m_ui.SetActive(false);
        }
    }

    public override void Tick()
    {
    }
}
