/// <summary>
/// Lists pin names; Panel is the only name defined here.
/// </summary>
public enum PinName
{
    Panel
}
