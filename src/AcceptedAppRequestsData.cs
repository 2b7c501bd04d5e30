/*
 * Keeps two bitmasks of accepted help requests: one for unlocking rooms and one for unlocking
 * bonus levels. They are loaded from a dictionary and written back under the same keys by
 * ObjectToSerialize. Each Add method sets one bit per number, and the getter reads bits 1 through
 * 3 back as numbers.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcceptedAppRequestsData : BaseGameData
{
    private const string FIELD_HELP_UNLOCK_ROOM = "helpOpenRoom";
    private const string FIELD_HELP_UNLOCK_BONUS_LEVEL = "helpUnlockBonus";
    
    int _flagsForUnlockRoom;
    int _flagsForUnlockBonusLevel;

    public AcceptedAppRequestsData(object data): base(data)
    {
        // Null or non-dictionary input leaves both masks at zero, and a missing key leaves its own
        // mask at zero.
        Dictionary<string, object> myDataDict = data as Dictionary<string, object>;
        if(myDataDict == null)
        {
            return;
        }
        
        if(myDataDict.ContainsKey(FIELD_HELP_UNLOCK_ROOM))
        {
            this._flagsForUnlockRoom = int.Parse(myDataDict[FIELD_HELP_UNLOCK_ROOM].ToString());
        }
        if (myDataDict.ContainsKey(FIELD_HELP_UNLOCK_BONUS_LEVEL))
        {
            this._flagsForUnlockBonusLevel = int.Parse(myDataDict[FIELD_HELP_UNLOCK_BONUS_LEVEL].ToString());
        }
    }

    public bool AddAcceptedRequestForUnlockRoom(int numRoom)
    {
        // The bit index is the number itself, so room 2 gives 1 << 2 = 4. The OR comparison is
        // true only when that bit was not yet set, so repeating a number returns false. C# takes
        // int shift counts modulo 32, so 33 sets the same bit as 1.
        int f = 1 << (numRoom);
        if ((f | this._flagsForUnlockRoom) != this._flagsForUnlockRoom)
        {
            this._flagsForUnlockRoom = f | this._flagsForUnlockRoom;
            return true;
        }
        return false;
    }

    public bool AddAcceptedRequestForUnlockBonusLevel(int numRoom)
    {
        int f = 1 << (numRoom);
        if ((f | this._flagsForUnlockBonusLevel) != this._flagsForUnlockBonusLevel)
        {
            this._flagsForUnlockBonusLevel = f | this._flagsForUnlockBonusLevel;
            return true;
        }
        return false;
    }

    public List<int> GetAccepterRequestsForUnlockBonusLevel()
    {
        List<int> result = new List<int>();
        // Only bits 1 to 3 are read; a mask of 10 (binary 1010) yields [1, 3].
        for (int i = 1; i <= 3; ++i)
        {
            if ((this._flagsForUnlockBonusLevel & (1 << i)) != 0)
            {
                result.Add(i);
            }
        }
        return result;
    }

    /// <summary>
    /// Nothing is exchanged with prefs; the masks live only here and in the serialized form.
    /// </summary>
    public override void SynchroWithPrefs(bool copyFromPrefs)
    {

    }

    public override object ObjectToSerialize()
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        {
            result.Add(FIELD_HELP_UNLOCK_ROOM, this._flagsForUnlockRoom);
            result.Add(FIELD_HELP_UNLOCK_BONUS_LEVEL, this._flagsForUnlockBonusLevel);
        
        }
        return result;
    }
}
