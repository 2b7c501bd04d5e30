/// <summary>
/// Enumerates social platform states None, Login and Logout as 0, 1 and 2.
/// </summary>
public enum SocialPlatformType {
    None     = 0,
    Login    = 1,
    Logout   = 2
}
