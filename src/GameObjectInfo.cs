/*
 * Keeps the first instance that wakes while LevelStorage has no instance. Later instances never
 * replace it.
 */
using UnityEngine;

public class GameObjectInfo : MonoBehaviour
{
    public static GameObjectInfo instanceToCopy;

    public UILabel label;

    void Awake()
    {
        if (LevelStorage.GetInstance() == null && instanceToCopy == null)
        {
            instanceToCopy = this;
        }
    }
}
