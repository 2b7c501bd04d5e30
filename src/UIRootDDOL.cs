using UnityEngine;

/// <summary>
/// The NGUI root that is kept across scene loads. GUIManager parents persistent windows under it.
/// Only the first one survives; copies that come with a later scene load are destroyed at once.
/// </summary>
public class UIRootDDOL : MonoBehaviour
{
    public static UIRootDDOL Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private static UIRootDDOL _instance;
}
