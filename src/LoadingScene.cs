/*
 * Shows progress while an async scene load runs, turning on each paw once progress passes its
 * threshold in values. When no load is running and the Steam manager reports it is initialized, it
 * sets up the social layer and starts loading the Menu scene.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    public UISprite progressBar;
    public UISprite[] paws;
    public float[] values;

    // Use this for initialization
    void Start()
    {
        GoogleAnalyticsWrapper.instance.Inititalize();

        var steam = new GameObject("Steam", typeof(SteamManager));
    }

    // Update is called once per frame
    void Update()
    {
        var async = ApplicationUtil.Instance.Async;
        if (async != null)
        {
            var progress = async != null ? async.progress : 0;
            progressBar.fillAmount = Mathf.Clamp01(progress);
            
            for (int i = 0; i < paws.Length; i++)
            {
                NGUITools.SetActive(paws[i].gameObject, progress > values[i]);
            }
        }
        if (async == null && SteamManager.Initialized)
        {
            SocialMain.Instance.Init();
            ApplicationUtil.Instance.LoadLevelAsync("Menu", false, false);
        }
    }
}
