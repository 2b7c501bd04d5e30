/// <summary>
/// A toast for ShortNotificationsQueue. Key is the unlocked item's key for CatItemUnlocked and the
/// room number for RoomOpen; a Custom toast shows extra as its text.
/// </summary>
public class ShortNotification
{
    public ShortNotification(ShortNotificationType type, string key, string extra = null)
    {
        Type = type;
        Key = key;
        Extra = extra;
    }

    public ShortNotificationType Type { get; private set; }
    public string Key { get; private set; }
    public string Extra { get; private set; }

    /// <summary>
    /// The text is made when the toast shows, so it is in the language current at that moment.
    /// </summary>
    public string GetText()
    {
        switch (Type)
        {
            case ShortNotificationType.CatItemUnlocked:
                return CatCustomizationKit.Instance.GetItemByNameKey(Key).GetLocalizedName();
            case ShortNotificationType.RoomOpen:
                return Language.Get("unlock_new_room." + Key, "Social");
            default:
                return Extra;
        }
    }
}
