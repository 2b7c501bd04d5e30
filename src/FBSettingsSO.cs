using UnityEngine;

/// <summary>
/// Asset with the Facebook app settings: the permissions asked at login, and whether the app also
/// runs as a Facebook canvas app (then friends who do not play yet can be invited).
/// </summary>
public class FBSettingsSO : ScriptableObject
{
    public string[] Permissions;
    public bool IsCanvasAppEnabled;
}
