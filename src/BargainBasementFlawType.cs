/// <summary>
/// The kinds of flaw a bargain basement purchase can turn out to have.
/// </summary>
public enum BargainBasementFlawType
{
    Flawless,
    Broken,
    Late,
    Incorrect,
    BadData
}
