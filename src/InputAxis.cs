/// <summary>
/// An axis action, -1 to 1. Axes moved by the mouse show a mouse-axis glyph and are not bound to
/// keys.
/// </summary>
public class InputAxis : InputBase
{
    public enum ShowMouseAxis
    {
        NONE,
        X,
        Y
    }

    public ShowMouseAxis m_showMouseAxis;

    public InputAxis(string _name, bool _redefinable = true, ShowMouseAxis _showMouseAxis = ShowMouseAxis.NONE)
        : base(_name, _redefinable)
    {
        m_showMouseAxis = _showMouseAxis;
    }

    public float Get()
    {
        return IsActive() ? Player.GetAxis(m_name) : 0f;
    }
}
