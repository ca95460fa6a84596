/// <summary>
/// Nine values: Any first, seven kinds from Counter to Wall, BadData last.
/// </summary>
public enum MothershipTypeFilter
{
    Any,
    Counter,
    Floor,
    Hanging,
    Large,
    Shelf,
    FreeStanding,
    Wall,
    BadData
}
