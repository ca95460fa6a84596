/// <summary>
/// Enumerates nine kinds of collectible, from plants to a mothership item.
/// </summary>
public enum ITSupportCollectibleType
{
    Plants,
    PosterFrame,
    Aquarium,
    Lamp,
    WaterDispenser,
    VendingMachine,
    SectionUnlock,
    CerealJar,
    MothershipItem
}
