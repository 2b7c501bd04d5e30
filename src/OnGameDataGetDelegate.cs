/*
 * Declares callback signatures for data, game data, login, profile and leaderboard replies, three
 * of which pass results as plain object.
 */
using System.Collections.Generic;

public delegate void OnDataGet( object text, object error );

public delegate void OnGameDataGetDelegate( object result );

public delegate void OnLoginDataGetDelegate( object result );

public delegate void OnProfileGetDelegate( string id, Dictionary<string, object> data );

public delegate void OnLeaderboardGetDelegate( string result );
