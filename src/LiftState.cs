/// <summary>
/// CHANGING is 0 and CHANGED is 1, by declaration order.
/// </summary>
public enum LiftState
{
    CHANGING,
    CHANGED
}
