using UnityEngine;
using System.Collections.Generic;


public delegate void ExternalJSCallback(string name, object data);

/// <summary>
/// Unknown is 0, so an uninitialized status reads as Unknown.
/// </summary>
public enum GiftStatus {
	Unknown = 0,
	Open = 1,
	Ask = 2,
	All = 3
}

public delegate void GetInventoryDelegate(Dictionary<string, object> result);

/// <summary>
/// The web build's bridge to its page: page functions are called through ExternalCall and answer
/// through an ExternalJSCallback, and Log and LogError write to the log. No page hosts this build,
/// so nothing answers a page call (see ExternalCall).
/// </summary>
public class ExternalJS : MonoBehaviour
{
	/// <summary>
	/// The event that a page call gets back when no page answers it. Callers treat any event other
	/// than the one they wait for (e.g. "auth") as a failure.
	/// </summary>
	private const string NO_PAGE_EVENT = "error";

	private static ExternalJS _instance;

	/// <summary>
	/// Created on first access and kept across scene loads.
	/// </summary>
	public static ExternalJS Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ExternalJS");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ExternalJS>();
			}
			return _instance;
		}
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Calls the page function functionName with args. Without a page to answer, callback gets
	/// NO_PAGE_EVENT at once, so the caller sees a failed call instead of waiting for ever.
	/// </summary>
	public void ExternalCall(string functionName, ExternalJSCallback callback, params object[] args)
	{
		Application.ExternalCall(functionName, args);
		callback(NO_PAGE_EVENT, null);
	}
}
