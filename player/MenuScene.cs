// The Menu scene (and the prefabs that its navigation opens), for the player's registry.
using UnityEngine;

namespace Player
{
    public static class MenuScene
    {
        public static void Register()
        {
        }
    }
}
