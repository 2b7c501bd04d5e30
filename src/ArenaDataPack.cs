/*
 * Groups IGameData objects under string keys and passes both operations to each of them.
 * SynchroWithPrefs forwards the same direction to every entry, and ObjectToSerialize returns a
 * dictionary holding each entry's serialized form under its key.
 */
using System.Collections.Generic;

public class ArenaDataPack : IGameData
{
    private Dictionary<string, IGameData> _arenaDataDict;

    public ArenaDataPack(Dictionary<string, IGameData> arenaDataDict)
    {
        _arenaDataDict = arenaDataDict;
    }

    public void SynchroWithPrefs(bool copyFromPrefs)
    {
        foreach (var kvp in _arenaDataDict)
        {
            kvp.Value.SynchroWithPrefs(copyFromPrefs);
        }
    }

    public object ObjectToSerialize()
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (var kvp in _arenaDataDict)
        {
            result.Add(kvp.Key, kvp.Value.ObjectToSerialize());
        }
        return result;
    }

}
