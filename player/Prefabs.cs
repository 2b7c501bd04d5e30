// The player's prefab registry: every prefab that Resources.Load asks for on a job's path, each
// made with only the children, components and fields that the scripts read. Art is blank.
using System;
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        public static void Register()
        {
            foreach (var sound in new[] { "button_tap", "buy_item", "count_loop", "star1", "star2", "star3" })
            {
                var name = sound;
                Engine.RegisterPrefab(name, () => Clip(name));
            }
            Engine.RegisterPrefab("GameMusic", GameMusic);
            Engine.RegisterPrefab("OriginalFonts", OriginalFonts);
            Engine.RegisterPrefab("FBSettingsSO", FBSettings);
            OptionsPrefabs.Register();
            AchievementPrefabs.Register();
            BankPrefabs.Register();
            ShopPrefabs.Register();
            SocialPrefabs.Register();
            LevelScenes.RegisterPrefabs();
            TutorialPrefabs.Register();
        }

        /// <summary>A blank sound of the given name (the game's sounds are missing art).</summary>
        public static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        /// <summary>The fonts that localised labels switch to: a label with the default font (blank art).</summary>
        static GameObject OriginalFonts()
        {
            var go = new GameObject("OriginalFonts");
            go.AddComponent<OriginalFonts>().labelUnityDefaultFont = Ui.Label(go, "DefaultFont", "");
            return go;
        }

        /// <summary>The Facebook build's settings: the permissions that its sign-in asks for; not a canvas app.</summary>
        static FBSettingsSO FBSettings()
        {
            var settings = ScriptableObject.CreateInstance<FBSettingsSO>();
            settings.Permissions = new[] { "public_profile", "user_friends", "publish_actions" };
            return settings;
        }

        /// <summary>The music player: an audio source that loops the menu or a game clip.</summary>
        static GameObject GameMusic()
        {
            var go = new GameObject("GameMusic", typeof(AudioSource));
            go.audio.loop = true;
            var music = go.AddComponent<GameMusic>();
            music.menuClip = Clip("menu_music");
            music.gameClips = new[] { Clip("game_music") };
            return go;
        }
    }
}
