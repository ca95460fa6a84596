/// <summary>
/// Kinds of tablet notification, each named by app and event.
/// </summary>
public enum TabletNotificationType
{
    TikkIT_NewJob,
    Mothership_NewItems,
    BargainBasement_NewItems,
    BargainBasement_LastChance,
    Email_Message
}
