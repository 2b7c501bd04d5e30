/*
 * Tracks each room's state: unlocked, bonus level unlocked, levels completed, helpers bought and
 * the ids of friends who helped. This state is loaded from a list of dictionaries and serialized
 * back to that shape. SynchroWithPrefs copies unlock and completion state to or from ProgressUtil
 * for rooms 1 through the level storage's room count. AddHelper records a friend's help and, once
 * bought plus friend helpers reach the room's required amount, unlocks the bonus level and pushes
 * every room to local progress.
 */
using System;
using System.Collections.Generic;


public class RoomsData : BaseGameData
{

    const string NUM_OF_ROOM = "room";
    const string UNLOCKED = "unlocked";
    const string LEVELS_COMPLETED = "completed";
    const string BONUS_UNLOCKED = "bonus_unlocked";
    List<RoomData> _roomsDataList = new List<RoomData>();

    public RoomsData(object data) : base(data)
    {
        // Non-list data leaves the room list empty.
        List<object> listData = data as List<object>;
        if (listData == null)
        {
            return;
        }
        foreach (object roomData in listData)
        {
            Dictionary<string, object> roomDict = roomData as Dictionary<string, object>;
            // Entries without a room number are skipped. Once a number is present, unlocked and
            // completed are required, and a missing one throws KeyNotFoundException.
            if (roomDict != null && roomDict.ContainsKey(NUM_OF_ROOM))
            {
                int numRoom = int.Parse(roomDict[NUM_OF_ROOM].ToString());
                bool unlocked = (int.Parse(roomDict[UNLOCKED].ToString()) > 0);
                // bonus_unlocked is optional and defaults to false.
                bool bonusUnlocked = roomDict.ContainsKey(BONUS_UNLOCKED) && int.Parse(roomDict[BONUS_UNLOCKED].ToString()) > 0;
                int levelsCompleted = int.Parse(roomDict[LEVELS_COMPLETED].ToString());
                
                RoomData newRoom = new RoomData(numRoom, unlocked, levelsCompleted, bonusUnlocked);

                if (roomDict.ContainsKey("helpersBought"))
                {
                    newRoom.HelpersBought = int.Parse(roomDict["helpersBought"].ToString());
                }

                if (roomDict.ContainsKey("friendsHelped"))
                {
                    List<object> friends = roomDict["friendsHelped"] as List<object>;
                    if(friends != null) friends.ForEach(f =>
                    {
                        string friendId = f.ToString();
                        // Repeated friend ids collapse to a single entry.
                        if(!newRoom.FriendsHelped.Contains(friendId))
                        {
                            newRoom.FriendsHelped.Add(friendId);
                        }
                    });
                }

                _roomsDataList.Add (newRoom);
            }
        }
    }

    /// <summary>
    /// An unknown room gets a new locked record with zero completed levels. Queries that use this
    /// method therefore add rooms to the list and to the serialized output.
    /// </summary>
    RoomData _GetRoomData(int numRoom)
    {
        RoomData roomData = _roomsDataList.Find (x => x.NumRoom == numRoom);
        if (roomData == null) {
            roomData = new RoomData (numRoom);
            _roomsDataList.Add (roomData);
        }
        return roomData;
    }

    public bool IsRoomOpened (int numRoom)
    {
        RoomData roomData = _GetRoomData (numRoom);
        return roomData.Unlocked;
    }

    public bool IsBonusLevelUnlocked (int numRoom)
    {
        RoomData roomData = _GetRoomData (numRoom);
        return roomData.BonusLevelUnlocked;
    }

    public int GetCompleted (int numRoom)
    {
        RoomData roomData = _GetRoomData (numRoom);
        return roomData.LevelsCompleted;
    }

    public void SynchroWithPrefs ()
    {
        SynchroWithPrefs (true);
    }

