using System;


/// <summary>
/// Interface for game data of the player.
/// </summary>
/// <remarks>
/// Useful for unified behaviour, such as saving/synchronizing game date with server.
/// </remarks>
public interface IMyGameData {
  /// <summary>
  /// Synchroniazes game data of certain type with server.
  /// </summary>
  /// <typeparam name="T">You have to specify known type, inherited from the BaseGameData,
  /// to synchronize it</typeparam>
  /// <param name="key">The key for type, the key will be stored on the client so you should
  /// not reveal it to malicious clients. Data stores in the "game_data.GAME_KEY.KEY"</param>

  void SyncMyData <T> (string key) where T : BaseGameData;

  /// <summary>
  /// Synchronizes my rome data. Data are managed by RoomManager.roomsData static property.
  /// </summary>
  /// <param name="roomDataAction">Room data action. No actuall need to use it.</param>
  void SyncMyRoomData(Action<RoomsData> roomDataAction = null);

  /// <summary>
  /// Syncs all game data assets.
  /// </summary>
  /// <param name="rewriteAll">If set to <c>true</c> rewrite all.</param>
  
  void SyncAllGameData(bool rewriteAll);
}
