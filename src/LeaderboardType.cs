/// <summary>
/// Global through LevelRange take the distinct powers of two from 1 to 16, and FriendsOnly is zero.
/// </summary>
public enum LeaderboardType {
    Global = 1,
    FriendsTop = 2,
    FriendsRange = 4,
    LevelTop = 8,
    LevelRange = 16,
    FriendsOnly = 0
}
