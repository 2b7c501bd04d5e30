/*
 * Forwards each game-data sync to the Arena connection and does nothing while not logged in there.
 * The room sync refreshes accepted requests before it saves the rooms data.
 */
using UnityEngine;

public class SteamworksGameData : IMyGameData
{
	public void SyncMyData<T>(string key)
		where T : BaseGameData
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SaveArenaData<T>(key);
	}

	public void SyncMyRoomData(System.Action<RoomsData> roomDataAction = null)
	{
		if (ArenaConnect.Instance.IsLoggedIn) {
			ArenaConnect.Instance.UpdateAcceptedRequests(roomDataAction);
			ArenaConnect.Instance.SaveArenaData<RoomsData>("rooms");
		}
	}

	public void SyncAllGameData(bool rewriteAll)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SaveMainGameData();
	}
}
