/*
 * Asset holding bundle identifiers and version strings for Android and iOS builds.
 */
using UnityEngine;

public class BuildSettingsSO : ScriptableObject
{
    public string AndroudBundleIdentifier;
    public string AndroidShortVersion;
    public string AndroidVersion;

    public string IOSBundleIdentifier;
    public string IOSShortVersion;
    public string IOSBuildVersion;
}
