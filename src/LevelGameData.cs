/*
 * Converts one level's progress between a dictionary form and the local progress kept by
 * ProgressUtil. The constructor reads the dictionary, and SynchroWithPrefs copies in either
 * direction for the level in the held container. ObjectToSerialize writes the values back out,
 * turning flags into 0/1 integers.
 */
using System;
using System.Collections.Generic;


public class LevelGameData : IGameData
{
    const string POINTS = "points";
    const string STARS = "stars";
    const string REMAIN_OBJS = "remain_objs";
    const string UNLIM_OBJS = "unlim_objs";
    const string INVENTORY_PASSED = "inventory_passed";
    const string BOUGHT_LEVEL = "bought";
    const string TUTORIAL_COMPLETED = "tutorial";

    /// <summary>
    /// Supplies the Level and the room and level numbers used for logging and inventory lookups.
    /// </summary>
    LevelContainer levelContainer;

    int Points { get; set; }
    int Stars { get; set; }
    int RemainObjs { get; set; }
    bool InventoryPassed { get; set; }
    bool Bought { get; set; }
    bool TutorialCompleted { get; set; }
    List<string> UnlimObjs { get; set; }

    public LevelGameData(LevelContainer levelContainer, object data)
    {
        this.levelContainer = levelContainer;

        Dictionary<string, object> dict = data as Dictionary<string, object>;
        // Null or non-dictionary data leaves every value at its default (0, false, null list).
        if (dict == null)
        {
            return;
        }

        // Points, stars and remain_objs are required, and a missing key throws
        // KeyNotFoundException. Values are parsed through ToString, so a boxed number 12 and the
        // text "12" both give 12.
        Points = int.Parse(dict[POINTS].ToString());
        Stars = int.Parse(dict[STARS].ToString());
        RemainObjs = int.Parse(dict[REMAIN_OBJS].ToString());
        // Optional flags are stored as integers where anything above 0 counts as true: 2 gives
        // true, while 0 or -1 give false.
        if (dict.ContainsKey(INVENTORY_PASSED))
        {
            InventoryPassed = (int.Parse(dict[INVENTORY_PASSED].ToString()) > 0);
        }
        if (dict.ContainsKey(UNLIM_OBJS))
        {
            // The list is created whenever the key exists, even if its value is not a list. A
            // present key therefore yields an empty list rather than null.
            UnlimObjs = new List<string>();
            List<object> list = dict[UNLIM_OBJS] as List<object>;
            if (list != null)
            {
                list.ForEach(x => {
                    UnlimObjs.Add(x.ToString());
                });
            }
        }
        if (dict.ContainsKey(BOUGHT_LEVEL))
        {
            Bought = (int.Parse(dict[BOUGHT_LEVEL].ToString()) > 0);
        }
        if (dict.ContainsKey(TUTORIAL_COMPLETED))
        {
            TutorialCompleted = (int.Parse(dict[TUTORIAL_COMPLETED].ToString()) > 0);
        }
    }

    public void SynchroWithPrefs(bool copyFromPrefs)
    {
        // True pulls local progress into this object, and false pushes this object into local
        // progress. RemainObjs is not touched in either direction.
        if (copyFromPrefs) {	
			GUILog.AddLine("progress", levelContainer.NumRoom + " " + levelContainer.NumLevel + " copyFromPrefs !");
            Level lvl = levelContainer.Lvl;
            Points = ProgressUtil.Instance.GetPoints(lvl);
            Stars = ProgressUtil.Instance.GetStars(lvl);
            InventoryPassed = ProgressUtil.Instance.IsInventoryPassed(lvl);
            Bought = ProgressUtil.Instance.IsBoughtLevel(lvl);
            TutorialCompleted = ProgressUtil.Instance.IsLevelFUICompleted(lvl);
            UnlimObjs = new List<string>();
            LevelSerializer.GetLevelInventory(levelContainer).ForEach(x => {
                // Only inventory items of this level that are marked unlimited locally are
                // collected.
                if (ProgressUtil.Instance.IsUnlimitedObjects (lvl, x)) {
                    UnlimObjs.Add (x);
                }								
            });

        } else {
			GUILog.AddLine("progress", levelContainer.NumRoom + " " + levelContainer.NumLevel + " copyFromArena !");
			Level lvl = levelContainer.Lvl;
            ProgressUtil.Instance.SetPointsDirectly (lvl, Points);
			ProgressUtil.Instance.SetStars (lvl, Stars);
			ProgressUtil.Instance.SetInventoryPassed (lvl, InventoryPassed);
            ProgressUtil.Instance.SetBoughtLevel (lvl, Bought, false);
			ProgressUtil.Instance.SetLevelFUICompleted (lvl, TutorialCompleted);
            // A null list leaves the local unlimited marks as they are. Otherwise, each inventory
            // item is switched on or off by whether it appears in the list.
            if (UnlimObjs != null)
            {
                LevelSerializer.GetLevelInventory(levelContainer).ForEach(x => {
                    ProgressUtil.Instance.SetUnlimitedObjects(lvl, x, UnlimObjs.Contains(x));
                });
            }				
        }
    }

    public object ObjectToSerialize()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(POINTS, Points);
        dict.Add(STARS, Stars);
        dict.Add(REMAIN_OBJS, RemainObjs);
        dict.Add(INVENTORY_PASSED, InventoryPassed ? 1 : 0);
        dict.Add(BOUGHT_LEVEL, Bought ? 1 : 0);
        dict.Add(TUTORIAL_COMPLETED, TutorialCompleted ? 1 : 0);
        // UnlimObjs can still be null here, so the serialized entry can be null.
        dict.Add(UNLIM_OBJS, UnlimObjs);
        return dict;
    }
}
