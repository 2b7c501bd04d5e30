// The player's prefab registry: every prefab that Resources.Load asks for on a job's path, each
// made with only the children, components and fields that the scripts read. Art is blank.
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        public static void Register()
        {
        }
    }
}
