/*
 * Fetches and shows the current level's leaderboard around the player. Init loads the top board.
 * When the player is not among its first three ranks, the range board is loaded next, and only
 * then does the optional ready callback run. UpdateLeaderboard keeps the previous boards and rank
 * before reloading, so Show can queue before-and-after board states for the panel. When a score
 * change moves the player's rank, Show fetches the range board again to find the entry one rank
 * below and publish a story about it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelLeaderboard : MonoBehaviour
{
    public LeaderboardPanel lbPanel;

    public RatingItem[] topBoardPrev;
    public RatingItem[] myBoardPrev;
    public RatingItem[] topBoard;
    public RatingItem[] myBoard;

    /// <summary>
    /// Ranks read from the boards; -1 means the player has not been found in a loaded board yet.
    /// </summary>
    public int prevPosition = -1;
    public int curPosition = -1;

    private CatBed _catBed;
    private LevelContainer _level;
    /// <summary>
    /// Set by UpdateLeaderboard only; Init leaves it unchanged.
    /// </summary>
    private OnBoardReadyDelegate _onBoardReady;

    public BaseAccounts AccountsAPI
    {
        get { return ProgressUtil.Instance.Accounts; }
    }

    public void Init(CatBed catBed, LevelContainer level)
    {
        _catBed = catBed;
        _level = level;

        LoadTopBoard(_OnTopBoardLoad);
    }

    public void UpdateLeaderboard(OnBoardReadyDelegate onBoardReady = null)
    {
        _onBoardReady = onBoardReady;

        // A call before any top board has arrived skips the reload, but the callback stored above
        // can still run when a pending load from Init finishes.
        if (topBoard != null)
        {
            topBoardPrev = topBoard;
            myBoardPrev = myBoard;
            prevPosition = curPosition;
            topBoard = null;
            myBoard = null;
            curPosition = -1;
            LoadTopBoard(_OnTopBoardLoad);
        }
    }

    public void Show(bool scoreChanged)
    {
        if (topBoard == null)
            return;

        if (NGUITools.GetActive(_catBed.endRoundMenu.hideObjects[0]))
        {
            NGUITools.SetActive(lbPanel.gameObject, true);

            List<LeaderboardShowState> showStates = new List<LeaderboardShowState>();
            ExternalJS.Log(string.Format("LevelLeaderboard::Show scoreChanged = {0} prevPosition = {1} curPosition = {2}", scoreChanged, prevPosition, curPosition));

            // Without a score change or an earlier rank, a rank of 3 or lower (which includes -1)
            // needs only the top board; otherwise the top and range boards are queued as a pair in
            // both orders.
            if (!scoreChanged || prevPosition < 0)
            {
                if (curPosition <= 3)
                {
                    showStates.Add(new LeaderboardShowState(topBoard, null));
                }
                else
                {
                    showStates.Add(new LeaderboardShowState(topBoard, myBoard));
                    showStates.Add(new LeaderboardShowState(myBoard, topBoard));
                }
            }
            else if (prevPosition <= 3)
            {
                showStates.Add(new LeaderboardShowState(topBoardPrev, topBoard));
                showStates.Add(new LeaderboardShowState(topBoard, null));
            }
            else if (curPosition <= 3)
            {
                showStates.Add(new LeaderboardShowState(myBoardPrev, topBoard));
                showStates.Add(new LeaderboardShowState(topBoard, null));
            }
            else
            {
                showStates.Add(new LeaderboardShowState(myBoardPrev, myBoard));
                showStates.Add(new LeaderboardShowState(myBoard, topBoard));
                showStates.Add(new LeaderboardShowState(topBoard, myBoard));
            }

            lbPanel.LoadRatingItems(showStates);

            // Only a real rank change triggers the story lookup, and the range board is requested
            // again here rather than reusing myBoard.
            if (scoreChanged && prevPosition != curPosition)
            {
                LoadMyBoard(_GetOvertakenUser);
            }
        }
    }
    /// <summary>
    /// Requests 3 entries of the level's top board and maps each one to a RatingItem, with its
    /// profile taken from the accounts service; a null id becomes an empty string. The whole result
    /// is dropped while _catBed is null.
    /// </summary>
    public void LoadTopBoard(Action<RatingItem[]> onBoardLoad)
    {
        ProgressUtil.Instance.Leaderboard.GetLevelLeaderboard(_level.Lvl,
            LeaderboardType.LevelTop, 3, (LeaderboardResult x) =>
                {
                    if (_catBed == null)
                        return;

                    RatingItem[] board = new RatingItem[x.Length];

                    int i = 0;
                    foreach (LeaderboardItem item in x)
                    {
                        string id = !string.IsNullOrEmpty(item.ProfileId)
                                        ? item.ProfileId
                                        : string.Empty;
                        int points = item.Score;
                        int position = item.Rank;

                        board[i] = new RatingItem();
                        board[i].id = id;
                        board[i].profile = AccountsAPI.GetFriendProfile(id, AccountsAPI.LeaderboardIdType);
                        board[i].points = points;
                        board[i].position = position;
                        i++;
                    }

                    if (onBoardLoad != null)
                    {
                        onBoardLoad(board);
                    }
                });
    }

    /// <summary>
    /// Same mapping as LoadTopBoard, but it asks for the LevelRange board and passes 1 as the count
    /// instead of 3.
    /// </summary>
    public void LoadMyBoard(Action<RatingItem[]> onBoardLoad)
    {
        ProgressUtil.Instance.Leaderboard.GetLevelLeaderboard(_level.Lvl,
        LeaderboardType.LevelRange, 1, (LeaderboardResult x) =>
    {
        if (_catBed == null)
            return;

        RatingItem[] board = new RatingItem[x.Length];

        int i = 0;
        foreach (LeaderboardItem item in x)
        {
            string id = !string.IsNullOrEmpty(item.ProfileId)
                            ? item.ProfileId
                            : string.Empty;
            int points = item.Score;
            int position = item.Rank;

            board[i] = new RatingItem();
            board[i].id = id;
            board[i].profile = AccountsAPI.GetFriendProfile(id, AccountsAPI.LeaderboardIdType);
            board[i].points = points;
            board[i].position = position;
            i++;
        }

        if (onBoardLoad != null)
        {
            onBoardLoad(board);
        }
    });
    }

    /// <summary>
    /// Looks for the player's own id. A rank above 3, or -1 when the player is absent, sends the
    /// ready callback on to wait for _OnMyBoardLoad.
    /// </summary>
    private void _OnTopBoardLoad(RatingItem[] board)
    {
        topBoard = board;

        foreach (RatingItem item in topBoard)
        {
            if (AccountsAPI.MyLeaderboardId.Equals(item.id))
                curPosition = item.position;
        }
        if (curPosition < 0 || curPosition > 3)
        {
            LoadMyBoard(_OnMyBoardLoad);
        }
        else if (_onBoardReady != null)
        {
            _onBoardReady();
        }
    }
    private void _OnMyBoardLoad(RatingItem[] board)
    {
        myBoard = board;

        // If the player is absent here too, curPosition keeps its earlier value.
        foreach (RatingItem item in myBoard)
        {
            if (AccountsAPI.MyLeaderboardId.Equals(item.id))
                curPosition = item.position;
        }

        if (_onBoardReady != null)
        {
            _onBoardReady();
        }
    }

    /// <summary>
    /// Finds the player's rank in the fresh board and publishes a story for the entry one place
    /// below: a player at rank 5 yields the profile at rank 6. Nothing is published when the player
    /// is missing (myId stays -1) or no entry holds that rank.
    /// </summary>
    private void _GetOvertakenUser(RatingItem[] board)
    {
        int myId = -1;
        foreach (RatingItem item in board)
        {
            if (AccountsAPI.MyLeaderboardId.Equals(item.id))
                myId = item.position;
        }

        if (myId > 0)
        {
            foreach (RatingItem item in board)
            {
                if (item.position == myId + 1)
                {
                    UserProfile user = item.profile;
                    SocialMain.Instance.PublishStory(OGStoryType.OvertakeFriendAtLevel, user, _level.GetGlobalNum());
                    break;
                }
            }
        }
    }
}

/// <summary>
/// One leaderboard row. The loaders here fill id, profile, points and position; stars and
/// avatarTexture keep their defaults.
/// </summary>
public class RatingItem
{
    public string id;
    public UserProfile profile;
    public int points;
    public int stars;
    public int position;
    public Texture2D avatarTexture;
}
