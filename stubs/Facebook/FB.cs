// Stand-in for the Facebook SDK for Unity: the global FB class, FBResult and OGActionType. No
// Facebook is reached. FB.Init calls back at once; nobody is signed in until FB.Login, which
// signs in the stand-in's one user; FB.API, FB.Feed and FB.AppRequestM answer from the stand-in's
// own data (Facebook.FacebookStandIn); FB.Canvas.Pay never reports a purchase. Once a platform's
// loader has run (the web build's), sign-in, feed and pay go to the implementation it handed over.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public enum OGActionType
{
    Send,
    AskFor,
    Turn,
}

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }
}

public static class FB
{
    static bool _isLoggedIn;
    static IFacebook _platform;

    /// <summary>The implementation that a loader handed over, while its component lives.</summary>
    static IFacebook Platform { get { return _platform as Object != null ? _platform : null; } }

    public static string AppId { get { return FacebookStandIn.AppId; } }

    public static bool IsLoggedIn { get { return Platform != null ? Platform.IsLoggedIn : _isLoggedIn; } }

    public static string UserId { get { return Platform != null ? Platform.UserId : _isLoggedIn ? FacebookStandIn.UserId : string.Empty; } }

    public static string AccessToken { get { return Platform != null ? Platform.AccessToken : _isLoggedIn ? FacebookStandIn.AccessToken : string.Empty; } }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (Platform != null)
            Platform.Init(onInitComplete, AppId, hideUnityDelegate: onHideUnity, authResponse: authResponse);
        else if (onInitComplete != null)
            onInitComplete();
    }

    /// <summary>Signs in the stand-in's user with the permissions asked for in scope.</summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        if (Platform != null)
        {
            Platform.Login(scope, callback);
            return;
        }
        FacebookStandIn.Grant(scope);
        _isLoggedIn = true;
        var answer = new Dictionary<string, object>
        {
            { "is_logged_in", true },
            { "user_id", FacebookStandIn.UserId },
            { "access_token", FacebookStandIn.AccessToken },
            { "granted_scopes", string.Join(",", FacebookStandIn.Granted.ToArray()) },
        };
        Answer(callback, FacebookStandIn.Ok(answer));
    }

    public static void Logout()
    {
        if (Platform != null)
            Platform.Logout();
        _isLoggedIn = false;
        FacebookStandIn.Granted.Clear();
    }

    /// <summary>A Graph API call, answered from the stand-in's data.</summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
    {
        Answer(callback, IsLoggedIn ? FacebookStandIn.Graph(query, method) : FacebookStandIn.NoSession());
    }

    /// <summary>The feed dialog: the post is made on the stand-in user's wall.</summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        if (Platform != null)
            Platform.FeedRequest(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference, properties, callback);
        else
            Answer(callback, _isLoggedIn ? FacebookStandIn.Post("feed") : FacebookStandIn.NoSession());
    }

    /// <summary>
    /// The request dialog. Requests to the given ids are sent; with no ids the user would pick
    /// friends, and having none, cancels.
    /// </summary>
    public static void AppRequestM(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Answer(callback, IsLoggedIn ? FacebookStandIn.Request(to) : FacebookStandIn.NoSession());
    }

    static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null)
            callback(result);
    }

    public static class Canvas
    {
        /// <summary>The pay dialog: the order is always cancelled, never paid.</summary>
        public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
            int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
            FacebookDelegate callback = null)
        {
            if (Platform != null)
                Platform.Pay(product, action, quantity, quantityMin, quantityMax, requestId, pricepointId, testCurrency, callback);
            else
                Answer(callback, FacebookStandIn.PayCancelled());
        }
    }

    /// <summary>Loads a platform's IFacebook: when its component starts, FB uses that implementation.</summary>
    public abstract class CompiledFacebookLoader : MonoBehaviour
    {
        protected abstract IFacebook fb { get; }

        void Start()
        {
            _platform = fb;
        }
    }
}
