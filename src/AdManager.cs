using UnityEngine;

/// <summary>
/// Shows the MediaBrix ads through the scene's MainScene. Created on first use and kept across
/// scene loads.
/// </summary>
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// MediaBrix's "rally" ad is the one that celebrates an achievement.
    /// </summary>
    private const string ACHIEVEMENT_AD = "rally";

    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AdManager");

                DontDestroyOnLoad(go);

                _instance = go.AddComponent<AdManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Shows the achievement ad if one is loaded and tells whether it did. Sound is muted while the
    /// ad plays; MainScene unmutes it when the ad closes.
    /// </summary>
    public bool ShowAdRewardAchievement()
    {
        var ads = FindObjectOfType<MainScene>();
        if (ads && ads.IsAdLoaded(ACHIEVEMENT_AD))
        {
            SoundUtil.Instance.SetAdMute(true);
            ads.ShowAd(ACHIEVEMENT_AD);
            return true;
        }

        return false;
    }

    private static AdManager _instance = null;
}
