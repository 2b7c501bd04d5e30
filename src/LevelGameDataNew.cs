/*
 * Keeps progress for every level, keyed by level id. It is loaded from a dictionary of positional
 * lists, synchronized with the current player's local progress, and written back in the same
 * dictionary-of-lists shape.
 */
using System.Collections.Generic;
using System.Linq;

public class LevelGameDataNew : BaseGameData
{ 
    Dictionary<string, LevelProgress> _dict = new Dictionary<string, LevelProgress>();

    public LevelGameDataNew(object data) : base(data)
    {
        if (data == null)
            return;
        
        Dictionary<string, object> dict = data as Dictionary<string, object>;
        if (dict == null)
        {
            return;
        }

        // Each value must be a list that LevelProgress can parse; a single malformed entry throws
        // and aborts the whole load.
        _dict = dict.ToDictionary(x=> x.Key, y=> new LevelProgress(y.Value));
    }

    public override void SynchroWithPrefs(bool copyFromPrefs)
    {
        foreach (Level lvl in LevelStorage.GetInstance().AllLevels())
        {
            string levelId = lvl.ID;
            if (!_dict.ContainsKey(levelId))
            {
                // A level missing from loaded data gets empty progress. When pushing to prefs,
                // that empty progress overwrites the player's local record.
                _dict.Add(levelId, new LevelProgress());
            }
            if (copyFromPrefs)
            {
                _dict[levelId] = ProgressUtil.Instance.CurrentPlayer.GetLevelProgress(lvl);
            }
            else
            {
                ProgressUtil.Instance.CurrentPlayer.SetLevelProgress(lvl, _dict[levelId]);
            }
        }
    }

    public override object ObjectToSerialize()
    {
        Dictionary<string, object> dict = _dict.ToDictionary(x => x.Key, y => y.Value.GetObjectToSerializeGameData());
        return dict;
    }
}
