/*
 * Holds the labels, background sprite, avatar and current user ID of one leaderboard slot.
 */
using UnityEngine;

public class LeaderboardUI : MonoBehaviour
{
	public string currentUserId;
	public UILabel labelName;
	public UILabel labelScore;
	public UILabel labelPosition;
	public UISprite spriteBack;
	public UITexture avatarTexture;
}
