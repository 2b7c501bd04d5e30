/*
 * Keeps one persistent listener object that records the screen size when it wakes and exposes the
 * OnScreenSizeChange event.
 */
using UnityEngine;

public class ScreenSizeChangeEventListener : MonoBehaviour
{
    public event System.Action OnScreenSizeChange;
    private static ScreenSizeChangeEventListener _instance;
    private int prevScreenWidth, prevScreenHeight;
    public static bool InstanceIsNull()
    {
        return _instance == null;
    }
    public static ScreenSizeChangeEventListener Instance
    {
        get
        {
            // Created on first access on a new GameObject kept across scene loads; InstanceIsNull
            // checks for it without creating it.
            if (_instance == null) 
            {
                GameObject go = new GameObject("ScreenSizeChangeEventListener");
                DontDestroyOnLoad(go); 
                _instance = go.AddComponent<ScreenSizeChangeEventListener>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        prevScreenWidth = Screen.width;
        prevScreenHeight = Screen.height;
    }
    void Update () 
    {
    }
}
