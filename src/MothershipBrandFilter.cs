/// <summary>
/// Seven values: Any first, five numbered Brand entries, BadData last.
/// </summary>
public enum MothershipBrandFilter
{
    Any,
    Brand_1,
    Brand_2,
    Brand_3,
    Brand_4,
    Brand_5,
    BadData
}
