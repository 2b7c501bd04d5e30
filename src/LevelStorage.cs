/*
 * Identifies levels and maps them onto the floors and doors of a room layout. Level is a value for
 * a regular or bonus level in a room, with EMPTY as the not-found result, and LevelContainer pairs
 * one with its text. LevelStorage is a singleton that persists across scenes and holds the
 * per-room and bonus text assets. It converts between floors and levels and walks the level order.
 * It answers progress queries through caller-supplied functions that say whether a room is
 * unlocked and how many of its levels are done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public struct Level
{
    /// <summary>
    /// EMPTY has IsEmpty set and the ID "empty"; its room and level numbers are zero.
    /// </summary>
    public static readonly Level EMPTY = new Level("empty", true);
    public int NumRoom { get; private set; }
    public int NumLevel { get; private set; }
    public string ID { get; private set; }
    public bool Bonus { get; private set; }
    public bool IsEmpty { get; private set; }

    private Level(string id, bool isEmpty)
        : this()
    {
        IsEmpty = isEmpty;
        ID = id;
    }

    public Level(int nRoom, int nLevel, bool bonus = false)
        : this()
    {
        NumRoom = nRoom;
        NumLevel = nLevel;
        // IDs look like "2_5" for regular levels and "b_2_1" for bonus levels; GetLevelById
        // compares against these.
        ID = string.Concat(bonus ? "b_" : string.Empty, NumRoom, "_", NumLevel);
        Bonus = bonus;
    }

    public string GetLocalizedTitle()
    {
        if (Bonus)
        {
            return string.Format(Language.Get("game_menu.bonus_level_title"), NumRoom);
        }
        return string.Format(Language.Get("game_menu.level_title"), GetGlobalNum());
    }

    public int GetGlobalNum()
    {
        // Each room holds 40 regular numbers, which equals FLOORS_IN_ROOM times LEVELS_ON_FLOOR,
        // so room 2 level 5 gives 45. Bonus levels add 10000, so room 1's bonus gives 10001.
        return 40*(NumRoom - 1) + NumLevel + (Bonus ? 10000 : 0);
    }
}

/// <summary>
/// Holds a level and its raw text. FileName, RecoveryData and HelpMode are only stored here;
/// LevelStorage does not fill them.
/// </summary>
public class LevelContainer
{
    private string sData;
    public string FileName { get; set; }
    public string RecoveryData { get; set; }

    private Level level;
    private bool helpMode;

    public LevelContainer(Level level, string StrData)
    {
        this.level = level;
        this.StrData = StrData;
    }

    public string StrData
    {
        get { return sData; }
        set { sData = value; }
    }

    public Level Lvl
    {
        get { return level; }
    }

    public int NumRoom
    {
        get { return level.NumRoom; }
    }

    public int NumLevel
    {
        get { return level.NumLevel; }
    }

    public bool Bonus
    {
        get { return level.Bonus; }
    }

    public bool HelpMode
    {
        get { return helpMode; }
        set { helpMode = value; }
    }

    public int GetGlobalNum()
    {
        return level.GetGlobalNum();
    }
}

public class LevelStorage : MonoBehaviour
{
    /// <summary>
    /// Each room spans FLOORS_IN_ROOM regular floors plus one bonus floor, so the floor arithmetic
    /// below repeats every 11 floors.
    /// </summary>
    public const bool BONUS_LEVELS_EXISTS = true;
    public const int FLOORS_IN_ROOM = 10;
    public const int ROOMS_AMOUNT = 4;
    public const int LEVELS_ON_FLOOR = 4;

    private static LevelStorage instance;
    public TextAsset gameObjectsXml;

    [Serializable]
    public class RoomLevelsData
    {
        [SerializeField]
        private TextAsset[] array = new TextAsset[0];
        [SerializeField]
        private string inventoryStr;
        [SerializeField]
        private int[] inventory = new int[0];

        public TextAsset this[int i]
        {
            get { return array[i]; }
            set { array[i] = value; }
        }

        public int Length
        {
            get { return array.Length; }
        }

        public string InventoryStr
        {
            get
            {
                return inventoryStr;
            }
            set
            {
                // Null or unchanged strings are ignored, so the array is rebuilt only on a real
                // change. A piece that fails to parse logs the exception and leaves 0 at its
                // index: "1,x" gives [1, 0].
                if (value != null && !value.Equals(inventoryStr))
                {
                    inventoryStr = value;
                    string[] strings = inventoryStr.Split(new []{' ', ','});
                    inventory = new int[strings.Length];

                    for (int i = 0; i < strings.Length; i++)
                    {
                        try
                        {
                            inventory[i] = int.Parse(strings[i]);
                        }
                        catch (Exception exc)
                        {
                            Debug.Log(exc);
                        }
                    }
                }
            }
        }

        public int[] Inventory
        {
            get { return inventory; }
        }

        public void SetLevelsData(TextAsset[] value)
        {
            array = value;
        }
    }

    public RoomLevelsData[] levelsData;

    [SerializeField]
    public int bonusLevelsAvailable;
    [SerializeField]
    public int levelsAvailable;
    private int[] _starsForUnlock = {0, 80, 90, 100};
    // массив содержащий данные бонусных уровней
    [SerializeField]
    public TextAsset[] bonusLevels;

    /// <summary>
    /// A room needs its number times 5 friends when the platform enables the extended list (room 3
    /// needs 15), otherwise 3.
    /// </summary>
    public static int GetFriendsAmount(int roomNum)
    {
        return ApplicationUtil.Instance.PlatformSettings.UseExtentedFriendsListForLevelUnlock() ? roomNum * 5 : 3;
    }

    /// <summary>
    /// Tries the cached instance, then one found in the scene, then a copy of InitObject's prefab.
    /// It can return null when none of these exists.
    /// </summary>
    public static LevelStorage GetInstance()
    {
        if (!instance)
            instance = FindObjectOfType(typeof(LevelStorage)) as LevelStorage;
        if (!instance)
        {
            InitObject initObject = FindObjectOfType(typeof(InitObject)) as InitObject;
            if (initObject)
            {
                GameObject tmp = Instantiate(initObject.prefabLevelStorage) as GameObject;
                instance = tmp.GetComponent<LevelStorage>();
            }
        }
        
        return instance;
    }

    /// <summary>
    /// When instance is already set, this object is destroyed at once; otherwise it is kept across
    /// scene loads. InitListener runs in both cases.
    /// </summary>
    private void Awake()
    {
        if (instance)
            DestroyImmediate(gameObject);
        else
            DontDestroyOnLoad(gameObject);

        SoundUtil.Instance.InitListener();
    }

    public void AddLevelData(int numRoom, int level, string sData)
    {
    }

    public int GetFloorsAmount()
    {
        // A fixed value that does not depend on levelsData.
        return 42 + 1;
    }

    public bool IsBonusFloor(int floor)
    {
        // With 11 floors per room, floors 10, 21 and 32 are bonus floors, since floor % 11 == 10.
        return BONUS_LEVELS_EXISTS && floor%(FLOORS_IN_ROOM + 1) == FLOORS_IN_ROOM;
    }

    /// <summary>
    /// Doors are zero-based. Floor 13, door 2 gives room 2 (13 / 11 + 1) and level 2 * 4 + 2 + 1 =
    /// 11. Bonus floor 21, door 0 gives room 2's bonus level 1.
    /// </summary>
    public Level GetLevelStruct(int floor, int door)
    {
        int count = FLOORS_IN_ROOM + 1;
        if (IsBonusFloor(floor))
            return new Level(floor/count + 1, door + 1, true);
        else
            return new Level(floor/count + 1, floor%count*LEVELS_ON_FLOOR + door + 1, false);
    }

    /// <summary>
    /// Inverse of GetLevelStruct: room 2 level 11 gives 11 + 10 / 4 = 13, and room 2's bonus gives
    /// 2 * 11 - 1 = 21.
    /// </summary>
    public int GetFloorByLevel(Level lvl)
    {
        int count = FLOORS_IN_ROOM + 1;
        if (lvl.Bonus)
            return count*lvl.NumRoom - 1;
        else
            return (lvl.NumRoom - 1)*count + (lvl.NumLevel - 1)/LEVELS_ON_FLOOR;
    }

    public int GetFloorNum(int roomsCompleted, int levelsCompleted)
    {
        int count = FLOORS_IN_ROOM + 1;
        // One room completed with 9 levels gives 11 + 2 = 13.
        return roomsCompleted * count + levelsCompleted / LEVELS_ON_FLOOR;
    }

    /// <summary>
    /// Получение уровня на котором находится кот
    /// </summary>
    /// <param name="roomUnlockedPredicate">Метод проверки доступа к комнате</param>
    /// <param name="levelsCompletedFunc">Метод получения количества пройденных уровней</param>
    /// <returns></returns>
    public int GetFloor(Predicate<int> roomUnlockedPredicate, Func<int, int> levelsCompletedFunc)
    {
        // Rooms are checked from the highest down and the first unlocked one is used, so progress
        // is read from the furthest unlocked room; -1 when no room is unlocked.
        int roomsCount = GetRoomsCount();
        for (int roomNum = roomsCount; roomNum > 0; roomNum--)
        {
            if (roomUnlockedPredicate(roomNum))
            {
                return GetFloorNum(roomNum - 1, levelsCompletedFunc(roomNum));
            }
        }
        return -1;
    }

    public Level GetLastLevel(Predicate<int> roomUnlockedPredicate, Func<int, int> levelsCompletedFunc)
    {
        // Gives the next level to play in the highest unlocked room: 3 levels done gives level 4.
        // Returns Level.EMPTY when no room is unlocked.
        int roomsCount = GetRoomsCount();
        for (int roomNum = roomsCount; roomNum > 0; roomNum--)
        {
            if (roomUnlockedPredicate(roomNum))
            {
                int compLevels = levelsCompletedFunc(roomNum);
                // Once every regular level of the room is done, the room's bonus level is next.
                // The last room has no bonus level, so its last regular level is kept.
                if (compLevels < GetLevelsInRoom(roomNum))
                    return new Level(roomNum, compLevels + 1, false);
                if (roomNum == roomsCount)
                    return new Level(roomNum, GetLevelsInRoom(roomNum), false);
                return new Level(roomNum, 1, true);
            }
        }
        return Level.EMPTY;
    }

    public int GetLevelsCompleted(Predicate<int> roomUnlockedPredicate, Func<int, int> levelsCompletedFunc)
    {
        // Counts 40 for each room below the highest unlocked one, plus that room's completed
        // levels: room 3 with 5 done gives 80 + 5 = 85. Returns 0 when none is unlocked.
        for (int roomNum = GetRoomsCount(); roomNum > 0; roomNum--)
        {
            if (roomUnlockedPredicate(roomNum))
            {
                int compLevels = levelsCompletedFunc(roomNum);
                return 40 * (roomNum - 1) + compLevels;
            }
        }
        return 0;
    }

    public Level? GetNextLevel(Level lvl)
    {
        // The order is a room's regular levels, then its bonus, then level 1 of the next room. A
        // bonus level goes straight to the next room. The last level of the last room gives null.
        if (lvl.Bonus)
            return new Level(lvl.NumRoom + 1, 1);
        if (lvl.NumLevel < GetLevelsInRoom(lvl.NumRoom))
            return new Level(lvl.NumRoom, lvl.NumLevel + 1);
        if (lvl.NumRoom < GetRoomsCount())
            return new Level(lvl.NumRoom, 1, true);
        return null;
    }

    public bool IsComingSoonLevel(Level lvl)
    {
        // Bonus levels are compared by room number against bonusLevelsAvailable, and regular
        // levels by global number against levelsAvailable. For example, room 2 level 3 is 43, so
        // it counts as coming soon when levelsAvailable is 40.
        return lvl.Bonus && lvl.NumRoom > bonusLevelsAvailable
                    || !lvl.Bonus && lvl.GetGlobalNum() > levelsAvailable;
    }

    public LevelContainer CreateLevelContainer(Level lvl)
    {
        // Bonus text is indexed by room, regular text by room and level, all one-based;
        // GetLevelContainer builds the same new container.
        return new LevelContainer(lvl,
            lvl.Bonus ? bonusLevels[lvl.NumRoom - 1].text : levelsData[lvl.NumRoom - 1][lvl.NumLevel - 1].text);
    }

    public LevelContainer GetLevelContainer(Level lvl)
    {
        return new LevelContainer(lvl,
            lvl.Bonus ? bonusLevels[lvl.NumRoom - 1].text : levelsData[lvl.NumRoom - 1][lvl.NumLevel - 1].text);
    }

    public int GetRoomsCount()
    {
        // The room count comes from the levelsData array, not from ROOMS_AMOUNT.
        return levelsData.Length;
    }

    public int GetLevelsInRoom(int nRoom)
    {
        return levelsData[nRoom - 1].Length;
    }

    public int GetStarsForUnlock(int numRoom)
    {
        // Only rooms 1 to 4 read the table (0, 80, 90, 100). Any other number gets 120.
        return numRoom > 0 && numRoom <= _starsForUnlock.Length ? _starsForUnlock[numRoom - 1] : 120;
    }

    public Level GetLevelById(string id)
    {
        // Linear search over AllLevels, comparing IDs; returns Level.EMPTY when nothing matches.
        foreach (Level lvl in AllLevels())
        {
            if (lvl.ID.Equals(id))
                return lvl;
        }

        return Level.EMPTY;
    }

    public IEnumerable<Level> AllLevels()
    {
        // Yields each room's regular levels in order, then its bonus level except after the last
        // room, which is the same order GetNextLevel walks.
        for (int x = 1; x <= GetRoomsCount(); x++)
        {
            for (int y = 1; y <= GetLevelsInRoom(x); y++)
            {
                yield return new Level(x, y);
            }

            if (_IsBonusLevelExists() && x < GetRoomsCount())
            {
                yield return new Level(x, 1, true);
            }
        }
    }

    public void ForEachLevel(Action<Level> action)
    {
        foreach (Level level in AllLevels())
        {
            action(level);
        }
    }

    private bool _IsBonusLevelExists()
    {
        return BONUS_LEVELS_EXISTS;
    }
}
