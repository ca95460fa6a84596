/*
 * Wraps a named Rewired action so callers can ask whether it was pressed or is held. A global
 * input switch and a per-action frame block can silence it. Consumption and blocking are both
 * keyed to Time.frameCount, so they lapse on their own as frames pass.
 */
using Rewired;
using UnityEngine;

/// <summary>
/// A game action read from player 0. A press can be consumed, so that one press acts only once.
/// </summary>
public class InputBase
{
    protected readonly string m_name;
    private readonly bool m_redefinable;
    private readonly int m_category;
    private int m_downConsumedFrame = -1;
    private int m_blockedUntilFrame = -1;

    public InputBase(string _name, bool _redefinable = true, int _category = 0)
    {
        m_name = _name;
        m_redefinable = _redefinable;
        m_category = _category;
    }

    public string m_uiName { get { return ("Input/" + m_name).Localized(); } }

    protected static Player Player { get { return ReInput.players.GetPlayer(0); } }

    protected bool IsActive()
    {
        return PCBSInput.m_isInputEnabled && Time.frameCount > m_blockedUntilFrame;
    }

    public bool IsDown()
    {
        // ConsumeDown hides the press only for the rest of the frame it ran in.
        return IsActive() && m_downConsumedFrame != Time.frameCount && Player.GetButtonDown(m_name);
    }

    public bool IsHeld()
    {
        return IsActive() && Player.GetButton(m_name);
    }

    public void ConsumeDown()
    {
        m_downConsumedFrame = Time.frameCount;
    }

    // Each call blocks the control for one more frame, starting with this one.
    public void ConsumeFrameInput()
    {
        // At frame 10 with no block: max(-1, 9) + 1 = 10; a second call in the same frame gives
        // 11.
        m_blockedUntilFrame = Mathf.Max(m_blockedUntilFrame, Time.frameCount - 1) + 1;
    }

    public int GetActionId()
    {
        foreach (InputAction action in ReInput.mapping.Actions)
        {
            if (action.name == m_name)
            {
                return action.id;
            }
        }
        // -1 when no mapped action has this name, which makes IsValid false.
        return -1;
    }

    public int GetMapCategory()
    {
        return m_category;
    }

    public bool IsRedefinable()
    {
        return m_redefinable;
    }

    public bool IsValid()
    {
        return GetActionId() >= 0;
    }
}
