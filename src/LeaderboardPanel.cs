/*
 * Shows leaderboard entries in fixed UI slots and can switch to a follow-up set after an interval.
 * Each LeaderboardShowState pairs an items array with an optional nextItems array. ShowRatingItems
 * finds the state by array reference, plays the panel animation, then fills the slots after a
 * delay. Avatar images load asynchronously per slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct LeaderboardShowState
{
	public RatingItem[] items;
	public RatingItem[] nextItems;
	
	public LeaderboardShowState(RatingItem[] items, RatingItem[] nextItems)
	{
		this.items = items;
		this.nextItems = nextItems;
	}
}

public class LeaderboardPanel : MonoBehaviour 
{
	// items on panel
	public LeaderboardUI[] items;
	public float changeLBInterval = 5;
	
	private RatingItem[] _curRatingItems;
	private LeaderboardShowState _curState;
	private float _showStartTime;

	private List<LeaderboardShowState> _statesList = new List<LeaderboardShowState>();

	public void LoadRatingItems(List<LeaderboardShowState> statesList)
	{
		// An empty list leaves the panel as it is.
		_statesList = statesList;
		// show first state
		if (_statesList.Count > 0)
		{
			ShowRatingItems(_statesList[0].items);
		}
	}
	
	void Update()
	{
		if (Time.time > _showStartTime + changeLBInterval)
		{
			// Setting MaxValue makes the switch fire once per shown state; ShowRatingItems sets a
			// new start time.
			_showStartTime = float.MaxValue;
			if (_curState.nextItems != null)
			{
				ShowRatingItems(_curState.nextItems, true);
			}
		}
	}
	
	// show rating items
	public void ShowRatingItems(RatingItem[] ratingItems, bool playHideAnimation = false)
	{
		// Arrays compare by reference. With no matching state, the default struct has null
		// nextItems, so no switch follows.
		_curState = _statesList.Find(x => x.items == ratingItems);
		_curRatingItems = ratingItems;
		_showStartTime = Time.time;
		
		animation.Stop();
		if (playHideAnimation)
		{
			animation.Play("LbHide");
			animation.PlayQueued("LB");
			// With the hide animation the slots are filled after 0.75 s; without it, after 0.1 s.
			StartCoroutine(_ShowRatingItems(0.75f));
		}
		else
		{
			animation.Play("LB");
			StartCoroutine(_ShowRatingItems(0.1f));
		}
	}
	
	private IEnumerator _ShowRatingItems(float waitSeconds)
	{
		yield return new WaitForSeconds(waitSeconds);
		for (int i = 0; i < items.Length; i++)
		{
			// Slots beyond the number of items are cleared and hidden.
			if (i < _curRatingItems.Length)
			{
				
				LeaderboardUI lbItem = items[i];
				
				// activate item
				NGUITools.SetActive(lbItem.gameObject, true);
				
				if(lbItem.avatarTexture)
					Destroy(lbItem.avatarTexture.gameObject);
					
				// update item info
				lbItem.currentUserId = _curRatingItems[i].id;
				lbItem.labelPosition.text = _curRatingItems[i].position + ".";
				lbItem.labelName.text = _curRatingItems[i].profile.GetFixedName();
				lbItem.labelScore.text = _curRatingItems[i].points.ToString();

				BaseAccounts accountsAPI = ProgressUtil.Instance.Accounts;
				UserProfile profile = accountsAPI.GetFriendProfile(lbItem.currentUserId, accountsAPI.LeaderboardIdType);
				_LoadTexture(lbItem, profile);
				
			}
			else
			{
				items[i].currentUserId = string.Empty;
				NGUITools.SetActive(items[i].gameObject, false);
			}
		}
	}
	
	private void _LoadTexture(LeaderboardUI lbItem, UserProfile profile)
	{
		// The user ID is captured so that an image arriving after the slot has moved to another
		// user is dropped.
		string requestedUserId = lbItem.currentUserId;
		profile.GetImage(this, delegate(Texture2D texture)
		{
			_OnTextureLoad(texture,lbItem, requestedUserId);
		});
	}
	
	private void _OnTextureLoad(Texture2D texture, LeaderboardUI lbItem, string profileId)
	{
		if (lbItem.currentUserId.Equals(profileId))
		{
			// Adds a new 90x90 avatar one depth above the slot background, replacing any previous
			// avatar.
			UITexture newUITexture = NGUITools.AddWidget<UITexture>(lbItem.spriteBack.gameObject);
			newUITexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			// set our texture
			newUITexture.material.mainTexture = texture;
			newUITexture.depth = lbItem.spriteBack.depth + 1;
			newUITexture.SetDimensions(90, 90);
			
			if(lbItem.avatarTexture)
			Destroy(lbItem.avatarTexture.gameObject);
			
			lbItem.avatarTexture = newUITexture;
		}
	}
}
