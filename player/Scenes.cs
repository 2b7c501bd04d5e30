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
        }

        /// <summary>The boot scene, the first of the built game.</summary>
        static void Boot()
        {
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
        }
    }
}
