/// <summary>
/// Which group of offers the bargain basement list shows when a filter button is pressed.
/// </summary>
public enum BargainBasementFilterButtonType
{
    All,
    New,
    LastChance,
    TermsAndConditions
}
