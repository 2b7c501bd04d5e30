/*
 * Builds a vertical hall of floors, moves the camera between them and keeps only the floors near
 * the camera filled with pooled models and cats. Awake updates room and bonus unlocks, creates one
 * HallFloor per floor and spawns the cats. Start sizes the visible band from the camera and jumps
 * to the player's floor. Each change of camera Y reruns the visibility pass, which swaps models in
 * and out of _screenFloors and tracks the centered floor. Update spins the labels on visible
 * floors and, unless the dancing-cats panel has frozen them, schedules random cat actions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HallSceneScript : BaseSceneCatsController, IBaseEventGenerator 
{
	/// <summary>
	/// A cat whose idleTimer exceeds this many seconds gets a new random action in _UpdateHallCats.
	/// </summary>
	private const float CATS_MAX_IDLE_TIME = 3.0f;
	/// <summary>
	/// Once this many cats have counted as active in one pass, later cats get
	/// LoadRandomAction(true).
	/// </summary>
	private const int CATS_SIMULTANEOUS_ACTIONS_LIMIT = 2;

	public Transform topPoint;
	public Transform bottomPoint;
	
	public Transform topFloorPoint;
	public Transform bottomFloorPoint;
	
	public float offset = 18f;

	public HallFloor[] floors;
	public BaseCatDragSystem dragSystem;
	
	public GameObject goMainMenu;
	public GameObject goPopupNeedStars;
	
	public DragHallVertical dragHall;
	public FUILoader fuiLoader;

	public PopupDialog popupDancingCats;
	
	private LevelStorage _levelStorage;	
	
	private int _floorsAmount;

	/// <summary>
	/// Floors that currently hold a pooled model. Only _UpdateScreenObjects fills and empties this
	/// list, and it is the only set of floors that label rotation, cat updates and GetCenteredFloor
	/// look at.
	/// </summary>
	public List<HallFloor> _screenFloors = new List<HallFloor>();
	private float _prevCameraY;
	private ObjectPooler _objectPooler;
	private ObjectPooler _objectPoolerBonus;
	private HallFloor _prevCenteredFloor;
	
	/// <summary>
	/// Distances below and above camera Y that bound the visible band; they are set in
	/// _CalculateMinMaxOffsets and read by _IsFloorOnScreen.
	/// </summary>
	private float _bottomOffset;
	private float _topOffset;

	private Level _lastLevel = Level.EMPTY;

	public event BaseEventHandler OnLevelChange;
	
	public static HallSceneScript Instance { get; private set; }
	public CatPooler catPooler { get; private set; }
	
	/// <summary>
	/// Set while the dancing-cats panel is open, so Update skips _UpdateHallCats.
	/// </summary>
	private bool FreezeCatActions { get; set; }

	public Level LastLevel {
		get {
			return _lastLevel;
		}
	}
	
	
	/// <summary>
	/// Drives the label spin in GetCurrentRotateAngleForLabels; setting it to zero restarts the
	/// cycle.
	/// </summary>
	private float _rotateTimer = 0;
	
	void Awake () 
	{
		BaseSceneCatsController.Current = this;
		HallSceneScript.Instance = this;
		_levelStorage = LevelStorage.GetInstance();
		_floorsAmount = _levelStorage.GetFloorsAmount();

		// For each room, unlocks its bonus level once enough stars are collected, and opens the
		// room once the previous room's Level(room - 1, 1, true) is completed. This runs before
		// _lastLevel is read, so the new unlocks count.
		for (int room = 1; room <= _levelStorage.GetRoomsCount(); room++)
		{
			if (!ProgressUtil.Instance.IsBonusLevelUnlocked(room))
			{
				if (_IsStarsCollected(room))
				{
					ProgressUtil.Instance.SetBonusLevelUnlocked(room, true, true);
				}
			}
			
			if (room > 1 && !ProgressUtil.Instance.IsRoomOpened(room) && ProgressUtil.Instance.IsLevelCompleted(new Level(room - 1, 1, true)))
			{
				ProgressUtil.Instance.SetRoomOpened(room, true, true);
			}
		}
		
		_lastLevel = _levelStorage.GetLastLevel(ProgressUtil.Instance.IsRoomOpened, ProgressUtil.Instance.GetCompleted);
		
		// Floor i is placed at y = i * offset, so with the default 18, floor 3 sits at 54. Floors
		// start hidden and get a model only when they are on screen.
		float offsetCounter = 0;
		var floorsList = new List<HallFloor>();
		for (int i = 0; i < _floorsAmount; i++)
		{
			var floorGO = new GameObject("Floor " + i);
			floorGO.transform.position = new Vector3(0f, offsetCounter, 0f);
			floorGO.transform.parent = transform;
			var floor = floorGO.AddComponent<HallFloor>();
			floor.floorNum = i;
			floor.offset = offsetCounter;
			floor.HideFloor();
			floorsList.Add(floor);
			offsetCounter += offset;
		}
		
		floors = floorsList.ToArray();
		
		_objectPooler = GetComponent<ObjectPooler>();
		_objectPoolerBonus = transform.Find("BonusFloorPooler").GetComponent<ObjectPooler>();
		
		catPooler = transform.Find("CatPooler").GetComponent<CatPooler>();
		
		_RecreateHallCats();
	


	}



	void Start()
	{
		// Needs the floors built in Awake. It reruns on every FOV change, because the visible band
		// depends on the field of view.
		_CalculateMinMaxOffsets();
		UnityEngine.Camera.main.GetComponent<HallCamera>().OnFOVChanged += _CalculateMinMaxOffsets;
		_prevCameraY = UnityEngine.Camera.main.transform.position.y;
		
		// OnDestroy removes both of these subscriptions.
		SocialMain.Instance.SocialAction += _RecreateHallCats2;
		
		// A pending LevelFreeze takes priority over the player's progress floor.
		GoToMyFloor(ApplicationUtil.Instance.LevelFreeze);
		ArenaConnect.Instance.Subscribe("rooms", GoToMyFloor);
		
		this._CheckForFUI();
		this._CheckForBonusDanceUnlocked();
	}

	void Update()
	{
		if (_prevCameraY != UnityEngine.Camera.main.transform.position.y)
		{
			OnCameraPositionChanged();
			_prevCameraY = UnityEngine.Camera.main.transform.position.y;
		}
		
		float currentRotateAngle = GetCurrentRotateAngleForLabels();
		_screenFloors.ForEach( x => x.RotateLabels(currentRotateAngle));

		if (!FreezeCatActions)
			_UpdateHallCats();
	}
	
	void OnCameraPositionChanged()
	{
		_UpdateScreenObjects();
	}
	
	void OnDestroy()
	{
		// Clearing LevelCompletedFirst stops _CheckForBonusDanceUnlocked from reacting to the same
		// level on the next load.
		if (LevelStorage.GetInstance() != null)
			ApplicationUtil.Instance.LevelCompletedFirst = null;
		if (!ArenaConnect.InstanceIsNull())
			ArenaConnect.Instance.Unsubscribe("rooms", GoToMyFloor);
		if (!SocialMain.InstanceIsNull())
			SocialMain.Instance.SocialAction -= _RecreateHallCats2;
	}

	/// <summary>
	/// With a level, jumps to that level's floor and consumes LevelFreeze; with null, falls back to
	/// the progress floor. Both paths refresh _lastLevel.
	/// </summary>
	public void GoToMyFloor(Level? levelFreeze)
	{
		if (levelFreeze != null)
		{
			GoToFloor(LevelStorage.GetInstance().GetFloorByLevel((Level)levelFreeze), false);
			ApplicationUtil.Instance.LevelFreeze = null;
			
			_lastLevel = _levelStorage.GetLastLevel(ProgressUtil.Instance.IsRoomOpened, ProgressUtil.Instance.GetCompleted);
		}
		else
		{
			GoToMyFloor();
		}
	}
	
	public void GoToMyFloor()
	{
		int floor = _levelStorage.GetFloor(ProgressUtil.Instance.IsRoomOpened, ProgressUtil.Instance.GetCompleted);
		_lastLevel = _levelStorage.GetLastLevel(ProgressUtil.Instance.IsRoomOpened, ProgressUtil.Instance.GetCompleted);

		GoToFloor(floor, false);
	}
	
	public HallFloor GoToFloor(int floorNum, bool updateScreenObjs = false)
	{	
		// Returns null and does nothing while dragging is disabled or dragHall is unset. Floor
		// numbers out of range are clamped to the first or last floor.
		if (dragHall && dragHall.enabledDrag)
		{
			HallFloor floor = floors[Mathf.Clamp(floorNum, 0, floors.Length - 1)];
			
			
			var cam = UnityEngine.Camera.main;
			Vector3 cameraPos = cam.transform.position;
			// Puts camera Y 14 units above the floor's offset: floor 2 at offset 36 puts the
			// camera at 50.
			cameraPos.y = floor.offset + 14;
			cam.transform.position = cameraPos;
			dragHall.FixPosition();
	
			if (updateScreenObjs)
				_UpdateScreenObjects();
	
			return floor;
		}
		return null;
	}

	public int GetCurrentFloorNum()
	{
		var cam = UnityEngine.Camera.main;
		Vector3 cameraPos = cam.transform.position;
		int floorNum = 0;
		for (int i = 0; i < floors.Length; i++)
		{
			HallFloor floor = floors[floorNum];
			if (floor.offset + 23 > cameraPos.y)
				break;
			floorNum = i;
		}
		return floorNum;
	}
	
	/// <summary>
	/// Returns the first visible floor whose offset lies between 24 and 6 units below camera Y, or
	/// null if there is none. With the camera at 50, an offset in (26, 44) matches, so floor 2 at
	/// 36 is chosen.
	/// </summary>
	public HallFloor GetCenteredFloor()
	{
		var cam = UnityEngine.Camera.main;
		Vector3 cameraPos = cam.transform.position;
		foreach (var floor in _screenFloors)
			if (floor.offset + 24 > cameraPos.y && floor.offset + 6 < cameraPos.y)
				return floor;
		return null;
	}

	public void GoToRelativePosition(float value)
	{
		// Maps 0..1 onto floor indices. With 10 floors, 0.5 gives 5, and 1 gives 10, which
		// GoToFloor clamps to 9.
		int num = Mathf.RoundToInt(Mathf.Clamp01(value) * floors.Length);
		GoToFloor(num);
		_rotateTimer = 0;
	}
	
	/// <summary>
	/// Matches the SocialAction event signature and rebuilds all cats from scratch.
	/// </summary>
	public void _RecreateHallCats2(object sender, SocialEventArgs e)
	{
		_RecreateHallCats();
	}

	#region BaseSceneCatsController

	/// <summary>
	/// Collects the controllers of cats on visible floors only, skipping cats that have none, and
	/// adds dragHall itself.
	/// </summary>
	public override List<CatInteractiveObject> GetAllInteractiveObjects() 
	{
		List<CatInteractiveObject> res = new List<CatInteractiveObject>();

		_screenFloors.ForEach( x=> 
			{
				foreach(HallCatMB c in x.GetFloorCats())
				{
					if (c.Cat) res.Add(c.Cat);
				}
			});

		res.Add(dragHall);

		return res;
	}

	public void ShowDancingCats(int numRoom, Action onClose = null)
	{
		PanelBase window = GUIManager.Instance.GetWindow("DancingCats");
		GUIManager.Instance.ShowPanel(window.gameObject);
		// Cat updates stay frozen until the panel calls back; onClose runs after that.
		FreezeCatActions = true;
		window.gameObject.GetComponent<DancingCatsController>().Init(numRoom, catPooler, () => 
		{
			FreezeCatActions = false;
			if (onClose != null) onClose();
		});

		if (GoogleAnalyticsWrapper.instance)
			GoogleAnalyticsWrapper.instance.LogEvent("dancing cats", "dance", numRoom.ToString(), 0);
	}
	#endregion
	
	#region FUI
	private void _CheckForFUI()
	{
		Level lvlTutDance = new Level(1, 1, true);
		// Loads the bonus_dance FUI only when the last reached level has the same ID as Level(1,
		// 1, true) and no FUI is loaded yet.
		bool startedTutorialDance = _lastLevel.ID.Equals(lvlTutDance.ID);
		
		if (startedTutorialDance && fuiLoader && !fuiLoader.IsFUILoaded())
		{
			var fui = fuiLoader.LoadFUI("bonus_dance");
			if (fui != null)
			{
				fui.Init();
			}
		}
	}
	#endregion
	
	private void _CheckForBonusDanceUnlocked()
	{
		// Acts only when the first level completed before this load is a bonus level.
		Level? lvlCompletedFirst = ApplicationUtil.Instance.LevelCompletedFirst;
		if (!lvlCompletedFirst.HasValue) return;
		
		Level lvlCompleted = lvlCompletedFirst.Value;
		if (!lvlCompleted.Bonus) return;
		
		int floorCompleted = LevelStorage.GetInstance().GetFloorByLevel(lvlCompleted);
		// Jumps with updateScreenObjs set to true, so the floor's model is in place before the
		// popup appears.
		GoToFloor(floorCompleted, true);
		// Chooses the "alone" text when exactly one cat model is selectable.
		bool onlyOneCatAvail = CatCustomizationKit.Instance.CatModelsList.FindAll(x => CatCustomizationKit.Instance.GetItemByNameKey(x).Selectable()).Count == 1;
		
		// On a true result the dance plays first and the new-room notification follows on close;
		// otherwise the notification shows at once.
		System.Action<bool> pdCallback = (bool res) =>
		{
			int nextRoomNum = lvlCompleted.NumRoom + 1;
			if (res)
			{
				ShowDancingCats(lvlCompleted.NumRoom, () =>
				{
					_ShowNewRoomOpened(nextRoomNum);
				});
			}
			else 
			{
				_ShowNewRoomOpened(nextRoomNum);
			}
		};
		popupDancingCats.Init(pdCallback, Language.Get(onlyOneCatAvail ? "dancing_cats.text.alone" : "dancing_cats.text"), string.Empty, string.Empty, string.Empty, 0);
	}
	
	private void _ShowNewRoomOpened(int numRoom)
	{
		GoToMyFloor();
		ShortNotificationsQueue.instance.AddShortNotification(new ShortNotification(ShortNotificationType.RoomOpen, numRoom.ToString(), string.Empty), true);
	}
	
	#region IBaseEventGenerator

    public void InvokeOnLevelChange(string levelId)
    {
        if (OnLevelChange != null)
        {
            OnLevelChange(this, new BaseEventsArgs(levelId));
        }
    }

    public void SubscribeEventHandler(BaseEventHandler beh)
    {
        OnLevelChange += beh;
    }

    public void UnsubscribeEventHandler(BaseEventHandler beh)
    {
        OnLevelChange -= beh;
    }
    #endregion
    
    /// <summary>
    /// Called once per frame. From 0 to 0.5 s the angle turns 0→180 (0.25 s gives 90), holds 180
    /// until 2.5 s, then turns 180→360 by 3 s (2.75 s gives 270). After that it returns 0 until the
    /// timer passes 5 s and resets.
    /// </summary>
    public float GetCurrentRotateAngleForLabels()
    {
    	_rotateTimer += Time.deltaTime;
    	if (_rotateTimer < 0.5f)
    		return Mathf.Lerp(0, 180, Mathf.InverseLerp(0, 0.5f, _rotateTimer));
    	else if(_rotateTimer < 2.5f)
    		return 180;
    	else if (_rotateTimer < 3)
    		return Mathf.Lerp(180, 360, Mathf.InverseLerp(2.5f, 3, _rotateTimer));
    	else if (_rotateTimer > 5)
    	{
    		_rotateTimer = 0;
    		return 0;
    	}
    	return 0;
    }
	
	// for current user only
	private bool _IsStarsCollected(int numRoom)
	{
		// Room 0 always counts as collected.
		if (numRoom == 0) return true;

		LevelStorage levelStorage = LevelStorage.GetInstance();
		if (levelStorage)
		{
			int starsCount = 0;
			// Sums the stars over levels 1..N of the room and compares them with what room numRoom
			// + 1 needs to unlock. Levels with 3, 2 and 3 stars give 8, which passes only if that
			// requirement is 8 or fewer.
			for (int j = 1; j <= levelStorage.GetLevelsInRoom(numRoom); j++)
				starsCount += ProgressUtil.Instance.GetStars(new Level(numRoom, j));
			
			int starsForUnlock = levelStorage ? levelStorage.GetStarsForUnlock(numRoom + 1) : 120;
			return starsCount >= starsForUnlock;
		}
		
		return false;
	}
	
	///////////////////////////////////////
	/// Private
	///////////////////////////////////////
	
	private void _CalculateMinMaxOffsets()
	{
		UnityEngine.Camera cam = UnityEngine.Camera.main;
		// tan(FOV/2) times the depth distance is half the visible height at that depth: an FOV of
		// 60 and a distance of 20 give about 0.577 * 20 = 11.5.
		float tanHalfFOV = Mathf.Tan(cam.fieldOfView * .5f * Mathf.Deg2Rad);
		float delta = Mathf.Abs(bottomFloorPoint.position.z - cam.transform.position.z);
		_bottomOffset = tanHalfFOV * delta + bottomFloorPoint.position.y;
		delta = Mathf.Abs(topFloorPoint.position.z - cam.transform.position.z);
		_topOffset = tanHalfFOV * delta - topFloorPoint.position.y;
	
		if (dragHall)
		{
			HallFloor bottomFloor = floors[0];
			delta = Mathf.Abs(bottomPoint.position.z - cam.transform.position.z);
			// These drag limits keep the camera from showing past the bottom point of floor 0 or
			// the top point of the last floor.
			dragHall.minY = bottomFloor.offset + bottomPoint.position.y + tanHalfFOV * delta;
	
			HallFloor topFloor = floors[floors.Length - 1];
			delta = Mathf.Abs(topPoint.position.z - cam.transform.position.z);
			dragHall.maxY = topFloor.offset + topPoint.position.y - tanHalfFOV * delta;
			dragHall.FixPosition();
		}
		
		_UpdateScreenObjects();
	}

	private void _UpdateScreenObjects()
	{
		var floorsForAdd = new List<HallFloor>();
		var floorsForRemove = new List<HallFloor>();
		
		// Changes are gathered first and applied afterwards, so _screenFloors is not changed
		// mid-scan. A floor's Model tells whether the floor is shown.
		foreach( var floor in floors ) 
	 	{
		 	bool onScreen = _IsFloorOnScreen(floor);
		 	if( !onScreen && floor.Model ) 
			 	floorsForRemove.Add(floor);
		 	if( onScreen && !floor.Model ) 
			 	floorsForAdd.Add(floor);
	 	}

		floorsForRemove.ForEach(x => 
	        { 
				// The pooler is chosen by floorNum alone, so a model goes back to the pooler it
				// came from.
				ObjectPooler op = LevelStorage.GetInstance().IsBonusFloor(x.floorNum) ? (_objectPoolerBonus) : (_objectPooler);
				op.ReturnPooledObject(x.Model); 
				x.HideFloor(); 
				_screenFloors.Remove(x); 
			});
		floorsForAdd.ForEach(x => 
	        { 
				ObjectPooler op = LevelStorage.GetInstance().IsBonusFloor(x.floorNum) ? (_objectPoolerBonus) : (_objectPooler);
				GameObject model = op.GetPooledObject(); 
				x.ShowFloor(model); 
				_screenFloors.Add(x); 
	        });

		// OnCenterFloor fires only when the centered floor changes: false on the old floor, then
		// true on the new one.
		HallFloor centeredFloor = GetCenteredFloor();
		if (centeredFloor != _prevCenteredFloor)
		{
			if (_prevCenteredFloor) _prevCenteredFloor.OnCenterFloor(false);
			if (centeredFloor) centeredFloor.OnCenterFloor(true);
			
			_prevCenteredFloor = centeredFloor;
		}
	}
	
	private bool _IsFloorOnScreen(HallFloor floor)
	{
		var cam = UnityEngine.Camera.main;
		// A floor is visible when its offset lies strictly between camera Y minus _bottomOffset
		// and camera Y plus _topOffset. With the camera at 50, a bottom offset of 20 and a top
		// offset of 30, offsets above 30 and below 80 qualify.
		return cam.transform.position.y + _topOffset - floor.offset > 0 && cam.transform.position.y - _bottomOffset - floor.offset < 0;
	}
	#region Cats
	private void _RecreateHallCats()
	{
		// Every floor is cleared before the player's cat and then the friends' cats are spawned.
		_ClearCats();
		_CreateMyCat();
		_CreateFriendsCats();
	}
	
	private void _ClearCats()
	{
		foreach (HallFloor floor in floors)
		{
			floor.ClearCats();
		}
	}
	
	private void _CreateMyCat()
	{
		ArenaConnect arena = ArenaConnect.Instance;
		int floorNum = _levelStorage.GetFloor(ProgressUtil.Instance.IsRoomOpened, ProgressUtil.Instance.GetCompleted);
		HallFloor floor = floors[Mathf.Clamp(floorNum, 0, floors.Length - 1)];
		UserProfile profile = ProgressUtil.Instance.Accounts.MyProfile;
		_AddHallCatOnFloor(floor, profile, ProgressUtil.Instance.IsCatItemUnlocked, ProgressUtil.Instance.GetCatSkinSelectedName, ProgressUtil.Instance.GetFullAccessoryList, true);
	}
	
	private void _CreateFriendsCats()
	{
		IUsersGameData ugd = ProgressUtil.Instance.UsersGameData;
		// Adds nothing until the user game data is ready. Friends' cats appear only after both the
		// rooms and the customization requests call back.
		if (ugd.IsReady())
		{
			ugd.GetGameDataForFriends<RoomsData>("rooms", (roomsDict) =>
	        {
				ugd.GetGameDataForFriends<CustomizationData>("customizationData", (customDict) =>
	            {
					foreach (KeyValuePair<string, RoomsData> kv in roomsDict)
					{
						string roomKey = kv.Key;
						
						int floorNum = _levelStorage.GetFloor(kv.Value.IsUnlocked, kv.Value.GetCompleted);
						// Friends whose progress gives a negative floor get no cat. A friend
						// without customization data gets new CustomizationData(null).
						if (floorNum >= 0)
						{
							CustomizationData customData = customDict.ContainsKey(roomKey) ? customDict[roomKey] : new CustomizationData(null);
							UserProfile profile = ProgressUtil.Instance.Accounts.GetFriendProfile(roomKey, ProgressUtil.Instance.Accounts.GameDataIdType);
							HallFloor floor = floors[Mathf.Clamp(floorNum, 0, floors.Length - 1)];
							_AddHallCatOnFloor(floor, profile, customData.IsCatUnlocked, customData.GetCatSkin, customData.GetCatAccessories);
						}
					}
	            });
	        });
		}
	}
	
	
	private void _AddHallCatOnFloor(HallFloor floor, UserProfile profile, Predicate<string> catUnlockedPredicate, Func<string, string> getCatSkinFunc, Func<string, List<string>> getCatAccessoriesFunc, bool mine = false)
	{
		// Candidates are the free models plus those the predicate unlocks. The list must not be
		// empty, since one entry is picked with Random.Range, whose upper bound is exclusive.
		var availableCats = new List<string>();
		foreach (var catModel in CatCustomizationKit.Instance.CatModelsList)
		{	
			CatItem catItem = CatCustomizationKit.Instance.GetItemByNameKey(catModel);
			if (catItem.IsFree() || catUnlockedPredicate(catModel))
			{
				availableCats.Add(catModel);
			}
		}
		
		string catModelForSpawn = availableCats[UnityEngine.Random.Range(0, availableCats.Count)];
		string skinName = getCatSkinFunc(catModelForSpawn);
		List<string> accessories = getCatAccessoriesFunc(catModelForSpawn);
		
		floor.AddHallCat(new HallCat(catModelForSpawn, skinName, accessories, profile, mine));
	}
	
	
	void _UpdateHallCats()
	{
		int activeCatsCount = 0;
		_screenFloors.ForEach(x => 
		{
			foreach (HallCatMB hallCat in x.GetFloorCats())
			{
				// Creates the controller on demand for cats that do not have one yet.
				var cat = hallCat.Cat ?? hallCat.CreateCatController();

				if (cat) 
				{
					// A cat counts as active only when its idleTimer is exactly 0 and it is not
					// moving, so the limit flag depends on the cats visited earlier in this pass.
					if (cat.idleTimer > CATS_MAX_IDLE_TIME)
						hallCat.LoadRandomAction(activeCatsCount >= CATS_SIMULTANEOUS_ACTIONS_LIMIT);
					else if (cat.idleTimer == 0.0f && !hallCat.IsMoving) 
						activeCatsCount++;
				}
			}
		});
	}
	
	private void _UpdateHallCat(HallCatMB hallCat)
	{
		var cat = hallCat.Cat ?? hallCat.CreateCatController();
		if (cat && cat.idleTimer > CATS_MAX_IDLE_TIME) 
			hallCat.LoadRandomAction();
	}
	#endregion
}
