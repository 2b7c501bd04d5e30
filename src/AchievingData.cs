/*
 * Holds a level and value pair for each AchievementType. It loads them from a dictionary keyed by
 * enum names, with inner "level" and "value" entries. SynchroWithPrefs walks every achievement in
 * Achieving.Instance and either pulls values and levels from ProgressUtil or pushes stored values
 * into it. Missing entries are created as zeros through _GetAchievingData. ObjectToSerialize
 * writes the store back in the shape the constructor reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievingData : BaseGameData
{
    Dictionary<AchievementType, AchievementData> _achievingDataDict = new Dictionary<AchievementType, AchievementData>();

    public AchievingData(object data) :base(data)
    {
        var myData = data as Dictionary<string, object>;
        if(myData == null)
        {
            return;
        }
        foreach (var pair in myData)
        {
            var achTypeName = pair.Key;
            // Enum.Parse ignores case. An unknown name, or a second key that folds to an already
            // added type, raises ArgumentException, which is logged and skipped. A missing "level"
            // or "value" key and a non-numeric string throw exceptions that are not caught here.
            try
            {
                var achType = (AchievementType)Enum.Parse(typeof(AchievementType), achTypeName, true);
                var achData = pair.Value as Dictionary<string, object>;
                if(achData == null)
                {
                    continue;
                }

                var level = int.Parse(achData["level"].ToString());
                var value = int.Parse(achData["value"].ToString());

                var achievementData = new AchievementData(achType, level, value);
                _achievingDataDict.Add(achType, achievementData);
            }
            catch (ArgumentException ex)
            {
                Debug.Log("AchievingData::const parse error " + ex.Message);
            }
            
        }
    }

    /// <summary>
    /// Creates a zero-level, zero-value entry for types not yet stored, so later serialization
    /// includes every type touched by a sync.
    /// </summary>
    AchievementData _GetAchievingData(AchievementType type)
    {
        if(_achievingDataDict.ContainsKey(type))
        {
            return _achievingDataDict[type];
        }
        else
        {
            var  ach = new AchievementData(type, 0, 0);
            _achievingDataDict.Add(type, ach);
            return ach;
        }
    }

    public override void SynchroWithPrefs(bool copyFromPrefs)
    {
        foreach (var kvp in Achieving.Instance)
        {
            var currAchievingData = _GetAchievingData(kvp.Value.AchType);
            // The level is read from ProgressUtil only after CalcLevel has run for this
            // achievement on the freshly read value.
            if (copyFromPrefs)
            {
                currAchievingData.Value = ProgressUtil.Instance.GetAchievementValue(kvp.Value.Name);
                kvp.Value.CalcLevel();
                currAchievingData.Level = ProgressUtil.Instance.GetAchievementLevel(kvp.Value.Name);
            }
            else
            {
                // Only the value is pushed to ProgressUtil; the stored Level is not written, and
                // CalcLevel runs after the value is set.
                ProgressUtil.Instance.SetAchievementValue(kvp.Value.Name, currAchievingData.Value, false);
                kvp.Value.CalcLevel();
            }
        }
    }

    public override object ObjectToSerialize()
    {
        var result = new Dictionary<string, Dictionary<string, object>>();
        foreach (var kvp in _achievingDataDict)
        {
            // Keys are enum names from ToString, which the constructor's case-insensitive
            // Enum.Parse reads back.
            var k = kvp.Key.ToString();
            var ach = new Dictionary<string, object>();
            {
                ach.Add("level", kvp.Value.Level);
                ach.Add("value", kvp.Value.Value);
            }
            result.Add(k, ach);
        }
        return result;
    }

    private class AchievementData
    {


        public AchievementData(AchievementType type, int level, int value)
        {
            this.AchType = type;
            this.Level = level;
            this.Value = value;
        }
        public AchievementType AchType { get; set; }
        public int Level { get; set; }
        public int Value { get; set; }
    }

}
