using PCBS;
using UnityEngine;

// The PC-stats panel on screen, as a menu: back closes it. Opened over the tablet it can ask the tablet to hide.
public class PCStatsState : State
{
    private readonly GameObject m_panel;

    public bool DLC2ShouldHideTablet { get; private set; }

    public PCStatsState(GameObject _panel, bool _hideTablet)
    {
        m_panel = _panel;
        DLC2ShouldHideTablet = _hideTablet;
    }

    public override GameState GetState()
    {
        return GameState.UI;
    }

    public override void Tick()
    {
    }

    public override void OnStateEnter()
    {
        m_panel.SetActive(true);
        InputModule.SetCursorVisible(true);
    }

    public override void OnStateExit()
    {
        m_panel.SetActive(false);
    }
}
