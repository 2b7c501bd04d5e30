// Stand-in for Steamworks.NET (the Steam client API): a Steam client that refuses this game's
// licence. SteamAPI.Init and RestartAppIfNecessary always answer false, and nothing turns that
// round. The members that only a running client reaches answer failure values.
using System.Text;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        /// <summary>No Steam client here relaunches the game, so this is always false.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }

        /// <summary>The client refuses this game's licence: always false.</summary>
        public static bool Init() { return false; }

        public static void Shutdown() { }

        /// <summary>Without a running client no callback or call result ever comes in.</summary>
        public static void RunCallbacks() { }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
    }

    public static class SteamUser
    {
        /// <summary>No user is signed in: the nil id.</summary>
        public static CSteamID GetSteamID() { return CSteamID.Nil; }

        /// <summary>No session: no ticket is written and the handle is invalid.</summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            return HAuthTicket.Invalid;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return string.Empty; }
        public static string GetFriendPersonaName(CSteamID steamIDFriend) { return "[unknown]"; }
        public static int GetFriendCount(EFriendFlags iFriendFlags) { return 0; }
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) { return CSteamID.Nil; }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() { return "english"; }

        /// <summary>No beta branch: always false, with an empty name.</summary>
        public static bool GetCurrentBetaName(out string pchName, int cchNameBufferSize)
        {
            pchName = string.Empty;
            return false;
        }
    }

    public static class SteamUserStats
    {
        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SetStat(string pchName, int nData) { return false; }

        public static bool StoreStats() { return false; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName) { return false; }

        public static bool ClearAchievement(string pchName) { return false; }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) { return SteamAPICall_t.Invalid; }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName,
            ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            return SteamAPICall_t.Invalid;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            return SteamAPICall_t.Invalid;
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            return SteamAPICall_t.Invalid;
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index,
            out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            return false;
        }
    }

    /// <summary>Checks that the bindings fit the native library; the stand-in is its own library.</summary>
    public static class Packsize
    {
        public static bool Test() { return true; }
    }

    public static class DllCheck
    {
        public static bool Test() { return true; }
    }
}
