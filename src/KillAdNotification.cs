/// <summary>
/// Counts the ads shown to the free version's player.
/// </summary>
public class KillAdNotification
{
    public static int adsShown;
}