    public override void SynchroWithPrefs(bool copyFromPrefs)
    {
        LevelStorage lvlStorage = LevelStorage.GetInstance();
        if (lvlStorage != null)
        {
            // Rooms are numbered from 1 up to and including the room count.
            for (int i = 1; i <= lvlStorage.GetRoomsCount(); i++ )
            {
                RoomData roomData = _GetRoomData(i);
                if (copyFromPrefs)
                {
                    roomData.Unlocked = ProgressUtil.Instance.IsRoomOpened(i);
                    roomData.BonusLevelUnlocked = ProgressUtil.Instance.IsBonusLevelUnlocked(i);
                    roomData.LevelsCompleted = ProgressUtil.Instance.GetCompleted(i);
                }
                else
                {
                    ProgressUtil.Instance.SetRoomOpened (i, roomData.Unlocked, false);
                    ProgressUtil.Instance.SetBonusLevelUnlocked(i, roomData.BonusLevelUnlocked, false);
                    ProgressUtil.Instance.SetCompletedDirectly(i, roomData.LevelsCompleted);
                }
            }
        }
    }
	
    public void AddHelper(int numRoom, string helperId)
	{
        // Uses Find rather than _GetRoomData, so unknown rooms are ignored. A room whose bonus is
        // already unlocked, or a repeated helper, also changes nothing.
        RoomData rdata = _roomsDataList.Find(x => x.NumRoom == numRoom);
        if (rdata != null && !rdata.BonusLevelUnlocked && !rdata.FriendsHelped.Contains(helperId))
        {
            rdata.FriendsHelped.Add(helperId);
            // For example, with 3 required and 1 bought, the second distinct friend makes 1 + 2 =
            // 3 and unlocks the bonus level.
            if (rdata.HelpersBought + rdata.FriendsHelped.Count >= LevelStorage.GetFriendsAmount(numRoom))
            {
                rdata.BonusLevelUnlocked = true;
                // Pushes every room's state to local progress, not only this room's.
                SynchroWithPrefs(false);
            }
        }
	}

    public string[] GetFriendsHelped(int numRoom)
    {
        RoomData rdata = _roomsDataList.Find(x => x.NumRoom == numRoom);
        // Returns null for an unknown room instead of creating it as IsRoomOpened does.
        return (rdata != null ? rdata.FriendsHelped.ToArray() : null);
    }

	public bool IsUnlocked(int numRoom)
	{
		RoomData rdata = _roomsDataList.Find(x => x.NumRoom == numRoom);
		// Unlike IsRoomOpened, an unknown room gives false without being added.
		return (rdata != null && rdata.Unlocked);
	}

	public void SetUnlockedTest(int numRoom, bool value)
	{
		RoomData rdata = _roomsDataList.Find(x => x.NumRoom == numRoom);
		if (rdata != null) rdata.Unlocked = true;
	}

    public override object ObjectToSerialize()
    {
        List<Dictionary<string, object>> roomsData = new List<Dictionary<string, object>>();
        foreach (RoomData roomData in _roomsDataList)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(NUM_OF_ROOM, roomData.NumRoom);
            dict.Add(UNLOCKED, roomData.Unlocked ? 1 : 0);
            dict.Add(BONUS_UNLOCKED, roomData.BonusLevelUnlocked ? 1 : 0);
            dict.Add(LEVELS_COMPLETED, roomData.LevelsCompleted);
            dict.Add("helpersBought", roomData.HelpersBought);
            dict.Add("friendsHelped", roomData.FriendsHelped);

            roomsData.Add(dict);
        }
        return roomsData;
    }

    /// <summary>
    /// FriendsHelped is created by both constructors, and NumRoom cannot change after construction.
    /// </summary>
    class RoomData
    {
        public RoomData(int numRoom)
        {
            NumRoom = numRoom;
            FriendsHelped = new List<string>();
        }

        public RoomData(int numRoom, bool unlocked, int levelsCompleted, bool bonusLevelUnlocked)
        {
            NumRoom = numRoom;
            Unlocked = unlocked;
            BonusLevelUnlocked = bonusLevelUnlocked;
            LevelsCompleted = levelsCompleted;
            FriendsHelped = new List<string>();
        }

        public int NumRoom { get; private set; }
        public bool Unlocked { get; set; }
        public bool BonusLevelUnlocked { get; set; }
        public int LevelsCompleted { get; set; }
		public int HelpersBought { get; set; }
		public List<string> FriendsHelped { get; private set; }
    }
}
