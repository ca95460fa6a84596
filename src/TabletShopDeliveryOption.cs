/// <summary>
/// The delivery speeds a tablet shop order can use.
/// </summary>
public enum TabletShopDeliveryOption
{
    ThreeToFiveDays,
    NextDay,
    SameDay
}
