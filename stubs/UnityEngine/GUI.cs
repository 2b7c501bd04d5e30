// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin), Gizmos,
// Graphics and QualitySettings, and the UnityEngine.UI, .Events and .SocialPlatforms namespaces. Nothing
// is drawn and no OnGUI is called: the GUI calls answer as if nothing was clicked or typed.
namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public sealed class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public bool wordWrap;
        public bool richText = true;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name; fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public sealed class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; tooltip = ""; }
        public GUIContent(Texture image) : this("") { this.image = image; }
        public GUIContent(string text, Texture image) : this(text) { this.image = image; }

        public static GUIContent none { get { return new GUIContent(); } }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle textArea = new GUIStyle { name = "textarea" };
    }

    public static class GUI
    {
        static GUISkin _skin;

        public static bool changed { get; set; }
        public static bool enabled { get; set; }
        public static int depth { get; set; }
        public static Color color { get; set; }
        public static Color backgroundColor { get; set; }
        public static Color contentColor { get; set; }
        public static GUISkin skin { get { return _skin ?? (_skin = new GUISkin()); } set { _skin = value; } }

        static GUI() { ResetState(); }

        /// <summary>Puts the GUI and the gizmos back to their start state.</summary>
        internal static void ResetState()
        {
            _skin = null;
            changed = false;
            enabled = true;
            depth = 0;
            color = backgroundColor = contentColor = Color.white;
            Gizmos.color = Color.white;
        }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }

        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }

        /// <summary>Nothing is clicked: false.</summary>
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static bool Button(Rect position, Texture image) { return false; }

        /// <summary>Nothing is typed: the text given.</summary>
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { return text; }

        public static string TextArea(Rect position, string text) { return text; }
        public static string TextArea(Rect position, string text, int maxLength) { return text; }
        public static string TextArea(Rect position, string text, GUIStyle style) { return text; }

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    /// <summary>The six levels of a new project; the level set is kept, with its anti-aliasing.</summary>
    public static class QualitySettings
    {
        static readonly string[] _names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static readonly int[] _antiAliasing = { 0, 0, 0, 2, 4, 8 };
        const int DefaultLevel = 3;
        static int _level;

        public static string[] names { get { return (string[])_names.Clone(); } }
        public static int antiAliasing { get; set; }

        static QualitySettings() { ResetLevel(); }

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        /// <summary>
        /// The applyExpensiveChanges argument is ignored in this stub, so anti-aliasing always
        /// follows the new level at once. In Unity, passing false may defer expensive changes such
        /// as anti-aliasing.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = Mathf.Clamp(index, 0, _names.Length - 1);
            antiAliasing = _antiAliasing[_level];
        }

        internal static void ResetLevel() { SetQualityLevel(DefaultLevel); }
    }
}

namespace UnityEngine.UI
{
    // The scripts import this namespace and use nothing from it.
    internal static class Placeholder { }
}

namespace UnityEngine.Events
{
    // The scripts import this namespace and use nothing from it.
    internal static class Placeholder { }
}

namespace UnityEngine.SocialPlatforms
{
    // The scripts import this namespace and use nothing from it.
    internal static class Placeholder { }
}
