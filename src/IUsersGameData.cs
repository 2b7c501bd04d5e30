/*
 * Declares asynchronous lookup of game data, for friends or by internal ids, delivered as a
 * dictionary to a callback.
 */
using System.Collections.Generic;

public delegate void UsersGameDataGetDelegate( Dictionary<string, string> result );
/// <summary>
/// The generic variant restricts the dictionary values to BaseGameData types.
/// </summary>
public delegate void UsersGameDataGetDelegate<T>( Dictionary<string, T> result ) where T : BaseGameData;

public interface IUsersGameData {
    bool IsReady();
    void GetGameDataForFriends<T>( string dataKey, UsersGameDataGetDelegate<T> onSuccess ) where T:BaseGameData;
    void GetGameDataByInternalIds<T>( string[] internalIds, string dataKey, UsersGameDataGetDelegate<T> onSuccess ) where T : BaseGameData;
}
