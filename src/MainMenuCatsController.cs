/*
 * Runs the idle scenarios of the four main-menu cats. Awake registers the cats and an interactive
 * clew and sets each cat up for touch and dragging. Start builds every scenario as a
 * CatMultiAction chain and places each cat at its default waypoint. Each frame, Update picks
 * scenarios from which of the "prankster", "trendy_cat" and "house_cat" items are unlocked. A
 * scenario starts only once every cat in it has idled long enough at its default spot; any cat
 * that has not is sent back with a cached ReturnToDefaultPosAction. Pending FUI keys can swap the
 * lazy cat's scenario for a dialog animation, and touch events remove those keys once completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MainMenuCatsController : BaseSceneCatsController
{
	/// <summary>
	/// Update copies this value into Time.timeScale every frame. The global time scale therefore
	/// follows this inspector slider (0.01 to 5) while the controller is active, and it also scales
	/// WaitForSeconds in _HideDreamPanel.
	/// </summary>
	[Range(0.01f, 5f)]  public float testTimeScale = 1f;

	/// <summary>
	/// A cat's idleTimer must exceed this many seconds before _IsCatReadyForScenario acts on it. A
	/// cat flagged IsObstacle only needs WAIT_TIME_FOR_OBSTACLE, which the lazy/prankster chain
	/// also reuses as a short blend time.
	/// </summary>
	private const float IDLE_WAIT_TIME = 5f;
	private const float WAIT_TIME_FOR_OBSTACLE = 0.1f;

	private const float MOB_COLLIDER_RADIUS = 3f;
	/// <summary>
	/// Awake assigns this to every cat's minRootY. The house cat's runaway callback compares its y
	/// to minRootY for an exact match.
	/// </summary>
	private const float MIN_ROOT_Y = -2.57f;

	//FUI
	private const float FUI_PROB = 0.5f;
	/// <summary>
	/// Holds FUI keys not yet completed. _InitCatFUI fills it from ProgressUtil and
	/// _OnCatTouchAction removes entries. While it is empty, _TryCatFUIAction returns false at once
	/// and no hint ever replaces a scenario.
	/// </summary>
	private List<string> _catFUIList = new List<string>();   

	/// <summary>
	/// Cats are read by fixed index in Update, _GetReturnAction and _InitCatsActions: 0 lazy, 1
	/// prankster, 2 trendy, 3 house. The array needs at least four entries in that order.
	/// </summary>
	public CatControllerNew[] Cats;
	/// <summary>
	/// Waypoints are looked up by string. "dt_" keys are default spots, "ct_" keys are used by
	/// _GetCameraTransform, and "wp_" keys are path points inside the scenarios.
	/// </summary>
	public CatWayPoints WayPoints;

	private MainMenuCustomizeController _customizeController;
	private CatClew _interactiveClew;

	/// <summary>
	/// These chains are built once in _InitCatsActions and the same instances are re-entered on
	/// every run. The lazy/prankster and lazy/trendy pairs are linked to each other as depended
	/// scenarios.
	/// </summary>
	private CatAction _lazyCatAloneAction;
	private CatAction _lazyCatWithPranksterAction;
	private CatAction _pranksterWithLazyCatAction;
	private CatAction _trendyCatAloneAction;
	private CatAction _lazyCatWithTrendyCatAction;
	private CatAction _trendyCatWithLazyCatAction;
	private CatAction _pranksterAloneAction;
	private CatAction _houseCatTableAction;

	/// <summary>
	/// Flips between 0 and 1 each time the three-cat scenario starts, so the lazy cat alternates
	/// between playing with the prankster and playing with the trendy cat.
	/// </summary>
	private int _someState;

	/// <summary>
	/// Built lazily on the first _GetReturnAction call and keyed by catModelKey. One instance per
	/// cat is reused so repeated returns do not allocate.
	/// </summary>
	private Dictionary<string, ReturnToDefaultPosAction> _returnActions;

	private void Awake ()
	{
		// Current is set in Awake so other objects can reach this controller from their own Start.
		Current = this;

		_customizeController = FindObjectOfType(typeof(MainMenuCustomizeController)) as MainMenuCustomizeController;
		AddInteractiveCats (Cats);
		Sort ();

		_CreateInteractiveClew ();

		// A single drag system found in the scene is shared by every cat. If none exists,
		// FindObjectOfType gives null and each cat receives null.
		MMCatDragSystem dragSystem = FindObjectOfType(typeof(MMCatDragSystem)) as MMCatDragSystem;
		int catsCount = Cats.Length;
		for (int i = 0; i < catsCount; i++) {
			CatControllerNew cat = Cats[i];
			cat.touchEnabled = true; // Main Menu cats touch whenever
			cat.minRootY = MIN_ROOT_Y;
			cat.dragSystem = dragSystem; 
			cat.mobCollider.enabled = true; // Everytime
		}
	}

	/// <summary>
	/// _InitCatsActions runs here because the lazy sleep action needs _interactiveClew, which Awake
	/// creates. After the chains exist, every cat is snapped to its default waypoint and set idle
	/// before the FUI hook is added.
	/// </summary>
	private void Start ()
	{
		_InitCatsActions ();
		this._ResetCurrentCatActions ();

		_InitCatFUI ();
	}

	private void Update ()
	{
		Time.timeScale = testTimeScale;

		// Fixed slots match the index order documented on Cats. Exactly one of the four
		// lazy/prankster/trendy branches below matches, depending on the two unlock flags.
		CatControllerNew lazyCat = Cats[0];
		CatControllerNew pranksterCat = Cats[1];
		CatControllerNew trendyCat = Cats[2];
		CatControllerNew houseCat = Cats[3];

		// Lazy alone!
		if(!ProgressUtil.Instance.IsCatItemUnlocked("prankster") && !ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat") ) {
			// Because of short-circuiting, _TryCatFUIAction only runs when the lazy cat is already
			// ready. If a hint animation starts, the lone scenario is skipped for this frame.
			bool isReady = _IsCatReadyForScenario(lazyCat) && !_TryCatFUIAction(lazyCat);
			if(isReady)  {
				lazyCat.EnterNewAction(_lazyCatAloneAction);
			}
		}

		// Pranksters
		if(ProgressUtil.Instance.IsCatItemUnlocked("prankster") && !ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat") ) {
			// Both readiness checks run every frame even if one fails, so each cat can be sent
			// home independently. The pair starts only when both report ready in the same frame.
			bool isLazyReady = _IsCatReadyForScenario(lazyCat) && !_TryCatFUIAction(lazyCat);
			bool isPranksterReady = _IsCatReadyForScenario(pranksterCat);
			if(isLazyReady && isPranksterReady)  {
				lazyCat.EnterNewAction(_lazyCatWithPranksterAction);
				pranksterCat.EnterNewAction(_pranksterWithLazyCatAction);
			}
		}

		// Trendy 
		if(!ProgressUtil.Instance.IsCatItemUnlocked("prankster") && ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat") ) {
			bool isLazyReady = _IsCatReadyForScenario(lazyCat) && !_TryCatFUIAction(lazyCat);
			bool isTrendyReady = _IsCatReadyForScenario(trendyCat);
			if(isLazyReady && isTrendyReady)  {
				lazyCat.EnterNewAction(_lazyCatWithTrendyCatAction);
				trendyCat.EnterNewAction(_trendyCatWithLazyCatAction);
			}
		}

		// With both cats unlocked, all three must be ready together. Example: with _someState 0,
		// lazy and prankster play their paired chains while trendy plays alone; with 1, lazy and
		// trendy pair while prankster plays alone.
		if(ProgressUtil.Instance.IsCatItemUnlocked("prankster") && ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat") ) {
			bool isLazyReady = _IsCatReadyForScenario(lazyCat) && !_TryCatFUIAction(lazyCat);
			bool isPranksterReady = _IsCatReadyForScenario(pranksterCat);
			bool isTrendyReady = _IsCatReadyForScenario(trendyCat);
			if(isLazyReady && isPranksterReady && isTrendyReady)  {

				lazyCat.EnterNewAction(_someState == 0 ? _lazyCatWithPranksterAction : _lazyCatWithTrendyCatAction);
				pranksterCat.EnterNewAction(_someState == 0 ? _pranksterWithLazyCatAction : _pranksterAloneAction);
				trendyCat.EnterNewAction(_someState == 0 ? _trendyCatAloneAction : _trendyCatWithLazyCatAction);

				// Flipping only after a start means a frame where the cats are not ready leaves
				// the next pairing unchanged.
				_someState = _someState == 0 ? 1 : 0;
			}
		}

		// House Cat
		if( ProgressUtil.Instance.IsCatItemUnlocked("house_cat") ) {
			// The house cat ignores the other unlock flags and replays its table chain whenever it
			// is ready on its own.
			bool isReady = _IsCatReadyForScenario(houseCat);
			if(isReady)  {
				houseCat.EnterNewAction(_houseCatTableAction);
			}
		}

    }

	/// <summary>
	/// After the base update, each cat re-applies its customization from saved prefs.
	/// </summary>
	public override void UpdateCustomization()
	{
		base.UpdateCustomization();
		foreach (CatControllerNew cat in Cats)
		{
			cat.Customizer.CustomizeByPrefs();
		}
	}

	public void OpenShop()
	{
		_OpenShop(0, null);
	}

	/// <summary>
	/// Marks the cat as selected in the customize controller, then opens the shop popup on the
	/// cat's model key. A null cat passes a null key. The screen is logged only when the analytics
	/// wrapper instance exists.
	/// </summary>
	public void Select(CatControllerNew cat, Transform cameraTransform)
	{
		MainMenuCustomizeController mainMenuCustomizer =
			FindObjectOfType(typeof(MainMenuCustomizeController)) as MainMenuCustomizeController;
		mainMenuCustomizer.SelectCat(cat);
		ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
		shopWindow.Init();
		shopWindow.SetButtonsCallback(GUIManager.Instance.GetWindow("MainMenu").gameObject);
		shopWindow.OpenSubWindow(cat != null ? cat.Customizer.catModelKey : null);
		
		if(GoogleAnalyticsWrapper.instance) GoogleAnalyticsWrapper.instance.LogScreen("shop");
	}

	/// <summary>
	/// isActive is read before the object is toggled. A full reset of all cats therefore happens
	/// only when a hidden cat becomes visible; re-unlocking an already visible cat leaves running
	/// scenarios alone.
	/// </summary>
	public void Unlock(CatControllerNew cat, bool value)
	{
		bool isActive = NGUITools.GetActive(cat.gameObject);
		if (value)
		{
			NGUITools.SetActive(cat.gameObject, true);
			cat.SetPositionDirectly();
			cat.Customizer.CustomizeByPrefs();
		}
		else
		{
			// Placing is removed while the cat is still active, before its GameObject is switched
			// off.
			cat.RemoveCatPlacing();
			NGUITools.SetActive(cat.gameObject, false);
		}
			
		if (value && !isActive) {
			Debug.Log("ResetCatActions");
			_ResetCurrentCatActions ();
		}

	}

	public void SelectTarget(CatControllerNew cat)
	{
	}

	public void ResetTarget()
	{
	}

	/// <summary>
	/// Fires this object's ButtonBase click, then selects the cat at the given index with the
	/// camera waypoint from _GetCameraTransform.
	/// </summary>
	private void _OpenShop(int index = 0, string itemKey = null)
	{
		GetComponent<ButtonBase>().InitClick(true);
		Select(Cats[index], _GetCameraTransform(Cats[index]));
	}

	/// <summary>
	/// Teleports every cat to its default waypoint and enters idle, which cuts off any chain in
	/// progress.
	/// </summary>
	private void _ResetCurrentCatActions() {
		int catsCount = Cats.Length;
		for (int i = 0; i < catsCount; i++) {
			CatControllerNew cat = Cats[i];
			// Passing true skips the house cat's height-based alternatives, so it always lands on
			// "dt_house_cat" here.
			Transform catTransform = _GetDefaultTransform(cat, true);
			cat.transform.position = catTransform.position;
			cat.transform.rotation = catTransform.rotation;
			cat.EnterIdleAction();
		}
    }

	/// <summary>
	/// Returns false with no side effect until idleTimer passes the threshold (0.1 s for an
	/// obstacle, 5 s otherwise) and no return action is running. Past that point, a cat that is not
	/// an obstacle and is within 1 unit of its default spot is ready. Any other cat has its
	/// obstacle flag cleared, is sent home, and this call returns false.
	/// </summary>
	private bool _IsCatReadyForScenario(CatControllerNew cat) {
		if (cat.idleTimer > (cat.IsObstacle ? WAIT_TIME_FOR_OBSTACLE : IDLE_WAIT_TIME) && !cat.IsActionActive (_GetReturnAction(cat))) {

			if (!cat.IsObstacle && _IsCatOnDefaultPosition (cat)) {
				return true;
			}

			// Clearing the flag means the next wait uses IDLE_WAIT_TIME again once the cat has
			// returned.
			cat.IsObstacle = false;
			cat.EnterNewAction(_GetReturnAction(cat));   

		}
		return false;
	}

	private bool _IsCatOnDefaultPosition(CatControllerNew cat) {
		Transform catTransform = cat.transform;
		Transform defaultTransform = _GetDefaultTransform(cat, false);

		// Compares world positions with a tolerance below 1 unit. Example: a cat 0.8 units from
		// its dt_ waypoint counts as home.
		return Vector3.Distance(catTransform.position, defaultTransform.position) < 1;
	}

	/// <summary>
	/// Returns the cached action for the cat's catModelKey; the dictionary indexer throws for any
	/// key other than the four added. The backup transform is refreshed on every call because the
	/// default spot changes with unlocks and with the house cat's height.
	/// </summary>
	private ReturnToDefaultPosAction _GetReturnAction(CatControllerNew cat) {
		//simple cache to avoid lots of allocations
		if(_returnActions == null)
		{
			CatControllerNew lazyCat = Cats[0];
			CatControllerNew pranksterCat = Cats[1];
			CatControllerNew trendyCat = Cats[2];
			CatControllerNew houseCat = Cats[3];

			_returnActions = new Dictionary<string, ReturnToDefaultPosAction> ();
			// Each return action runs the cat to its plain "dt_" waypoint. The remaining arguments
			// are passed as given.
			_returnActions.Add ("lazy_cat", new ReturnToDefaultPosAction (lazyCat, WayPoints ["dt_lazy_cat"], CatMoveMode.Run, -1, 0.5f));
			_returnActions.Add ("prankster", new ReturnToDefaultPosAction (pranksterCat, WayPoints ["dt_prankster"], CatMoveMode.Run, -1, 0.5f));
			_returnActions.Add ("trendy_cat", new ReturnToDefaultPosAction (trendyCat, WayPoints ["dt_trendy_cat"], CatMoveMode.Run, -1, 0.5f));
			_returnActions.Add ("house_cat", new ReturnToDefaultPosAction (houseCat, WayPoints ["dt_house_cat"], CatMoveMode.Run, -1, 0.5f));
		}

		string catKey = cat.Customizer.catModelKey;
		ReturnToDefaultPosAction result = _returnActions[catKey];
		result.SetBackupTransform(_GetDefaultTransform(cat, false));
		return result;
	}

	/// <summary>
	/// Picks the default waypoint. A lone lazy cat (prankster and trendy both locked) gets
	/// "dt_lazy_cat_alone" regardless of camTransform. Every other case falls through to "dt_" plus
	/// the model key unless the house-cat rule below applies.
	/// </summary>
	private Transform _GetDefaultTransform(CatControllerNew cat, bool camTransform = false) {
		if(cat.Customizer.catModelKey.Equals("lazy_cat") 
		   && !ProgressUtil.Instance.IsCatItemUnlocked("prankster") && !ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat")) {
			return WayPoints["dt_lazy_cat_alone"];
		}

		//For House cat...
		if(!camTransform && cat.Customizer.catModelKey.Equals("house_cat")) {
           
			// When camTransform is false and the house cat is at y <= 0, it borrows a free spot.
			// Example: at y -1 with trendy unlocked and prankster locked, it gets "dt_prankster";
			// with both unlocked it gets "dt_house_cat_bottom".
			if(cat.transform.position.y <= 0) {
				// Best position default for house cat
				if(!ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat")) {
					return WayPoints["dt_trendy_cat"];
				}
				else if(!ProgressUtil.Instance.IsCatItemUnlocked("prankster")) {
					return WayPoints["dt_prankster"];
				}
				return WayPoints["dt_house_cat_bottom"];
			}
        }

		// Builds the key from the model key. Example: "trendy_cat" becomes "dt_trendy_cat".
		return WayPoints["dt_" + cat.Customizer.catModelKey];
	}

	/// <summary>
	/// Mirrors _GetDefaultTransform's lone-lazy rule with the "ct_" prefix; otherwise returns "ct_"
	/// plus the model key.
	/// </summary>
	private Transform _GetCameraTransform(CatControllerNew cat) {
		if(cat.Customizer.catModelKey.Equals("lazy_cat") 
		   && !ProgressUtil.Instance.IsCatItemUnlocked("prankster") && !ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat")) {
			return WayPoints["ct_lazy_cat_alone"];
		}
		return WayPoints["ct_" + cat.Customizer.catModelKey];

	}

	/// <summary>
	/// A single list is reused for every chain. ToArray copies the current contents into a new
	/// array before the next Clear, so each CatMultiAction keeps its own steps.
	/// </summary>
	private void _InitCatsActions() {
		List<CatAction> actionList = new List <CatAction>();

		//Get Cats
		CatControllerNew lazyCat = Cats[0];
		CatControllerNew pranksterCat = Cats[1];
		CatControllerNew trendyCat = Cats[2];
		CatControllerNew houseCat = Cats[3];



		//Clew1 colliders for all actions..
		CatClew clew1 = CatClew.GetFreeClew();

		// ceg1 is the lazy cat's child generator named "HitBox" (Find gives null if none matches).
		// ceg2 is the first generator found under the trendy cat.
		ColliderEventGenerator ceg1 = new List<ColliderEventGenerator>(lazyCat.GetComponentsInChildren<ColliderEventGenerator>()).Find(x=>"HitBox".Equals(x.name));
		ColliderEventGenerator ceg2 = trendyCat.GetComponentInChildren<ColliderEventGenerator>();
		
		//Shared action
		ThrowBallAction throwBallAction = new ThrowBallAction (pranksterCat,"throw_ball", "PranksterThrowBallLazy", clew1, ceg1, ceg2,true, 20.0f);
		// throwBallAction and jumpOnLazyCatAction each run inside the prankster's chain.
		// WaitActions in the lazy and trendy chains also watch them, so the events they raise
		// advance the other cats.
		CatSimpleAnimAction jumpOnLazyCatAction = new CatSimpleAnimAction (pranksterCat, "jump_on_lazy", 0.5f, 0.25f, "PranksterJumpOnLazy", true, "CatSound_jump_P3", 1.67f, 0.7f);


		// Alone!! 
		actionList.Clear();
		// The lone lazy chain ends at "dt_lazy_cat_alone", the spot _GetDefaultTransform returns
		// for a lone lazy cat. The cat is therefore at its default when the chain completes.
		actionList.Add(new CatSimpleAnimAction (lazyCat, "purr", 0.5f, 0.5f, string.Empty, false, "CatSound_play_L9", -1, 0.7f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "meow", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_L10" , -1, 0.7f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_alone_1"], CatMoveMode.Walk, -1f, false, 0.5f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "sleep_start", 0.5f, 0.5f, string.Empty, false,null, -1 , 1f));
		// The sleep step receives the interactive clew made in Awake.
		actionList.Add(new LazySleepAction (lazyCat, "sleep_loop", 12.5f, _interactiveClew, false, "CatSound_sleep" , -1, 0.4f, true));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "sleep_wake_up", 0.5f, 0.5f, string.Empty, false, "CatSound_wake_up_L8", 2.08f, 0.5f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "meow", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_L10" , -1, 0.7f));
		actionList.Add(new CatPingPongAnimAction (lazyCat, "jump_preparation"));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_alone_2"], CatMoveMode.Walk, -1f, false, 0.5f));
		actionList.Add(new CatTeleportAction (lazyCat, WayPoints ["wp_lazy_alone_3"], 0.5f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_alone_4"], CatMoveMode.Run, -1f, true, 0.5f));
		actionList.Add(new CatTeleportAction (lazyCat, WayPoints ["wp_lazy_alone_5"], 0.5f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_alone_6"], CatMoveMode.Walk, -1f, true, 0.5f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["dt_lazy_cat_alone"], CatMoveMode.Walk, -1f, false, 0.5f));
		_lazyCatAloneAction = new CatMultiAction(lazyCat, actionList.ToArray());


		// Lazy and Prank!
		actionList.Clear();
		actionList.Add(new CatSimpleAnimAction (lazyCat, "purr", 0.5f, 0.5f, string.Empty, false, "CatSound_play_L9", -1, 0.7f));
		actionList.Add(new WaitAction(new CatLoopAnimAction(lazyCat, CatTouchAnimations.Idle, float.PositiveInfinity, 0.5f), throwBallAction, x=>"hit".Equals(x.EventName))); // Infinity Loop until hit is a action`s event happened.
		// This reaction plays only after throwBallAction raises "hit" and releases the wait above.
		actionList.Add(new CatSimpleAnimAction(lazyCat, "hit", WAIT_TIME_FOR_OBSTACLE, WAIT_TIME_FOR_OBSTACLE, string.Empty, false, "CatSound_hit_L11", -1, 0.7f));
		// The lazy cat holds idle until jumpOnLazyCatAction raises "enter" in the prankster chain.
		actionList.Add(new WaitAction(new CatLoopAnimAction(lazyCat, CatTouchAnimations.Idle, float.PositiveInfinity, WAIT_TIME_FOR_OBSTACLE, true), jumpOnLazyCatAction, x=>"enter".Equals(x.EventName), 1.5f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "jump_reaction", WAIT_TIME_FOR_OBSTACLE, WAIT_TIME_FOR_OBSTACLE));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "meow", WAIT_TIME_FOR_OBSTACLE, 0.5f, string.Empty, false, "CatSound_meow_L10", -1, 0.7f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_with_prankster_1"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatTeleportAction (lazyCat, WayPoints ["wp_lazy_with_prankster_2"], 0.3f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_with_prankster_2a"], CatMoveMode.Run, -1f, true, 0.5f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_with_prankster_2b"], CatMoveMode.Run, -1f, true, 0.5f));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_with_prankster_3"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatTeleportAction (lazyCat, WayPoints ["wp_lazy_with_prankster_5"], WAIT_TIME_FOR_OBSTACLE));
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["wp_lazy_with_prankster_6"], CatMoveMode.Walk, -1f, false, 0.5f));
		// Ends at "dt_lazy_cat", which is the lazy default once the prankster is unlocked.
		actionList.Add(new CatSimpleMoveAction (lazyCat, WayPoints["dt_lazy_cat"], CatMoveMode.Walk, -1f, false, 0.5f));
		_lazyCatWithPranksterAction = new CatMultiAction(lazyCat, actionList.ToArray());


		// In the prankster's counterpart, throwBallAction follows the talk steps and raises the
		// "hit" that the lazy chain waits on.
		actionList.Clear ();
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "talk_start", 0.5f, 0.5f, string.Empty, false, null, -1, 1));
		actionList.Add(new CatLoopAnimAction (pranksterCat, "talk_loop", 3f, 0.5f, false, "CatSound_talk", -1, 0.7f));
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "talk_end", 0.5f, 0.5f, string.Empty, false, null, -1, 1));
		actionList.Add(throwBallAction);
		actionList.Add(new CatSimpleAnimAction (pranksterCat, CatTouchAnimations.Idle, 0.5f, 0.5f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_with_lazy_1"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(jumpOnLazyCatAction);
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_with_lazy_2"], CatMoveMode.Run, -1f, true, 0.25f));
		actionList.Add(new CatTeleportAction (pranksterCat, WayPoints ["wp_prankster_with_lazy_4"], 1.0f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_with_lazy_5"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatTeleportAction (pranksterCat, WayPoints ["wp_prankster_with_lazy_6"], 4.25f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["dt_prankster"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "dance", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_P", 1.05f, 0.7f, false, "CatSound_dance_P2", true));
		_pranksterWithLazyCatAction = new CatMultiAction((pranksterCat as CatControllerNew), actionList.ToArray());

	

		// Plays in place without movement, so the lazy cat ends where it started.
		actionList.Clear ();
		actionList.Add(new CatLoopAnimAction (lazyCat, CatTouchAnimations.Idle, 1.25f, 0.5f));
		actionList.Add(new CatPingPongAnimAction(lazyCat, "jump_preparation"));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "meow", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_L10", -1, 0.7f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "play", 0.5f, 0.5f, string.Empty, false, "CatSound_play_L9", -1, 0.7f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "sleep_start", 0.5f, 0.5f, string.Empty, false, null, -1 , 1));
		actionList.Add(new CatLoopAnimAction (lazyCat, "sleep_loop", 9f, 0.5f, false, "CatSound_sleep" , -1, 0.4f));
		actionList.Add(new CatSimpleAnimAction (lazyCat, "sleep_wake_up", 0.5f, 0.5f, string.Empty, false, "CatSound_wake_up_L8", 2.08f, 0.4f));
		_lazyCatWithTrendyCatAction = new CatMultiAction(lazyCat, actionList.ToArray());
		
		
		// The trendy cat walks to the lazy cat, talks, and finishes at "dt_trendy_cat".
		actionList.Clear ();
		actionList.Add(new CatSimpleMoveAction (trendyCat, WayPoints["wp_trendy_with_lazy_1"], CatMoveMode.Walk, -1f, false, 0.5f));
		actionList.Add(new CatSimpleAnimAction (trendyCat, "talk_start", 0.5f, 0.5f, string.Empty, false, null, -1, 1));
		actionList.Add(new CatLoopAnimAction (trendyCat, "talk_loop", 5.5f, 0.5f, false, string.Empty, -1, 1));
		actionList.Add(new CatSimpleAnimAction (trendyCat, "talk_end", 0.5f, 0.5f, string.Empty, false, null, -1, 1));
		actionList.Add(new CatSimpleAnimAction (trendyCat, "purr", 0.5f, 0.5f, string.Empty, false, "CatSound_purr_T1", -1, 0.7f));
		actionList.Add(new CatLoopAnimAction (trendyCat, CatTouchAnimations.Idle, 1.5f, 0.5f));
		actionList.Add(new CatSimpleMoveAction (trendyCat, WayPoints["wp_trendy_with_lazy_2"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatTeleportAction (trendyCat, WayPoints ["wp_trendy_with_lazy_3"], 1.5f));
		actionList.Add(new CatSimpleMoveAction (trendyCat, WayPoints["wp_trendy_with_lazy_4"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatSimpleMoveAction (trendyCat, WayPoints["dt_trendy_cat"], CatMoveMode.Walk, -1f, false, 0.5f));
		_trendyCatWithLazyCatAction = new CatMultiAction(trendyCat, actionList.ToArray());



		// Prank alone
		actionList.Clear();
		// Dances and purrs, then runs a waypoint loop back to "dt_prankster".
		actionList.Add(new CatPingPongAnimAction (pranksterCat, "ping_pong", 0, false, "CatSound_ping_pong_P8", -1, 0.7f));
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "dance", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_P", 1.05f, 0.7f, false, "CatSound_dance_P2", true));
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "purr", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_P", 0f, 0.7f));
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "dance", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_P", 1.05f, 0.7f, false, "CatSound_dance_P2", true));
		actionList.Add(new CatSimpleAnimAction (pranksterCat, "purr", 0.5f, 0.5f, string.Empty, false, "CatSound_meow_P", 0f, 0.7f));
		actionList.Add(new CatLoopAnimAction (pranksterCat, CatTouchAnimations.Idle, 1f, 0.5f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_alone_1"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_alone_2"], CatMoveMode.Run, -1f, true, 0.5f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_alone_3"], CatMoveMode.Run, -1f, true, 0.5f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["wp_prankster_alone_4"], CatMoveMode.Run, -1f, false, 0.5f));
		actionList.Add(new CatSimpleMoveAction (pranksterCat, WayPoints["dt_prankster"], CatMoveMode.Walk, -1f, false, 0.5f));
		_pranksterAloneAction = new CatMultiAction(pranksterCat, actionList.ToArray());

		// Trendy alone
		actionList.Clear ();
		actionList.Add(new CatSimpleAnimAction (trendyCat, "purr", 0.5f, 0.5f, string.Empty, false,"CatSound_purr_T1", -1, 0.7f));
		// Wraps a 6 s idle loop and watches throwBallAction for "attract_to_trendy". This chain
		// plays only in the three-cat rotation with _someState 0, when the prankster runs the
		// paired chain containing that throw.
		actionList.Add(new WaitAction(new CatLoopAnimAction(trendyCat, CatTouchAnimations.Idle, 6f, 0.5f), throwBallAction, x=>"attract_to_trendy".Equals(x.EventName)));
		// Uses the same clew1 that throwBallAction throws.
		actionList.Add(new CatPlayWithClewAction (trendyCat, "play", "TrendyCatPlayWithBall", clew1, true, string.Empty, -1, 0.7f, false, "CatSound_play_T3", true ));
		actionList.Add(new CatSimpleAnimAction (trendyCat, "jump", 0.5f, 0.5f, string.Empty, false, "CatSound_sleep_start_T5", -1, 0.7f));
		actionList.Add(new CatLoopAnimAction(trendyCat, "sleep_bed", 3.5f, 0.5f, false, "cat_purr_loop", -1, 0.7f));
		actionList.Add(new CatSimpleAnimAction (trendyCat, "stand_up", 0.5f, 0.5f, string.Empty, false, "CatSound_stand_up_T6", -1, 0.7f));
		_trendyCatAloneAction = new CatMultiAction(trendyCat, actionList.ToArray());

		// House Cat
		actionList.Clear ();
		// Plays entirely in place, so the house cat ends where it started.
		actionList.Add(new CatSimpleAnimAction (houseCat, "dance", 0.5f, 0.5f, string.Empty, false, null, -1 , 0.7f, false, "CatSound_dance_H2", true));
		actionList.Add(new CatSimpleAnimAction (houseCat, "sleep_start", 0.5f, 0.5f, string.Empty, false, "CatSound_sleep_start_H4", -1 , 0.7f));
		actionList.Add(new CatLoopAnimAction(houseCat, "sleep_bed", 4.5f, 0.5f, false));
		actionList.Add(new CatSimpleAnimAction (houseCat, "sleep_end", 0.5f, 0.5f, string.Empty, false, "CatSound_sleep_end_H7", -1 , 0.7f));
		_houseCatTableAction = new CatMultiAction(houseCat, actionList.ToArray());

		// Dependencies
		(_lazyCatWithPranksterAction as CatMultiAction).AddDependedScenarioAction(_pranksterWithLazyCatAction as CatMultiAction);
		(_pranksterWithLazyCatAction as CatMultiAction).AddDependedScenarioAction(_lazyCatWithPranksterAction as CatMultiAction);
		(_lazyCatWithTrendyCatAction as CatMultiAction).AddDependedScenarioAction(_trendyCatWithLazyCatAction as CatMultiAction);
		(_trendyCatWithLazyCatAction as CatMultiAction).AddDependedScenarioAction(_lazyCatWithTrendyCatAction as CatMultiAction);

		// Return actions curcomstance
		foreach (CatControllerNew cat in Cats) {
						// Copying to cc gives each closure its own cat, whatever the compiler's
						// foreach capture rules.
						CatControllerNew cc = cat;
						// Supplies the cat's return action. The house cat gets one only when its y
						// exactly equals minRootY and null otherwise.
						cc.GetRunawayAction = () => {
								if (cc == houseCat)
										return houseCat.transform.position.y == houseCat.minRootY ? _GetReturnAction (cc) : null;		
								return _GetReturnAction (cc);	
						};
				}
	}

	/// <summary>
	/// Queues each FUI key ProgressUtil has not marked completed; Contains prevents duplicates on a
	/// repeat call. The touch handler is attached only if something is pending.
	/// </summary>
	private void _InitCatFUI() {
		if(!ProgressUtil.Instance.IsFUICompleted("cat_w") && !_catFUIList.Contains("cat_w")) {
			_catFUIList.Add("cat_w");
		}

		if(!ProgressUtil.Instance.IsFUICompleted("cat_h") && !_catFUIList.Contains("cat_h")) {
			_catFUIList.Add("cat_h");
		}

		if(_catFUIList.Count > 0)
		{
			Cats[0].MainTouchAction.ActionEvent += _OnCatTouchAction;
		}
	}

	/// <summary>
	/// "Body" completes "cat_h"; "Paw_Up" or "Back" completes "cat_w". Each completion is saved
	/// through ProgressUtil. On the first event after the list empties, the handler unsubscribes
	/// itself.
	/// </summary>
	private void _OnCatTouchAction(CatAction sender, CatActionEventsArgs eventArgs)
	{
		if(_catFUIList.Count > 0) {
			if("Body".Equals(eventArgs.EventName) && _catFUIList.Contains("cat_h")) {
				_catFUIList.Remove("cat_h");
				ProgressUtil.Instance.SetFUICompleted("cat_h", true);
			}
			else if("Paw_Up".Equals(eventArgs.EventName) || "Back".Equals(eventArgs.EventName)) {
				if( _catFUIList.Contains("cat_w")) {
					_catFUIList.Remove("cat_w");
					ProgressUtil.Instance.SetFUICompleted("cat_w", true);
				}
			}

		}
		else
		{
			Cats[0].MainTouchAction.ActionEvent -= _OnCatTouchAction;
		}
	}



	/// <summary>
	/// Returns true only when it actually started a hint animation on the cat. The key is not
	/// removed here and stays pending until a matching touch.
	/// </summary>
	private bool _TryCatFUIAction(CatControllerNew cat) {
		bool result = false;
		if(_catFUIList.Count == 0) {
			return result;
		}
		// Random.value lies in 0..1, so values above 0.5 bail out: roughly half of the ready
		// checks try a hint.
		if(UnityEngine.Random.value > FUI_PROB) {
			return result;
		}


		// The integer Random.Range excludes its upper bound, giving an index from 0 to Count-1.
		string rndFUEKey = _catFUIList[UnityEngine.Random.Range(0, _catFUIList.Count)];
		GameObject goCatDialogPanel = GUIManager.Instance.GetWindow("CatDialog").gameObject;
		
		// A hint runs only while the MainMenu window is active and InterScript is present and not
		// disabled.
		if(goCatDialogPanel != null && NGUITools.GetActive(GUIManager.Instance.GetWindow("MainMenu").gameObject) && InterScript && !InterScript.disabled) {
			// First throws if no FUEDragCat on the panel has a matching fuiKey.
			FUEDragCat fue = goCatDialogPanel.GetComponents<FUEDragCat>().First(x => x.fuiKey.Equals(rndFUEKey));
			CatLoopAnimAction action = new CatLoopAnimAction(cat, fue.catAnimationName, fue.duration, 0.5f, false);
			// "enter" shows the dialog panel pinned to the cat and plays its show animation with
			// localized text; "exit" starts the hide coroutine.
			action.ActionEvent += delegate(CatAction sender, CatActionEventsArgs eventArgs) {
				if ("enter".Equals(eventArgs.EventName))
				{
					NGUITools.SetActive(goCatDialogPanel, true);
					GUIFollow3D follower = goCatDialogPanel.GetComponent<GUIFollow3D>();
					if(follower == null) {
						follower = goCatDialogPanel.AddComponent<GUIFollow3D>();
					}
					follower.enabled = true;
					follower.followPoint = cat.GetComponent<Transform>();
					follower.offset = new Vector3(0, 0, 0);
					goCatDialogPanel.animation.Play(fue.mainAnim.name);
					goCatDialogPanel.GetComponentInChildren<UILabel>().SetLocalizedText(Language.Get(fue.textKey, "FUI_2"));

				}
				else if ("exit".Equals(eventArgs.EventName))
				{
					StartCoroutine(_HideDreamPanel(goCatDialogPanel, fue));
				}
			};
			cat.EnterNewAction(action);
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Plays the hide animation and waits fue.hideDelay scaled seconds (affected by testTimeScale)
	/// before deactivating the panel.
	/// </summary>
	private IEnumerator _HideDreamPanel( GameObject goCatDialogPanel, FUEDragCat fue) {
		goCatDialogPanel.animation.Play(fue.hideAnim.name);
		yield return new WaitForSeconds(fue.hideDelay);
		NGUITools.SetActive(goCatDialogPanel, false);
	}


	/// <summary>
	/// Takes a clew from CatClew's pool, configures its physics and drag limits, and registers it
	/// with the base controller as an interactive object.
	/// </summary>
	private void _CreateInteractiveClew() {
		_interactiveClew = CatClew.GetFreeClew();
		_interactiveClew.rigidbody.mass = 10f;
		_interactiveClew.minY = -2.27f;
		_interactiveClew.dragZ = 7.5f;
		_interactiveClew.interactive = true;


		AddInteractiveObjs(_interactiveClew);
	}

	/// <summary>
	/// After the base handling, a purchased key that names a cat model unlocks that menu cat. If
	/// the cat was hidden, this also resets every cat's scenario.
	/// </summary>
	protected override void _OnCatItemBuy(string key)
	{
		base._OnCatItemBuy(key);
		if (CatCustomizationKit.Instance.CatModelsList.Contains(key))
		{
			var cat = _customizeController.GetMMCatByKey(key);
			Unlock(cat, true);
		}
	}
}
