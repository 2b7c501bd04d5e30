/*
 * Drives one hall door. SetLevel binds a Level and derives its lock state, label, stars, row
 * colouring and click sound, and resets the open animation to its first frame. A click in Act
 * opens an unlocked door and loads the level shortly after, or shows a coming-soon, buy,
 * need-stars or previous-room popup for a locked one. Purchase and friend-help callbacks unlock
 * doors or rooms, playing the lock avatar's clip before fading the door meshes. AnimateOpenDoor
 * and AnimateCloseDoor also drive the light animation with the door clip's time and speed.
 */
using UnityEngine;
using System.Collections;

public class HallDoor : ButtonBase3D
{
	/// <summary>
	/// Set to the last door accepted by Act.
	/// </summary>
	public static HallDoor CurrentDoor;
	private const string SPRITE_NAME_STAR = "hall_star";
	private const string SPRITE_NAME_STAR_EMPTY = "hall_star_empty";

	public int nRoom = 0;
	public int nLevel = 0;
	public bool bonusLevel = false;

	public UILabel label;
	public UISprite[] spriteStars;

	public Animation openDoorAnimation;
	public Animation knobAnimation;
	public AnimationClip fadeOutAnimationClip;

	public HallLightAnimation lightAnimation;

	public GameObject goLockAvatar;

	public AudioClip soundOpenDoor;
	public AudioClip soundLock;
	public AudioClip soundUnlock;

	public HallConfetti confettiController;

	public GameObject[] goCompleted;
	public GameObject[] goNotCompleted;
	
	private Level _level;
	private bool _lockedLevel;
	private bool _comingSoon;

	private HallSceneScript _hallScript;

	void Awake()
	{
		// main menu object also should be hidden on click
		_hallScript = FindObjectOfType<HallSceneScript>();
		// hideObjects comes from ButtonBase3D and is also passed to each popup opened in Act.
		hideObjects = new GameObject[] { _hallScript.goMainMenu };
	}

	public void SetLevel(Level level)
	{
		_level = level;
		nRoom = _level.NumRoom;
		nLevel = _level.NumLevel;
		bonusLevel = _level.Bonus;
		// Bonus doors show the localized bonus word plus the room number, other doors the level's
		// global number.
		string doorLabel = _level.Bonus ? Language.Get("hall.bonus") + " " + _level.NumRoom : _level.GetGlobalNum().ToString();
		label.SetLocalizedText(doorLabel);

		_comingSoon = LevelStorage.GetInstance().IsComingSoonLevel(level);
		// Coming-soon levels count as locked even when progress would open them.
		_lockedLevel = _comingSoon || !ProgressUtil.Instance.IsLevelOpened(_level);

		audioClip = _lockedLevel ? soundLock : soundOpenDoor;

		NGUITools.SetActive(goLockAvatar, _lockedLevel);
		AnimationClip clip = openDoorAnimation.clip;
		AnimationState _state = openDoorAnimation[clip.name];
		// Sampling frame 0 and stopping makes a rebound door start closed.
		openDoorAnimation.gameObject.SampleAnimation(clip, 0);
		_state.time = 0;
		openDoorAnimation.Stop();

		if (lightAnimation)
		{
			NGUITools.SetActive(lightAnimation.gameObject, !_lockedLevel);
		}

		// Two stars, for example, fill slots 0 and 1 and leave slot 2 empty; a locked door hides
		// all three.
		int stars = _lockedLevel ? 0 : ProgressUtil.Instance.GetStars(_level);

		for (int i = 0; i < 3; ++i) 
		{
			NGUITools.SetActive(spriteStars[i].gameObject, !_lockedLevel);
			spriteStars[i].spriteName = stars > i ? SPRITE_NAME_STAR : SPRITE_NAME_STAR_EMPTY;
		}

		// set door row color
		bool levelCompleted = ProgressUtil.Instance.IsLevelCompleted(_level);
		foreach (var go in goCompleted)
		{
			NGUITools.SetActive(go, levelCompleted);
		}
		foreach (var go in goNotCompleted)
		{
			NGUITools.SetActive(go, !levelCompleted);
		}

		// Cancels a pending level load or lock-finish coroutine left from the level this door
		// showed before.
		StopAllCoroutines();
	}

