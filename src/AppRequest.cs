/// <summary>
/// A request from a friend: a gift made or asked for, or a call for help with a room or bonus
/// level. FromId is the sender's id of the AppReqsIdType, and Data says what is asked. The earlier,
/// flat form is AppRequestOld.
/// </summary>
public class AppRequest
{
    private bool _deleted;

    public string RequestId { get; set; }
    public string FromId { get; set; }
    public string Message { get; set; }
    public AppRequestData Data { get; set; }

    /// <summary>
    /// Accepts the request. A friend's gift unlocks its item, saved and synced as a bought item is.
    /// A call for help with a room or bonus level is saved as accepted for its sender, which deletes
    /// the request once saved. An ask for a gift is answered by making one, so it has nothing to
    /// accept.
    /// </summary>
    public void Process()
    {
        if (Data.requestType == "make_gift")
        {
            CatItem item = CatCustomizationKit.Instance.GetItemByNameKey(Data.giftKey);
            item.Unlock();
            ProgressUtil.Instance.CurrentPlayer.Save();
            ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");
        }
        else if (Data.requestType == "ask_for_room" || Data.requestType == "ask_for_bonus_level")
        {
            ProgressUtil.Instance.AppRequests.SaveAcceptedRequest(this);
        }
    }

    /// <summary>
    /// Deletes the request on its service, once; later calls do nothing.
    /// </summary>
    public void Delete()
    {
        if (!_deleted)
        {
            _deleted = true;
            ProgressUtil.Instance.AppRequests.DeleteRequest(RequestId);
        }
    }

    /// <summary>
    /// The friends the request came from, to preselect them when answering it.
    /// </summary>
    public string[] GetFriendsIds()
    {
        return new string[] { FromId };
    }

    /// <summary>
    /// The text of the request's row, from the texts that FacebookPlatform.MakeAppRequest sends: for
    /// gifts "social.make_gift" or "social.ask_for_gift" (the ".f" text for a female sender where
    /// the sheet has one) with {0} the sender's name and {1} the item's name; for help
    /// "hall.help_me" or "hall.help_me_bonus" with {0} the room number and {1} the sender's name.
    /// giftItem is null for a request without an item.
    /// </summary>
    public string GetLocalizedText(CatItem giftItem, UserProfile friendProfile)
    {
        string friendName = friendProfile.GetFixedName();

        if (Data.requestType == "make_gift" || Data.requestType == "ask_for_gift")
        {
            string text = UserProfile.GetLocalizedTextForProfile("social." + Data.requestType, "Gifts", friendProfile);
            return string.Format(text, friendName, giftItem != null ? giftItem.GetLocalizedName() : string.Empty);
        }

        if (Data.requestType == "ask_for_room")
        {
            return string.Format(Language.Get("hall.help_me"), Data.roomNum, friendName);
        }

        if (Data.requestType == "ask_for_bonus_level")
        {
            return string.Format(Language.Get("hall.help_me_bonus"), Data.roomNum, friendName);
        }

        return Message ?? string.Empty;
    }
}
