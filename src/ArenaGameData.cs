/*
 * Connects the game-data interfaces to the ArenaConnect singleton. Readiness is the login state.
 * Each sync or fetch call is passed to the matching ArenaConnect method only while logged in;
 * otherwise it does nothing.
 */
using UnityEngine;

public class ArenaGameData : IMyGameData, IUsersGameData {

	public ArenaGameData ()
	{

	}

	public bool IsReady ()
	{
		return ArenaConnect.Instance.IsLoggedIn;
	}

	public void SyncMyData<T> (string key) where T : BaseGameData
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SyncArenaData<T> (key);
	}

	public void SyncMyRoomData (System.Action<RoomsData> roomDataAction = null)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SyncRoomData (roomDataAction);
	}

	public void SyncAllGameData (bool rewriteAll)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SyncAllGameData (rewriteAll);
	}

	/// <summary>
	/// When the player is not logged in, onSuccess is never called, so a caller waiting on it gets
	/// no reply at all.
	/// </summary>
	public void GetGameDataForFriends<T> (string dataKey, UsersGameDataGetDelegate<T> onSuccess) where T : BaseGameData
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.GetArenaDataForFriends<T> (dataKey, onSuccess);
	}

	public void GetGameDataByInternalIds<T> (string[] internalIds, string dataKey, UsersGameDataGetDelegate<T> onSuccess) where T : BaseGameData
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.GetArenaDataByInternalIds<T> (internalIds, dataKey, onSuccess);
	}
}
