/*
 * Shows an invite panel when the player is logged in, invitable friends exist and the level is a
 * configured invite level. The panel cycles friends' avatars through a set of sprite slots and
 * sends invites to all listed friends. Friend profiles are fetched when the panel is shown, which
 * is what starts the avatar rotation in Update. Each slot requests a new image once period seconds
 * have passed since its last image arrived.
 */
using UnityEngine;

public class InviteNotification : BaseNotificationPanel
{
	public NotificationSettingsSO notificationSettings;
    public UISprite[] spritesBack;	
	public ButtonBase buttonInvite;
	public float period = 3f;
	
	/// <summary>
	/// Holds one timestamp per avatar slot, sized to spritesBack in Awake. A value of
	/// float.MaxValue marks a slot that is waiting for an image.
	/// </summary>
	private float[] _timers;
	
	private bool _showed;
	private UserProfile[] _friendsProfiles;
	/// <summary>
	/// Round-robin position in the friend list, shared by all slots. It starts at -1 so the first
	/// request uses friend 0.
	/// </summary>
	private int _currentFriendIndex = -1;

	private void Awake() 
	{
		_timers = new float[spritesBack.Length];
	}
	
	private void Update()
	{
		if (_friendsProfiles != null && _friendsProfiles.Length > 0) 
		{
			for (int i = 0; i < _timers.Length; i++) 
			{
				// A per-iteration copy, so the image callback fills the slot that made the
				// request.
				int j = i;
				if (Time.time > (_timers[j] + period))
				{
                    // With 3 slots and 5 friends, the slots get friends 0, 1 and 2, then 3, 4 and
                    // 0.
                    _currentFriendIndex++;
                    if (_currentFriendIndex >= _friendsProfiles.Length)
					{
						_currentFriendIndex = 0;
					}
					// Parks the slot so it is not requested again until _OnTextureLoad resets its
					// timer.
					_timers[j] = float.MaxValue;
					_friendsProfiles[_currentFriendIndex].GetImage(this, y => _OnTextureLoad(y, _currentFriendIndex, j));
				}
			}
		}
	}
	
	public void InviteFriends()
	{
		string[] friendIdsStr = new string[_friendsProfiles.Length];
		for (int i = 0; i < _friendsProfiles.Length; i++) 
		{
			friendIdsStr[i] = _friendsProfiles[i].GetIdByType(ProgressUtil.Instance.Accounts.SocialIdType).value;
		}
		SocialMain.Instance.InviteFriends(friendIdsStr, OnFeed);
	}

	public void OnFeed(bool onSuccess) 
	{
		HideNotification();
	}

	protected override bool _NeedInstance() 
	{		
        if (SocialMain.Instance.IsLoggedIn() && SocialMain.Instance.GetInvitingType() == InvitingFriendsType.EnabledWithInvitableFriends) 
		{
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null)
            {
                UserProfile[] tmpList = ProgressUtil.Instance.Accounts.GetInvitableFriendsProfiles();
				return notificationSettings.IsInviteLevel(curLevel.GetGlobalNum()) && tmpList.Length > 0;
			}
		}
		return false;
	}
		
	protected override bool _NeedShowNotification()
	{
		if (!_showed && SocialMain.Instance.IsLoggedIn() && SocialMain.Instance.GetInvitingType() == InvitingFriendsType.EnabledWithInvitableFriends) 
		{
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null)
			{
				// Unlike in the other panels, the once-only flag is set only after the login,
				// inviting-type and level checks pass.
				_showed = true;
                UserProfile[] tmpList = ProgressUtil.Instance.Accounts.GetInvitableFriendsProfiles();
 				return notificationSettings.IsInviteLevel(curLevel.GetGlobalNum()) && tmpList.Length > 0;
			}				
		}
		return false;
	}
			
	protected override void _ShowNotification()
    {
		base._ShowNotification();
		
		_friendsProfiles = ProgressUtil.Instance.Accounts.GetInvitableFriendsProfiles();
	}
	
	private void _OnTextureLoad(Texture2D texture, int friendIndex, int slotIndex) 
	{	
		_currentFriendIndex = friendIndex;
		UISprite backSprite = spritesBack[slotIndex];
		UITexture sprite = backSprite.GetComponentInChildren<UITexture>() ?? NGUITools.AddWidget<UITexture>(backSprite.gameObject);
		sprite.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		sprite.material.mainTexture = texture;
		sprite.depth = backSprite.depth + 1;
		sprite.SetDimensions(50,50);
		// Restarts this slot's period from the moment its image arrived.
		_timers[slotIndex] = Time.time;
	}	
}
