/*
 * Implements the Facebook interface for the web player over a JavaScript bridge and an Arena HTTP
 * check. Init reports completion at once, then checks the Arena endpoint in a coroutine. On
 * success it marks the user as logged in and raises OnSuccessLogin. Login sends a screenshot to a
 * page-side function and turns the reply event into an FBResult. Logout only clears local state.
 * The dialog, payment, event-logging and request APIs are not available and throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public class WebPlayerFacebook : AbstractFacebook
{
	private FacebookDelegate loginCallback;

	/// <summary>
	/// Declared with new, so the event hides any base member of that name. Only handlers attached
	/// through a WebPlayerFacebook reference are notified.
	/// </summary>
	public new event Action OnSuccessLogin;

	public override int DialogMode
	{
		// Always 0, and the setter discards any value.
		get { return 0; }
		set {}
	}

	public override bool LimitEventUsage
	{
		get { return limitEventUsage; }
		set { limitEventUsage = value; }
	}

	protected override void OnAwake()
	{
	}
	
	public override void Init(InitDelegate onInitComplete, string appId, bool cookie = false, bool logging = true, bool status = true,
		bool xfbml = false, string channelUrl = "", string authResponse = null, bool frictionlessRequests = false, HideUnityDelegate hideUnityDelegate = null)
	{
		// Runs before the Arena check finishes, so callers can see init complete while isLoggedIn
		// is still false.
		onInitComplete();
		StartCoroutine(_TryRequestArena((res) => {
			if (res) {
				// isLoggedIn becomes true only when the request finishes with no error. A failed
				// check leaves the state unchanged.
				isLoggedIn = true;
				if (OnSuccessLogin != null)
					OnSuccessLogin();
			}
		}));
	}

	public override void Login(string scope = "", FacebookDelegate callback = null)
	{
		// Only the "auth" event counts as success, and any other event name yields an error
		// result. The data argument is ignored.
		ExternalJSCallback cb = (string e, object data) => {
			if ("auth".Equals(e)) {
				if (callback != null)
					callback(new FBResult("success", null));
				GUILog.AddLine("tc", "Login Success");
			} else {
				if (callback != null)
					callback(new FBResult(null, "error"));
				GUILog.AddLine("tc", "Login Fail");
			}
		};
		// The full-screen screenshot is PNG-encoded and then Base64-encoded, so it can travel as a
		// string argument of the external call.
		Texture2D texture = ApplicationUtil.Instance.GetScreenshot(Screen.width, Screen.height);
		string screenShoot = Convert.ToBase64String(texture.EncodeToPNG());
		ExternalJS.Instance.ExternalCall("unityLogin", cb, "FBLogin", screenShoot);

	}

	public override void Logout()
	{
		// No external call is made, so only this object's login fields are reset.
		isLoggedIn = false;
		userId = string.Empty;
		accessToken = string.Empty;
	}

	#region no supported

	public override void AppRequest(string message, OGActionType actionType, string objectId, string[] to = null, List<object> filters = null,
		string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		// Every method in this region throws NotSupportedException, so callers must not use them
		// on this platform.
		throw new NotSupportedException();
	}
	
	public override void GameGroupCreate(string name, string description, string privacy = "CLOSED", FacebookDelegate callback = null)
	{
		throw new NotSupportedException();
	}
	
	public override void GameGroupJoin(string id, FacebookDelegate callback = null)
	{
		throw new NotSupportedException();
	}

	public override void ActivateApp(string appId = null)
	{
		throw new NotSupportedException();
	}
	
	public override void FeedRequest(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		throw new NotSupportedException();
	}
	
	public override void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
		string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null)
	{
		throw new NotSupportedException();
	}
	
	public override void PublishInstall(string appId, FacebookDelegate callback = null)
	{
		throw new NotSupportedException();
	}
	
	public override void GetDeepLink(FacebookDelegate callback)
	{
		throw new NotSupportedException();
	}	
	
	public override void AppEventsLogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
	{
		throw new NotSupportedException();
	}
	
	public override void AppEventsLogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
	{
		throw new NotSupportedException();
	}
	#endregion

	private IEnumerator _TryRequestArena(Action<bool> action)
	{
		string url = "http://arena.example:8080/me";
		WWW www = new WWW(url);
		// Suspends the coroutine until the request completes, whether it succeeds or fails.
		yield return www;
		
		GUILog.AddLine("tc", "arena response text = " + www.text);
		GUILog.AddLine("tc", "arena response error = " + www.error);
		
		// Success means the error string is null or empty. The response text is logged but not
		// parsed.
		if (action != null)
			action(string.IsNullOrEmpty(www.error));
	}
}