	public void AnimateOpenDoor()
	{
		// Locked doors never open, so neither light nor confetti start here.
		if (_lockedLevel)
		{
			return;
		}

		AnimationClip clip = openDoorAnimation.clip;
		AnimationState _state = openDoorAnimation[clip.name];

		_state.speed = 1;
		openDoorAnimation.Play();

		if (lightAnimation)
		{

			// Offset scrolling and glow run only on the door of the hall's last level.
			bool animateOffset = _level.ID.Equals(HallSceneScript.Instance.LastLevel.ID);
			lightAnimation.StartOpenAnimation(_state.time, _state.speed, animateOffset, animateOffset);
		}

		if (confettiController)
		{
			Level? level = ApplicationUtil.Instance.NewLevelOpened;
			if (level != null)
			{
				if (_level.ID.Equals(level.Value.ID))
				{
					// Cleared before the burst so the confetti plays once for the newly opened
					// level.
					ApplicationUtil.Instance.NewLevelOpened = null;
					confettiController.StartAllConfetti();
				}
			}
		}
	}

	public void AnimateCloseDoor()
	{
		AnimationClip clip = openDoorAnimation.clip;
		AnimationState _state = openDoorAnimation[clip.name];

		if (!_lockedLevel)
		{
			if (!openDoorAnimation.isPlaying)
			{
				_state.time = _state.length - 0.1f; // a little hack to ensure the animation will be played from end
			}
			_state.speed = -1;
			openDoorAnimation.Play();
		}

		if (lightAnimation && !_lockedLevel)
		{
			bool animateOffset = _level.ID.Equals(HallSceneScript.Instance.LastLevel.ID);
			// The light gets the reversed speed and stops itself once its frame goes below zero.
			lightAnimation.StartOpenAnimation(_state.time, _state.speed, animateOffset, animateOffset);
		}
	}

	public void ShowDancingCats()
	{
		// Dancing cats show only for a completed bonus level, keyed by its room number.
		if (_level.Bonus)
		{
			if (ProgressUtil.Instance.IsLevelCompleted(_level))
			{
				HallSceneScript.Instance.ShowDancingCats(_level.NumRoom, null);
			}
		}
	}

	void TestDance_RnB() // for test only
	{
		HallSceneScript.Instance.ShowDancingCats(1, null);
	}

	void TestDance_Disco() // for test only
	{
		HallSceneScript.Instance.ShowDancingCats(2, null);
	}

	void TestDance_Rock() // for test only
	{
		HallSceneScript.Instance.ShowDancingCats(3, null);
	}

	private float _lastClickTime = float.MinValue;

	protected override void Act()
	{
		// hack to prevent multiple confetti spawn on click
		if (Time.time < _lastClickTime + 1.0f)
		{
			return;
		}
		// _lastClickTime starts at float.MinValue, so the first click always passes.
		_lastClickTime = Time.time;

		base.Act();

		HallDoor.CurrentDoor = this;

		knobAnimation.Play();

		if (!_lockedLevel)
		{
			AnimateOpenDoor();
			// The level loads 0.1 seconds after the open animation starts.
			StartCoroutine(_LoadLevel(0.1f));
		}
		else // Buy level or show Popup window
		{
			if (_comingSoon)
			{
				PopupDialog pd = PopupDialog.GetInstance("GUI/Popups/SimplePopupDialog");
				pd.Init(null, Language.Get("hall.coming_soon"), string.Empty, string.Empty, string.Empty, 0, hideObjects);
			}
			else if (ProgressUtil.Instance.IsRoomOpened(this.nRoom))
			{
				// Inside an opened room, a bonus door shows the need-stars dialog and a regular
				// door the buy dialog.
				if (_level.Bonus)
				{
					var hallSceneScript = FindObjectOfType<HallSceneScript>();
					var goNESDialog = hallSceneScript.goPopupNeedStars;
					var nesDialog = goNESDialog.GetComponent<NESDialog>();

					nesDialog.Init(null, Language.Get("hall.nes_bonus"), string.Empty, string.Empty, string.Empty, 0, hideObjects);
					var unlockButton = nesDialog.unlockButton;
					unlockButton.SetCallbackAction(nRoom, _OnBonusLevelBuy, hideObjects);

					// result stars sum
					int starsSum = 0;
					LevelStorage ls = LevelStorage.GetInstance();
					if (ls)
					{
						// Sums stars over regular levels 1 up to the room's level count,
						// inclusive.
						for (int i = 1; i <= ls.GetLevelsInRoom(nRoom); i++)
						{
							Level lvl = new Level(nRoom, i, false);
							starsSum += ProgressUtil.Instance.GetStars(lvl);
						}
					}
					// The target is the star count for unlocking room nRoom + 1, or 120 without a
					// LevelStorage; the label reads like 37/120.
					int starsAvailable = ls ? ls.GetStarsForUnlock(nRoom + 1) : 120;

					nesDialog.labelStars.SetLocalizedText(starsSum + "/" + starsAvailable);
				}
				else
				{
					int cost = InternalCosts.instance.GetLevelCost(_level);
					PopupDialog pd = PopupDialog.GetInstance("GUI/Popups/BuyPopupDialog");
					// The last argument is unlock_level_ followed by the level ID.
					pd.Init(_OnLevelBuy, string.Format(Language.Get("hall.buy_level.2"), _level.GetGlobalNum()), string.Empty, string.Empty, string.Empty, cost, hideObjects, "unlock_level_" + _level.ID);
				}
			}
			else
			{
				PopupDialog pd = PopupDialog.GetInstance("GUI/Popups/SimplePopupDialog");
				pd.Init(null, Language.Get("hall.previous_room"), string.Empty, string.Empty, string.Empty, 0, hideObjects);
			}
		}
	}

