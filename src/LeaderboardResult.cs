/*
 * Wraps an array of leaderboard entries as a read-only result that can be indexed and enumerated.
 * The generic enumerator yields entries in array order, and the non-generic one hands off to the
 * array's own enumerator.
 */
using System.Collections;
using System.Collections.Generic;


public class LeaderboardItem
{
    public LeaderboardItem(int rank, int score, string profileId, int starsCollected = 0)
    {
        Rank = rank;
        Score = score;
        ProfileId = profileId;
        StarsCollected = starsCollected;
    }

    public int Rank { get; private set; }
    public int Score { get; private set; }
    public string ProfileId { get; private set; }
    /// <summary>
    /// Unlike the other properties, this one has a public setter, so the star count can be filled
    /// in after the entry is built.
    /// </summary>
    public int StarsCollected { get; set; }
}

public class LeaderboardResult : IEnumerable<LeaderboardItem>
{
    LeaderboardItem[] _items;

    /// <summary>
    /// A null array makes Length, indexing and enumeration throw.
    /// </summary>
    public LeaderboardResult(LeaderboardItem[] items)
    {
        _items = items;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    public LeaderboardItem this[int index]
    {
        get { return _items[index]; }
    }

    public int Length
    {
        get { return _items.Length; }
    }

    public IEnumerator<LeaderboardItem> GetEnumerator()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            yield return _items[i];
        }
    }
}
