using System.Collections.Generic;

/// <summary>
/// What an app request carries: its type ("make_gift", "ask_for_gift", "ask_for_room" or
/// "ask_for_bonus_level"), the gift item key, the room number of a help request and the sender's
/// internal (Arena) id. Fields a request type does not use are empty. It travels with a social
/// request as JSON (ToJSON, Parse).
/// </summary>
public class AppRequestData
{
    private const string FIELD_REQUEST_TYPE = "requestType";
    private const string FIELD_GIFT_KEY = "giftKey";
    private const string FIELD_ROOM_NUM = "roomNum";
    private const string FIELD_FROM_INTERNAL_ID = "fromInternalId";

    public readonly string requestType;
    public readonly string giftKey;
    public readonly string roomNum;
    public readonly string fromInternalId;

    /// <summary>
    /// eventData is the room number for help requests, e.g. "2".
    /// </summary>
    public AppRequestData(string requestType, string giftKey, string eventData, string fromId)
    {
        this.requestType = requestType;
        this.giftKey = giftKey;
        this.roomNum = eventData;
        this.fromInternalId = fromId;
    }

    public string ToJSON()
    {
        var data = new Dictionary<string, object>
        {
            {FIELD_REQUEST_TYPE, requestType},
            {FIELD_GIFT_KEY, giftKey},
            {FIELD_ROOM_NUM, roomNum},
            {FIELD_FROM_INTERNAL_ID, fromInternalId}
        };
        return JSONUtil.Serialize(data);
    }

    /// <summary>
    /// Reads what ToJSON wrote. A missing field reads as empty.
    /// </summary>
    public static AppRequestData Parse(string json)
    {
        var data = JSONUtil.Deserialize(json) as Dictionary<string, object>;
        return new AppRequestData(_GetField(data, FIELD_REQUEST_TYPE),
                                  _GetField(data, FIELD_GIFT_KEY),
                                  _GetField(data, FIELD_ROOM_NUM),
                                  _GetField(data, FIELD_FROM_INTERNAL_ID));
    }

    private static string _GetField(Dictionary<string, object> data, string key)
    {
        return data.ContainsKey(key) && data[key] != null ? data[key].ToString() : string.Empty;
    }
}
