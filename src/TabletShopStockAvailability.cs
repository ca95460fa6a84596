/// <summary>
/// A tablet shop item's stock state, from unavailable to out of stock.
/// </summary>
public enum TabletShopStockAvailability
{
    Unavailable,
    New,
    InStore,
    LastChance,
    OutOfStock
}
