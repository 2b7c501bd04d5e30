/*
 * Holds the player's shared progress: star counters, help and gift timestamps, daily bonus streak,
 * active discounts, completed tutorials, a format version, a last-connect marker and a completed
 * level count. The constructor reads these from a deserialized dictionary, and ObjectToSerialize
 * writes them back under the same short keys. SynchroWithPrefs copies them in either direction
 * between this object and ProgressUtil.Instance. Help and free gift timestamps are merged rather
 * than copied: the later of the stored and local values wins on both sides.
 * GenerateLastConnectValue stamps a fresh last-connect marker and the current version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonGameData : BaseGameData
{
    const string STARS_BALANCE = "stars_balance";
    const string UNUSED_HELPS = "unused_helps";
    const string STARS_COLLECTED = "stars_collected";
    const string STARS_FILLED = "stars_filled";
    const string STARS_DB = "stars_db";
    const string STARS_AD_REWARD = "stars_ad_reward";
    const string STARS_GIFT = "stars_gift";
    const string BONUS_FOR_PAID_VERSION = "bonus_paid";
    const string LAST_HELP_TICKS = "last_help_t";
    const string LAST_FREE_GIFT_TICKS = "last_free_gift_t";
    const string DAILY_BONUS_START_TICKS = "db_t";
    const string DAILY_BONUS_DAYS_IN_A_ROW = "db_days";
    const string DISCOUNTS = "discounts";
    const string COMPLETED_TUTORIALS = "tutorials";
    const string VERSION = "v";
    const string LAST_CONNECT = "lc";
    const string LEVEL = "lvl";

    Dictionary<string, string> _discounts = new Dictionary<string, string>();
    List<string> _completedTutorials = new List<string>();


    public CommonGameData(object data): base(data)
    {

        // Null or non-dictionary data sets only Version, to CURRENT_VERSION, and every counter
        // keeps its default.
        Dictionary<string, object> myData = data as Dictionary<string, object>;
        if (myData == null)
        {
            this.Version = ConstProgressKeys.CURRENT_VERSION;
            return;
        }
        // StarsBalance is the one required key: the indexer throws KeyNotFoundException without
        // it. Every other field falls back to zero, false or a fixed default.
        this.StarsBalance = int.Parse(myData[STARS_BALANCE].ToString());
        this.StarsCollected = myData.ContainsKey(STARS_COLLECTED) ? int.Parse(myData[STARS_COLLECTED].ToString()) : 0;
        this.StarsFilled = myData.ContainsKey(STARS_FILLED) ? int.Parse(myData[STARS_FILLED].ToString()) : 0;
        this.StarsDB = myData.ContainsKey(STARS_DB) ? int.Parse(myData[STARS_DB].ToString()) : 0;
        this.StarsAdReward = myData.ContainsKey(STARS_AD_REWARD) ? int.Parse(myData[STARS_AD_REWARD].ToString()) : 0;
        this.StarsGift = myData.ContainsKey(STARS_GIFT) ? int.Parse(myData[STARS_GIFT].ToString()) : 0;
        // Stored as a number, and any value above zero reads as true: 1 gives true, while 0 or -1
        // give false.
        this.BonusForPaidVersion = myData.ContainsKey(BONUS_FOR_PAID_VERSION) ? int.Parse(myData[BONUS_FOR_PAID_VERSION].ToString()) > 0 ? true : false : false; 
        this.LastHelpTicks = myData.ContainsKey(LAST_HELP_TICKS) ? long.Parse(myData[LAST_HELP_TICKS].ToString()) : 0;
        this.LastFreeGiftTicks = myData.ContainsKey(LAST_FREE_GIFT_TICKS) ? long.Parse(myData[LAST_FREE_GIFT_TICKS].ToString()) : 0;
        this.DailyBonusStartTicks = myData.ContainsKey(DAILY_BONUS_START_TICKS) ? long.Parse(myData[DAILY_BONUS_START_TICKS].ToString()) : 0;
        this.DailyBonusDaysInARow = myData.ContainsKey(DAILY_BONUS_DAYS_IN_A_ROW) ? int.Parse(myData[DAILY_BONUS_DAYS_IN_A_ROW].ToString()) : 0;
        // A save without a version key counts as NO_VERSION; a non-string value under the key
        // becomes null through the as cast.
        this.Version = myData.ContainsKey(VERSION) ? myData[VERSION] as string : ConstProgressKeys.NO_VERSION;
        // A missing last-connect value falls back to a string of eight zero characters.
        this.LastConnect = myData.ContainsKey(LAST_CONNECT) ? myData[LAST_CONNECT] as string : "00000000";
        this.LevelsCompleted = myData.ContainsKey(LEVEL) ? int.Parse( myData[LEVEL].ToString()) : 0;

        if (myData.ContainsKey(DISCOUNTS))
        {
            var discounts = myData[DISCOUNTS] as Dictionary<string, object>;
            if (discounts != null)
            {
                foreach (var kvp in discounts)
                {
                    // Discount values are kept as strings, and null values stay null.
                    this._discounts.Add(kvp.Key, kvp.Value != null ? kvp.Value.ToString() : null);
                }
            }
        }

        if (myData.ContainsKey(COMPLETED_TUTORIALS))
        {
            // A non-list value is treated as empty, and non-string entries become null through the
            // as cast.
            this._completedTutorials = (myData[COMPLETED_TUTORIALS] as List<object> ?? new List<object>()).ConvertAll(x => x as string);
        }
    }

    public int StarsBalance { get; private set; }
    public int UnusedHelps { get; private set; }
    public int StarsCollected { get; private set; }
    public int StarsFilled { get; private set; }
    public int StarsDB { get; private set; }
    public int StarsAdReward { get; private set; }
    public int StarsGift { get; private set; }
    public bool BonusForPaidVersion { get; private set; }
    public long LastHelpTicks { get; private set; }
    public long LastFreeGiftTicks { get; private set; }
    public long DailyBonusStartTicks { get; private set; }
    public int DailyBonusDaysInARow { get; private set; }
    public string Version { get; private set; }
    public string LastConnect { get; private set; }
    public int LevelsCompleted { get; private set; }

    public override void SynchroWithPrefs(bool copyFromPrefs)
    {
        if (copyFromPrefs)
        {
            // Version is set to CURRENT_VERSION here rather than read from prefs.
            this.StarsBalance = ProgressUtil.Instance.GetStarsBalance();
            // StarsCollected, Version, LastConnect and LevelsCompleted are read in this direction
            // but are not written back in the other.
            this.StarsCollected = ProgressUtil.Instance.GetTotalStars();
            this.StarsFilled = ProgressUtil.Instance.GetStarsFilled();
            this.StarsDB = ProgressUtil.Instance.GetStarsDB();
            this.StarsAdReward = ProgressUtil.Instance.GetStarsAdReward();
            this.StarsGift = ProgressUtil.Instance.GetStarsGift();
            this.BonusForPaidVersion = ProgressUtil.Instance.IsBonusForPaidVersionUsed();
            this.DailyBonusStartTicks = ProgressUtil.Instance.GetDailyBonusStartTicks();
            this.DailyBonusDaysInARow = ProgressUtil.Instance.GetDailyBonusDaysInARow();
            this.Version = ConstProgressKeys.CURRENT_VERSION;
            this.LastConnect = ProgressUtil.Instance.GetLastConnect();
            this.LevelsCompleted = ProgressUtil.Instance.LevelsCompleted();

            this._discounts.Clear();
            // Only discounts active locally are stored, with their current values, so an inactive
            // discount is absent from the dictionary.
            foreach (var kvp in DiscountCollection.Instance)
            {
                var key = kvp.Key;
                if (ProgressUtil.Instance.IsDiscountActive(key))
                {
                    this._discounts.Add(key, ProgressUtil.Instance.GetDiscountValue(key));
                }
            }

            //Copy Completed tutorials
            this._completedTutorials.Clear();
            // Only tutorial keys that ProgressUtil reports as completed are recorded.
            foreach (var key in ProgressUtil.Instance.GetAllTutorialsKeys())
            {
                if (ProgressUtil.Instance.IsFUICompleted(key))
                {
                    this._completedTutorials.Add(key);
                }
            }
        }
        else
        {
            ProgressUtil.Instance.SetStarsBalance(this.StarsBalance);
            ProgressUtil.Instance.SetStarsFilled(this.StarsFilled);
            ProgressUtil.Instance.SetStarsDB(this.StarsDB);
            ProgressUtil.Instance.SetStarsAdReward(this.StarsAdReward);
            ProgressUtil.Instance.SetStarsGift(this.StarsGift);
            ProgressUtil.Instance.SetBonusForPaidVersion(this.BonusForPaidVersion);
            ProgressUtil.Instance.SetDailyBonusStartTicks(this.DailyBonusStartTicks);
            ProgressUtil.Instance.SetDailyBonusDaysInARow(this.DailyBonusDaysInARow);
            // Listeners are notified of a stars balance change once the new counters are written.
            PaymentMain.Instance.InvokeStarsBalanceChangedAction(0);

            foreach (var kvp in DiscountCollection.Instance)
            {
                var key = kvp.Key;
                // Every key in DiscountCollection is written, with null for keys the stored
                // dictionary lacks.
                ProgressUtil.Instance.SetActiveDiscount(key, this._discounts.ContainsKey(key) ? this._discounts[key] : null);
            }
            //Restore completed tutorials
            foreach(var key in this._completedTutorials)
            {
                // Tutorials are only marked completed here, never cleared, so one completed
                // locally but missing from the stored list stays completed.
                ProgressUtil.Instance.SetFUICompleted(key, true);
            }
        }

        // Runs in both directions and keeps the later timestamp on both sides. Stored 500 with
        // local 300 writes 500 to prefs, and stored 300 with local 500 sets this object to 500.
        // Equal values leave both unchanged.
        if (this.LastHelpTicks > ProgressUtil.Instance.GetLastHelpTicks())
        {
            ProgressUtil.Instance.SetLastHelpTicks(this.LastHelpTicks);
        }
        else
        {
            this.LastHelpTicks= ProgressUtil.Instance.GetLastHelpTicks();
        }

        // The same later-wins merge is applied to the free gift timestamp.
        if (this.LastFreeGiftTicks > ProgressUtil.Instance.GetLastFreeGiftTicks())
        {
            ProgressUtil.Instance.SetLastFreeGiftTicks(this.LastFreeGiftTicks);
        }
        else
        {
            this.LastFreeGiftTicks = ProgressUtil.Instance.GetLastFreeGiftTicks();
        }

    }

    public void GenerateLastConnectValue()
    {
        // DateTime.Now is local time, and the ticks are written as unpadded uppercase hexadecimal;
        // ticks of 255 would give "FF".
        DateTime timestamp = DateTime.Now;
        this.LastConnect = timestamp.Ticks.ToString("X");
        ProgressUtil.Instance.SetLastConnect(this.LastConnect);
 
        // Version is raised to CURRENT_VERSION together with the new marker.
        this.Version = ConstProgressKeys.CURRENT_VERSION;
    }

    public override object ObjectToSerialize()
    {
        Debug.Log("ArenaCommonData::ObjectToSerialize");
        Dictionary<string, object> result = new Dictionary<string, object>();
        {
            result.Add(STARS_BALANCE, this.StarsBalance);
            result.Add(STARS_COLLECTED, this.StarsCollected);
            result.Add(STARS_FILLED, this.StarsFilled);
            result.Add(STARS_DB, this.StarsDB);
            result.Add(STARS_AD_REWARD, this.StarsAdReward);
            result.Add(STARS_GIFT, this.StarsGift);
            // The bool is written as 1 or 0 to match the constructor's greater-than-zero check.
            result.Add(BONUS_FOR_PAID_VERSION, this.BonusForPaidVersion ? 1 : 0);
            result.Add(LAST_HELP_TICKS, this.LastHelpTicks);
            result.Add(LAST_FREE_GIFT_TICKS, this.LastFreeGiftTicks);
            result.Add(DAILY_BONUS_START_TICKS, this.DailyBonusStartTicks);
            result.Add(DAILY_BONUS_DAYS_IN_A_ROW, this.DailyBonusDaysInARow);
            // The discount dictionary and the tutorial list are added by reference, so later
            // changes to this object show in a result that has not yet been serialized.
            result.Add(DISCOUNTS, this._discounts);
            result.Add(COMPLETED_TUTORIALS, this._completedTutorials);
            result.Add(VERSION, this.Version);
            result.Add(LAST_CONNECT, this.LastConnect);
            result.Add(LEVEL, this.LevelsCompleted);
        }
        return result;
    }
}
