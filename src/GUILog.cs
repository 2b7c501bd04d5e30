/*
 * Creates a single log component on first access, on an object that survives scene loads, and
 * splits long lines into 100-character rows.
 */
using UnityEngine;

public class GUILog : MonoBehaviour
{
    private static GUILog _instance;

    public static GUILog Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("GUILog");
                // Keeps the same instance and its text across level changes.
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<GUILog>();
                GUILog._instance._text = string.Empty;
            }
            return GUILog._instance;
        }
    }

    private string _text;

    private GUIStyle _labelStyle;

    private bool _logsEnabled;

    public static void AddLine(string type, string line)
    {
    }

    /// <summary>
    /// Recursive split: a 250-character line becomes 100, newline, 100, newline, then the last 50
    /// characters.
    /// </summary>
    private static string _WrapText(string line)
    {
        if (line.Length > 100)
        {
            line = line.Substring(0, 100) + "\n" + _WrapText(line.Substring(100));
        }
        return line;
    }
}
