/*
 * Holds one level's points, stars, a bit set of LevelProgressFlags and the ids of objects made
 * unlimited. For storage it uses the positional list [points, stars, flags, ids]; one serializer
 * keeps all flags, and the other drops the bonusLevelPassed bit.
 */
using System;
using System.Collections.Generic;

public class LevelProgress
{
    public LevelProgress () {}

    public LevelProgress (object data)
    {
        List<object> dataList = data as List<object>;
        // Expects at least four elements, with the first three boxed as long. A shorter list, or a
        // value boxed as int, throws.
        Points = Convert.ToInt32((long)dataList[0]);
        Stars = Convert.ToInt32((long)dataList[1]);
        Flags = Convert.ToInt32((long)dataList[2]);
        List<object> objsList = dataList[3] as List<object>;
        if (objsList != null)
        {
            _unlimObjs = new List<string>();
            foreach (object id in objsList)
            {
                _unlimObjs.Add(id.ToString());
            }
        }
    }

	List<string> _unlimObjs;

    public int Points { get; private set; }

    public int Stars { get; private set; }

    public int Flags { get; private set; }

    public void SetStars(int value)
    {
        Stars = value;
    }

    public bool IsLevelCompleted()
    {
        // A level counts as completed once it has any points above zero.
        return Points > 0;
    }

    public void SetPointsDirectly(int value)
    {
        Points = value;
    }

    public bool GetFlag(LevelProgressFlags flag)
    {
        return (Flags & (int)flag) != 0;
    }
    public void SetFlag(LevelProgressFlags flag, bool value)
    {
        // Clearing XORs the masked bit away. For example, Flags 6 with Bought (2) gives (6 & 2) ^
        // 6 = 4.
        Flags = value ? Flags | (int)flag : (Flags & (int)flag) ^ Flags;
    }
    
    public bool IsUnlimitedObjects(string id)
    {
        return _unlimObjs != null && _unlimObjs.Contains(id);
    }

    public void SetUnlimitedObjects(string id, bool value)
    {
        // The id list is created lazily, so objects loaded without a list can still record ids.
        if (_unlimObjs == null) 
        {
            _unlimObjs = new List<string>();
        }
        if (value)
        {
            _unlimObjs.Add(id);
        }
        else
        {
            _unlimObjs.Remove(id);
        }
    }

    public object GetObjectToSerialize()
    {
        return new List<object>
        {
            Points, Stars, Flags, _unlimObjs
        };
    }

    public object GetObjectToSerializeGameData()
    {
        // Removes only the bonusLevelPassed bit. For example, Flags 21 gives 16 ^ 21 = 5, and then
        // 21 & 5 = 5.
        int indexFlag = Flags & ((int)LevelProgressFlags.bonusLevelPassed ^ Flags);
        return new List<object>
        {
            Points, Stars, indexFlag, _unlimObjs
        };
    }
}

internal delegate int LevelProgressChar( Level lvl );

[Flags]
public enum LevelProgressFlags {
    InventoryPassed = 1 << 0,
    Bought = 1 << 1,
    TutorialCompleted = 1 << 2,
    /// <summary>
    /// The bit values are not in declaration order: ScoreChanged is 8 and bonusLevelPassed is 16.
    /// </summary>
    bonusLevelPassed = 1 << 4,

    ScoreChanged = 1 << 3
}
