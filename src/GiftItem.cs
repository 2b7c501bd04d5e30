/// <summary>
/// Read-only gift record built from raw text fields. The status text maps case-sensitively to Ask
/// for "ASK" and to Open for "OPEN"; any other value, null included, leaves it Unknown.
/// </summary>
public struct GiftItem {
    public readonly string giftId;
    public readonly string fromId;
    public readonly string itemKey;

    public readonly GiftStatus status;

    public GiftItem(string pGiftId, string pFromId, string pItemKey, string pStatus) 
    {
        giftId = pGiftId;
        fromId = pFromId;
        itemKey = pItemKey;
        status = GiftStatus.Unknown;
        if ("ASK".Equals(pStatus))
        {
            status = GiftStatus.Ask;
        }
        if ("OPEN".Equals(pStatus))
        {
            status = GiftStatus.Open;
        }
    }
}
