// Stand-in for the Unity engine's Application: scene loading by the player's scene registry, quit, URLs.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    [Flags] public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

    public static class Application
    {
        static string _loadedLevelName = "";
        static int _loadedLevel = -1;
        static UserAuthorization _authorized;

        /// <summary>The last URL that the game asked to open (no browser here).</summary>
        public static string LastOpenedURL { get; private set; }

        public static string loadedLevelName { get { return _loadedLevelName; } }
        public static int loadedLevel { get { return _loadedLevel; } }
        public static int levelCount { get { var n = 0; foreach (var s in Engine.Scenes) n++; return n; } }
        /// <summary>
        /// Always false here, unlike Unity, which reports true while a level is loading.
        /// </summary>
        public static bool isLoadingLevel { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static string absoluteURL { get { return ""; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
        public static string temporaryCachePath { get { return System.IO.Path.GetTempPath(); } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string unityVersion { get { return "4.6.0"; } }

        internal static void Reset()
        {
            _loadedLevelName = "";
            _loadedLevel = -1;
            _authorized = 0;
            LastOpenedURL = null;
        }

        internal static void SetLoaded(string name, int index)
        {
            _loadedLevelName = name;
            _loadedLevel = index;
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoadAsync(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoadAsync(Engine.SceneName(index)); }

        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>
        /// Only records the URL and logs it, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("OpenURL " + url);
        }

        /// <summary>
        /// Both do nothing here; Unity runs them as script in the web player's page.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args) { }
        public static void ExternalEval(string script) { }

        public static bool HasUserAuthorization(UserAuthorization mode) { return (_authorized & mode) == mode; }

        /// <summary>
        /// Grants the mode at once and finishes, unlike Unity, which asks the user first.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            _authorized |= mode;
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }
}
