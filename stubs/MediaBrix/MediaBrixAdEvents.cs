// Stand-in for the MediaBrix ads SDK: the interface through which it reports to the game. The
// stand-in has no ad network, so it never reports anything: no ad is ever ready or shown.
public interface MediaBrixAdEvents
{
    void OnStarted(string status);
    void OnAdReady(string target);
    void OnAdUnavailable(string target);
    void OnAdRewardConfirmation(string zone);
    void OnAdClosed(string target);
}
