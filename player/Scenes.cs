// The player's scene registry: every scene that the code loads by name, each built with only the
// objects, components and inspector fields that the scripts read. Art is blank.
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene(PlayerHost.BootScene, Boot);
            MenuScene.Register();
            LevelScenes.Register();
        }

        /// <summary>The boot scene, the first of the built game: the loading screen and analytics.</summary>
        static void Boot()
        {
            var ui = Ui.Root("UI Root");
            var loading = Ui.Child(ui, "Loading Screen").AddComponent<LoadingScene>();
            loading.progressBar = Ui.Sprite(ui, "Progress Bar", "progress_bar");
            loading.progressBar.fillAmount = 0f;
            loading.paws = new UISprite[4];
            loading.values = new float[loading.paws.Length];
            for (int i = 0; i < loading.paws.Length; i++)
            {
                loading.paws[i] = Ui.Sprite(ui, "Paw " + (i + 1), "paw");
                loading.paws[i].gameObject.SetActive(false);
                loading.values[i] = (i + 1) / (float)(loading.paws.Length + 1);
            }
            Analytics();
        }

        /// <summary>The analytics object with its tracker prefab, as the boot and menu scenes hold it.</summary>
        public static void Analytics()
        {
            var wrapper = new GameObject("GoogleAnalytics").AddComponent<GoogleAnalyticsWrapper>();
            wrapper.gav3 = Engine.Asset(() => new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>());
        }
    }
}
