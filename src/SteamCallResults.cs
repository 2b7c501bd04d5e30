/*
 * Tracks pending Steamworks call results of one result type. Each AddHandler wraps an API call in
 * a CallResult and holds the wrapper in a list, which keeps it referenced until Steam delivers the
 * result. When the result arrives, the wrapper runs the caller's action and then removes itself.
 */
using System;
using System.Collections.Generic;
using Steamworks;

public class SteamCallResults<T>
{
	private List<SteamCallResultHandler<T>> _callResults;

	public SteamCallResults()
	{
		_callResults = new List<SteamCallResultHandler<T>>();
	}

	public void AddHandler(SteamAPICall_t apiCall, Action<T, bool> action)
	{
		SteamCallResultHandler<T> scrh = new SteamCallResultHandler<T>(apiCall, null);
		// Setting the action after construction still works, because Handle reads the field only
		// when the result is delivered, not when the CallResult is created.
		scrh.action = delegate(T t, bool b) {
			action(t, b);
			_callResults.Remove(scrh);
		};
		_callResults.Add(scrh);
	}
	private class SteamCallResultHandler<T1>
	{
		public Action<T1, bool> action;
		public CallResult<T1> callResult;

		public SteamCallResultHandler(SteamAPICall_t apiCall, Action<T1, bool> pAction)
		{
			action = pAction;
			callResult = CallResult<T1>.Create(Handle);
			callResult.Set(apiCall);
		}

		private void Handle(T1 value, bool fail)
		{
			action(value, fail);
		}

	}
}
