// Stand-in for Steamworks.NET (the Steam client API): its id and handle types, enums and the
// callback structs that the game reads.
namespace Steamworks
{
    public struct CSteamID
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }

        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket(0);
        public uint m_HAuthTicket;
        public HAuthTicket(uint value) { m_HAuthTicket = value; }
    }

    public enum EFriendFlags { k_EFriendFlagNone = 0, k_EFriendFlagImmediate = 4, k_EFriendFlagAll = 65535 }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }
    }

    public struct SteamAPICall_t
    {
        public const ulong k_uAPICallInvalid = 0x0;
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(k_uAPICallInvalid);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2,
        k_ELeaderboardDataRequestUsers = 3,
    }

    /// <summary>
    /// Only Descending is here; the library's enum also has None and Ascending.
    /// </summary>
    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodDescending = 2,
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNumeric = 1,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    /// <summary>
    /// The library's struct also has m_bLeaderboardFound, which this stub lacks.
    /// </summary>
    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
    }

    /// <summary>
    /// The library's struct also carries the success flag, the board, the score and the new and
    /// previous global ranks; this stub has only m_bScoreChanged.
    /// </summary>
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bScoreChanged;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    /// <summary>The client's answer to a micro-transaction the user was asked to authorise.</summary>
    public struct MicroTxnAuthorizationResponse_t
    {
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }
}
