// Stand-in for the Facebook SDK for Unity (namespace Facebook): the delegates, HttpMethod, the
// platform contract IFacebook/AbstractFacebook that WebPlayerFacebook implements, and
// FBComponentFactory.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public interface IFacebook
    {
        int DialogMode { get; set; }
        bool LimitEventUsage { get; set; }
        bool IsLoggedIn { get; }
        string UserId { get; }
        string AccessToken { get; }

        void Init(InitDelegate onInitComplete, string appId, bool cookie = false, bool logging = true, bool status = true,
            bool xfbml = false, string channelUrl = "", string authResponse = null, bool frictionlessRequests = false,
            HideUnityDelegate hideUnityDelegate = null);
        void Login(string scope = "", FacebookDelegate callback = null);
        void Logout();
        void AppRequest(string message, OGActionType actionType, string objectId, string[] to = null, List<object> filters = null,
            string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null);
        void GameGroupCreate(string name, string description, string privacy = "CLOSED", FacebookDelegate callback = null);
        void GameGroupJoin(string id, FacebookDelegate callback = null);
        void ActivateApp(string appId = null);
        void FeedRequest(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
            string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
            Dictionary<string, string[]> properties = null, FacebookDelegate callback = null);
        void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
            string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null);
        void PublishInstall(string appId, FacebookDelegate callback = null);
        void GetDeepLink(FacebookDelegate callback);
        void AppEventsLogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null);
        void AppEventsLogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null);
    }

    /// <summary>A platform's implementation of the SDK, living as a component.</summary>
    public abstract class AbstractFacebook : MonoBehaviour, IFacebook
    {
        protected bool isLoggedIn;
        protected string userId;
        protected string accessToken;
        protected bool limitEventUsage;

        public abstract int DialogMode { get; set; }
        public abstract bool LimitEventUsage { get; set; }
        public bool IsLoggedIn { get { return isLoggedIn; } }
        public string UserId { get { return userId; } }
        public string AccessToken { get { return accessToken; } }

        protected void Awake()
        {
            OnAwake();
        }

        protected abstract void OnAwake();

        public abstract void Init(InitDelegate onInitComplete, string appId, bool cookie = false, bool logging = true, bool status = true,
            bool xfbml = false, string channelUrl = "", string authResponse = null, bool frictionlessRequests = false,
            HideUnityDelegate hideUnityDelegate = null);
        public abstract void Login(string scope = "", FacebookDelegate callback = null);
        public abstract void Logout();
        public abstract void AppRequest(string message, OGActionType actionType, string objectId, string[] to = null, List<object> filters = null,
            string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null);
        public abstract void GameGroupCreate(string name, string description, string privacy = "CLOSED", FacebookDelegate callback = null);
        public abstract void GameGroupJoin(string id, FacebookDelegate callback = null);
        public abstract void ActivateApp(string appId = null);
        public abstract void FeedRequest(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
            string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
            Dictionary<string, string[]> properties = null, FacebookDelegate callback = null);
        public abstract void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
            string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null);
        public abstract void PublishInstall(string appId, FacebookDelegate callback = null);
        public abstract void GetDeepLink(FacebookDelegate callback);
        public abstract void AppEventsLogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null);
        public abstract void AppEventsLogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null);
    }

    /// <summary>Hands out components of one kept game object that the SDK's parts live on.</summary>
    public static class FBComponentFactory
    {
        const string ObjectName = "UnityFacebookSDKPlugin";

        static GameObject _facebookObject;

        /// <summary>
        /// Always adds the component when the kept object lacks it. The SDK's
        /// FBComponentFactory.GetComponent also takes an IfNotExist argument that can ask for null
        /// instead, and this stub has no way to do that.
        /// </summary>
        public static T GetComponent<T>() where T : MonoBehaviour
        {
            if (_facebookObject == null)
            {
                _facebookObject = new GameObject(ObjectName);
                UnityEngine.Object.DontDestroyOnLoad(_facebookObject);
            }
            T component = _facebookObject.GetComponent<T>();
            if (component == null)
                component = _facebookObject.AddComponent<T>();
            return component;
        }
    }
}
