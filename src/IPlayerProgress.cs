/// <summary>
/// Declares a per-user key/value progress store with typed getters and setters for int, bool,
/// string and long, plus progress records keyed by Level. ChangeUserId returns an IPlayerProgress
/// rather than void. SetBest returns a bool. GetString takes a default value, and Save is declared
/// apart from the setters.
/// </summary>
public interface IPlayerProgress {
    IPlayerProgress ChangeUserId( string newUserId );
    void SetInt( string key, int value );
    int GetInt( string key );
    bool SetBest( string key, int value );
    void SetBool( string key, bool value );

    bool IsExists( string key );
    void SetString( string key, string value );
    string GetString( string key, string defaultValue = "" );
    void SetLong(string key, long value);
    long GetLong(string key);

    LevelProgress GetLevelProgress( Level lvl );
    void SetLevelProgress( Level lvl, LevelProgress lp );
    void SaveLevelProgress( Level lvl );
    void ClearLevelProgress( Level lvl );

    void DeleteKey( string key );

    void Save();
}
