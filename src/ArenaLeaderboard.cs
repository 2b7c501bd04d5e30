/*
 * Meets ILeaderboard by calling ArenaConnect. The total-score board uses id 0 and a level's board
 * uses the level's global number.
 */
using UnityEngine;
using System;

public class ArenaLeaderboard : ILeaderboard {

    public ArenaLeaderboard() {
    
    }
    
    public bool IsReady() {
        return ArenaConnect.Instance.IsLoggedIn;
    }

    /// <summary>
    /// Always false, and the save methods here ignore starsCollected.
    /// </summary>
    public bool SavingDetailedInformation {
        get {
            return false;
        }
    }

    #region SAVE
    /// <summary>
    /// Unlike IsReady, it does not check login before calling ArenaConnect; starsCollected is not
    /// passed on.
    /// </summary>
    public void SaveTotalScore(int score, Action<bool> callback, int starsCollected = 0) {
        ArenaConnect.Instance.SaveTotalScore(score, callback);
    }

    public void SaveLevelScore(Level level, int score, Action<bool> onSuccess, Action<int> syncAction, int starsCollected = 0) {
        ArenaConnect.Instance.SaveLevelScore(level, score, onSuccess, syncAction);
    }
    #endregion

    #region GET
    public void GetTotalScore(Action<LeaderboardItem> callback) {
        // Id 0 selects the total-score board, not a level.
        ArenaConnect.Instance.GetMyLeaderboard(0, callback);
    }

    public void GetLevelScore(Level level, Action<LeaderboardItem> callback) {
        ArenaConnect.Instance.GetMyLeaderboard(level.GetGlobalNum(), callback);    
    }
    #endregion

    #region LEADERBOARD
    /// <summary>
    /// The friends and level variants of each kind share one request: the top types go to
    /// GetTopLeaderboard and the range types go to GetRangeLeaderboard. Any other type sends
    /// nothing, and callback is never called.
    /// </summary>
    public void GetTotalLeaderboard(LeaderboardType type, int limit, Action<LeaderboardResult> callback) {
        if (type == LeaderboardType.Global)
            ArenaConnect.Instance.GetAllLeaderboard(0, limit, callback);
        else if (type == LeaderboardType.FriendsTop || type == LeaderboardType.LevelTop)
            ArenaConnect.Instance.GetTopLeaderboard(0, limit, callback);
        else if (type == LeaderboardType.FriendsRange || type == LeaderboardType.LevelRange)
            ArenaConnect.Instance.GetRangeLeaderboard(0, limit, callback);
    }

    /// <summary>
    /// Uses the same type mapping as GetTotalLeaderboard, with the level's global number in place
    /// of 0.
    /// </summary>
    public void GetLevelLeaderboard(Level level, LeaderboardType type, int limit, Action<LeaderboardResult> callback) {
        int globalNum = level.GetGlobalNum();

        if (type == LeaderboardType.Global)
            ArenaConnect.Instance.GetAllLeaderboard(globalNum, limit, callback);
        else if (type == LeaderboardType.FriendsTop || type == LeaderboardType.LevelTop)
            ArenaConnect.Instance.GetTopLeaderboard(globalNum, limit, callback);
        else if (type == LeaderboardType.FriendsRange || type == LeaderboardType.LevelRange)
            ArenaConnect.Instance.GetRangeLeaderboard(globalNum, limit, callback);
    }
    #endregion
}
