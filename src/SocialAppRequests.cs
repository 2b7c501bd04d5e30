/*
 * Serves game app requests (gifts, gift asks, bonus level asks, request listing and deletion) by
 * forwarding them to SocialMain, each gated on the social login. The gift and ask methods turn
 * recipient profiles into app-request ids and pack the action into an AppRequestData with the
 * local player's arena id as sender. When the gate fails, nothing is sent and no callback runs.
 */
using System;
using System.Linq;

public class SocialAppRequests : IAppRequests
{
    public bool IsAppReqsReady()
    {
        return SocialMain.Instance.IsLoggedIn();
    }

    public void GetAppRequests(OnAppRequestsGetDelegate onAppRequestsGet, Predicate<AppRequest> condition = null)
    {
        // When not logged in, onAppRequestsGet is never called, so callers get no answer at all
        // rather than an empty result.
        if (IsAppReqsReady())
            SocialMain.Instance.GetAppRequests(onAppRequestsGet, condition);
    }

    public void DeleteRequest(string requestId, Action<bool> cb = null)
    {
        if (IsAppReqsReady())
        {
            // Adapts the caller's optional Action<bool> to the delegate SocialMain expects,
            // passing the deletion result through unchanged.
            SocialMain.Instance.DeleteRequest(requestId, (res) =>
            {
                if (cb != null)
                    cb.Invoke(res);
            });
        }
    }

    public void SaveAcceptedRequest(AppRequest appRequest, Action onSuccess = null)
    {
        // Gated on the arena login, not the social one, since the accepted request is stored
        // through ArenaConnect.
        if (ArenaConnect.Instance.IsLoggedIn)
            ArenaConnect.Instance.SaveAcceptedRequest(appRequest, onSuccess);
    }

    public void MakeGift(CatItem item, UserProfile[] recipients, Action<bool> cb)
    {
        if (IsAppReqsReady())
        {
            UserProfile me = ProgressUtil.Instance.Accounts.MyProfile;
            if (me != null)
            {
                // The sender is identified by its arena id, while recipients use the id type app
                // requests are addressed by.
                string myInternalId = me.GetIdByType(UserProfileIdType.Arena).value;
                string[] appReqsIds = (from pr in recipients select pr.GetIdByType(ProgressUtil.Instance.Accounts.AppReqsIdType).value).ToArray();
                SocialMain.Instance.MakeAppRequest(appReqsIds, null, new AppRequestData("make_gift", item.NameKey, string.Empty, myInternalId), (res) =>
                {
                    if (cb != null)
                        cb.Invoke(res);
                });
            }
            else
            {
                if (cb != null)
                    cb.Invoke(false);
            }
        }
    }

    public void AskForGift(CatItem item, UserProfile[] recipients, Action<bool> cb)
    {
        if (IsAppReqsReady())
        {
            UserProfile me = ProgressUtil.Instance.Accounts.MyProfile;
            if (me != null)
            {
                string myInternalId = me.GetIdByType(UserProfileIdType.Arena).value;
                // A null recipients array is passed on as null, which SocialMain.MakeAppRequest
                // expands to all app-request friends plus all invitable friends.
                string[] appReqsIds = recipients != null ? (from pr in recipients select pr.GetIdByType(ProgressUtil.Instance.Accounts.AppReqsIdType).value).ToArray() : null;
                SocialMain.Instance.MakeAppRequest(appReqsIds, null, new AppRequestData("ask_for_gift", item.NameKey, string.Empty, myInternalId), (res) =>
                {
                    if (cb != null)
                        cb.Invoke(res);
                });
            }
            else
            {
                if (cb != null)
                    cb.Invoke(false);
            }
        }
    }

    public void AskForBonusLevel(int numRoom, UserProfile[] recipients, Action<bool> cb)
    {
        if (IsAppReqsReady())
        {
            UserProfile me = ProgressUtil.Instance.Accounts.MyProfile;
            if (me != null)
            {
                string myInternalId = me.GetIdByType(UserProfileIdType.Arena).value;
                string[] appReqsIds = recipients != null ? (from pr in recipients select pr.GetIdByType(ProgressUtil.Instance.Accounts.AppReqsIdType).value).ToArray() : null;
                // Sent with the same "ask_for_gift" type as AskForGift but with an empty item key
                // and the room number as text in the third field, e.g. room 3 becomes "3".
                SocialMain.Instance.MakeAppRequest(appReqsIds, null, new AppRequestData("ask_for_gift", string.Empty, numRoom.ToString(), myInternalId), (res) =>
                {
                    if (cb != null)
                        cb.Invoke(res);
                });
            }
            else
            {
                if (cb != null)
                    cb.Invoke(false);
            }
        }
    }

    public bool IsGiftingEnabledForInvitableFriends()
    {
        return SocialMain.Instance.GetInvitingType() == InvitingFriendsType.EnabledWithInvitableFriends;
    }
}
