/*
 * Declares the contract for a social network backend: login state, identity and access token,
 * feeds and stories, photo sharing and upload, friend invitations, app requests and user lookup.
 * Asynchronous operations report back through the delegate types declared here rather than through
 * return values. Most of their callbacks are optional parameters that default to null.
 * GetProfileCreator hands out the IProfileCreator that builds profiles from user data for this
 * backend.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Values are fixed at 0, 1 and 2, so integers that are stored or cast keep the same meaning.
/// </summary>
public enum InvitingFriendsType {
    Disabled = 0,
    Enalbed = 1,
    EnabledWithInvitableFriends = 2
}


public delegate void OnFriendsIdsGetDelegate( List<string> friendsIds );

/// <summary>
/// Delivers the friend ids as a list alongside a dictionary of profile data.
/// </summary>
public delegate void OnFriendsProfilesGetDelegate( List<string> ids, Dictionary<string, object> dictionary );

public delegate void OnUserGetDelegate( Dictionary<string, object> userData );

public delegate void OnFeedDelegate( bool isSuccess );

public delegate void OnAppRequestsGetDelegate( List<AppRequest> appRequests );

public interface ISocialPlatformM {
    string GetMyName();

    void InitFirst();

    void Login();

    void Relogin(Action onRelogin);

    bool IsLoggedIn();

    bool IsAppRequestsEnabled(); 

    bool IsSharingPhotosEnabled();

    bool IsUploadingPhotosEnabled();

    InvitingFriendsType GetInvitingType();

	string GetSocialId();

    string GetSocialAccessToken();

	bool Logout();

    void PublishStory( OGStoryType storyType, UserProfile profile, int level, string pictureUrl );

    bool IsSharingEnabled();

    void Feed( string linkName,
               string linkCaption, 
               string linkDescription,
               string picName,
               string reference,
               OnFeedDelegate onFeed = null );

    /// <summary>
    /// Differs from the other Feed overload only by the leading toId parameter.
    /// </summary>
    void Feed( string toId,
               string linkName,
               string linkCaption,
               string linkDescription,
               string picName,
               string reference,
               OnFeedDelegate onFeed = null );

    void UploadPhoto( ScreenshotData screenshot, Action<string> callback );

    void GetFriendsToInvite( OnFriendsProfilesGetDelegate onFriendsIdsGet );

    void InviteFriends( string[] friendsIds, 
                        OnFeedDelegate onFeed = null );

    void MakeAppRequest(string[] friendsIds,
                        string message,
                        AppRequestData appReqData,
                        OnFeedDelegate onFeed = null);

    /// <summary>
    /// The filter condition is optional and defaults to null.
    /// </summary>
    void GetAppRequests( OnAppRequestsGetDelegate onAppRequestsGet, Predicate<AppRequest> condition = null);

    void DeleteAppRequest(string requestId, OnFeedDelegate onDelete = null);

    void GetUserById(string id, OnUserGetDelegate onUserGet);

    /// <summary>
    /// Takes an array of ids but reports through the same single-dictionary OnUserGetDelegate as
    /// GetUserById.
    /// </summary>
    void GetUsersById(string[] ids, OnUserGetDelegate onUserGet);

    string GetCurrentProvider();

    IProfileCreator GetProfileCreator();
}
