// The options, licence and dialog popups, for the player's prefab registry.
using UnityEngine;

namespace Player
{
    public static class OptionsPrefabs
    {
        public static void Register()
        {
        }
    }
}
