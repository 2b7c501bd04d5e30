/// <summary>
/// Enumerates short notification kinds: one custom kind and two preset kinds.
/// </summary>
public enum ShortNotificationType
{
    Custom,
    CatItemUnlocked,
    RoomOpen
}