	/// <summary>
	/// On success opens room nRoom, moves the hall to the floor LevelStorage gives for (nRoom - 1,
	/// 0), plays the unlock on that floor's first door and rebuilds the hall cats.
	/// </summary>
	public void OnFriendsHelped(bool success)
	{
		if (success)
		{
			Level newLevelStruct = new Level(nRoom, 1, false);
			int floorNum = LevelStorage.GetInstance().GetFloorNum(nRoom - 1, 0);

			HallFloor hallFloor = _hallScript.GoToFloor(floorNum, true);
			HallDoor hallDoor = hallFloor[0];

			ProgressUtil.Instance.SetRoomOpened(nRoom, true, true);
			ShortNotificationsQueue.instance.AddShortNotification(new ShortNotification(ShortNotificationType.RoomOpen, nRoom.ToString()), true);
			hallDoor._UnlockDoor();
			_hallScript._RecreateHallCats2(this, null);
		}
	}

	public void OnFriendsHelpedBonus(bool success)
	{
		if (success)
		{
			ProgressUtil.Instance.SetBonusLevelUnlocked(_level.NumRoom, true, true);
			_UnlockDoor();
		}
	}

	/// <summary>
	/// Same steps as OnFriendsHelped on a successful result.
	/// </summary>
	void _OnRoomBuy(bool success)
	{
		if (success)
		{
			Level newLevelStruct = new Level(nRoom, 1, false);
			int floorNum = LevelStorage.GetInstance().GetFloorNum(nRoom - 1, 0);
			
			HallFloor hallFloor = _hallScript.GoToFloor(floorNum, true);
			HallDoor hallDoor = hallFloor[0];
			
			ProgressUtil.Instance.SetRoomOpened(nRoom, true, true);
			ShortNotificationsQueue.instance.AddShortNotification(new ShortNotification(ShortNotificationType.RoomOpen, nRoom.ToString()), true);
			hallDoor._UnlockDoor();
			_hallScript._RecreateHallCats2(this, null);
		}
	}

	void _OnBonusLevelBuy(bool success)
	{
		if (success)
		{
			ProgressUtil.Instance.SetBonusLevelUnlocked(_level.NumRoom, true, true);
			_UnlockDoor();
		}
	}

	void _OnLevelBuy(bool success)
	{
		if (success)
		{
			// Records the level as bought, then unlocks this door.
			ProgressUtil.Instance.SetBoughtLevel(_level, true, false);
			_UnlockDoor();
		}
	}
	
	/// <summary>
	/// Clears the lock flag at once so a later click opens the door, plays the lock avatar clip and
	/// finishes it 0.1 seconds before its end.
	/// </summary>
	void _UnlockDoor()
	{
		if (soundUnlock)
		{
			SoundUtil.Instance.PlaySound(soundUnlock, 1);
		}

		_lockedLevel = false;
		
		Animation animLock = goLockAvatar.animation;
		animLock.Play(animLock.clip.name);
		StartCoroutine(_FinishLockAnimation(animLock[animLock.clip.name].length - 0.1f));
	}
	
	IEnumerator _LoadLevel(float seconds) 
	{
		// Level-change listeners run before the wait; the load follows after it.
		_hallScript.InvokeOnLevelChange(_level.ID);
		yield return new WaitForSeconds(seconds);
		ApplicationUtil.Instance.LoadLevel(_level);
	}

	IEnumerator _FinishLockAnimation(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		Animation animLock = goLockAvatar.animation;
		animLock.Stop();
		// Holds the lock avatar on the pose at waitTime after stopping the clip.
		goLockAvatar.SampleAnimation(animLock.clip, waitTime);

		if (fadeOutAnimationClip)
		{
			var meshes = GetComponentsInChildren<Renderer>();
			foreach (var mesh in meshes)
			{
				// Each child renderer gets its own Animation that plays the fade-out clip at
				// double speed.
				mesh.gameObject.AddComponent<Animation>();
				mesh.animation.playAutomatically = false;
				mesh.animation.AddClip(fadeOutAnimationClip, "fadeOut");
				mesh.animation["fadeOut"].speed = 2;
				mesh.animation.Play("fadeOut");
			}
		}
	}
}
