/// <summary>
/// Where a door stands: open, closed, or moving toward either.
/// </summary>
public enum DoorState
{
    OPEN,
    OPENING,
    CLOSED,
    CLOSING
}
