/*
 * Runs the room scene's cats. Awake registers the controller as both CurrentR and the base
 * Current, then fills the four named slots through RecreateCats, which spawns a customized model
 * for each unlocked cat. Each physics step with the run disabled, cats play idle animations when
 * timescale is 0 and drop their basket approach otherwise. With the run enabled, every cat moves
 * to the bed. Purchase and customization events rebuild and restyle the cats through subscribed
 * callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RoomCatsController: BaseSceneCatsController, IBaseEventGenerator
{
	public static RoomCatsController CurrentR { get; private set; }

	public CharacterController characterController;
	private CatBed _catBed;

	public bool disableDreaming = false;
	public int testMask = 0;

	public GameCatController LazyCat { get; private set; }
	public GameCatController PranksterCat { get; private set; }
	public GameCatController TrendyCat { get; private set; }
	public GameCatController HouseCat { get; private set; }

	public GameCatController DreamerCat { get; set; }

	private List<GameCatController> _cats;

	private bool _isRun;
	public bool IsRun
	{
		get
		{
			return _isRun;
		}
		set
		{
			// ActionKittenRun fires every time true is assigned, even when the value was already
			// true.
			_isRun = value;
			if(_isRun && ActionKittenRun != null)
			{
				ActionKittenRun(this, null);
			}
		}
	}

	public Transform MainCatTransform
	{
		get { return LazyCat ? LazyCat.transform : characterController.transform; }
	}

	public event BaseEventHandler ActionKittenRun;

	private bool _catRunEnabled;
	public bool CatRunEnabled
	{
		get
		{
			return _catRunEnabled;
		}

		set
		{
			if(_catRunEnabled != value)
			{
				_catRunEnabled = value;
			}
		}
	}

	private void Awake()
	{
		// Both static references are set first, because the subscriptions below go through
		// Current.
		CurrentR = this;
		BaseSceneCatsController.Current = this;
		_cats = new List<GameCatController>(FindObjectsOfType<GameCatController>());
		// Placeholders only mark where and how models are spawned, so their colliders start
		// disabled.
		_cats.ForEach(x => x.GetComponent<CharacterController>().collider.enabled = false);
		RecreateCats();
		_catBed = CatBed.Instance;

		Current.Subscribe(BaseSceneCatsController.BUY_ITEM_ACTION_KEY, RecreateCats);
		Current.Subscribe(BaseSceneCatsController.BUY_ITEM_ACTION_KEY, _RecustomizeCats);
		Current.Subscribe(BaseSceneCatsController.UPDATE_CUSTOMIZATION, _RecustomizeCats);
	}

	private void FixedUpdate()
	{
		if(!_catRunEnabled)
		{
			// A disabled run always clears IsRun; setting it to false raises no event.
			if(IsRun) IsRun = false;
			if(MovableObjectScript.timescale == 0)
			{
				ActAllCats(x => x.PlayRandomAnimation());
			}
			else
			{
				ActAllCats(x => x.StopMoveToBasket());
			}
		}
		else
		{
			// While timescale is 1, the main character's rigidbody is stopped once it is past x =
			// 0.
			if(MovableObjectScript.timescale == 1)
			{
				if(characterController.transform.position.x > 0)
				{
					characterController.rigidbody.velocity = Vector3.zero;
				}
			}
			ActAllCats(x => x.MoveToBasket(_catBed, IsRun));
		}
	}

	private void ActAllCats(Action<GameCatController> action)
	{
		// Fixed order: Lazy, Prankster, Trendy, House. Empty or destroyed slots fail Unity's
		// object truth test and are skipped.
		if (LazyCat)
			action.Invoke(LazyCat);
		if (PranksterCat)
			action.Invoke(PranksterCat);
		if (TrendyCat)
			action.Invoke(TrendyCat);
		if (HouseCat)
			action.Invoke(HouseCat);
	}

	private void OnGameStop()
	{
		CatRunEnabled = false;

		ActAllCats(x => x.ResetBasketStage());
	}

public void SubscribeEventHandler(BaseEventHandler beh)
{
	this.ActionKittenRun += beh;
}

public void UnsubscribeEventHandler(BaseEventHandler beh)
{
	this.ActionKittenRun -= beh;
}

public bool CheckIfTargetAchieved(Transform basketTransform, float distanceCriteria)
{
	return LazyCat.IsBasketAchieved();
}

	public void RecreateCats()
	{
		// Only empty slots are filled, so this can run after every purchase and only adds newly
		// unlocked cats. Each cat then pursues the nearest existing cat before it in that order.
		if (!LazyCat)
			LazyCat = _CreateCat("lazy_cat", null);
		if (!PranksterCat)
			PranksterCat = _CreateCat("prankster", null);
		if (PranksterCat)
			PranksterCat.PursuedCat = LazyCat;
		if (!TrendyCat)
			TrendyCat = _CreateCat("trendy_cat", null);
		if (TrendyCat)
			TrendyCat.PursuedCat = PranksterCat ?? LazyCat;
		if (!HouseCat)
			HouseCat = _CreateCat("house_cat", null);
		if (HouseCat)
			HouseCat.PursuedCat = TrendyCat ?? PranksterCat ?? LazyCat;
	}

	private void _RecustomizeCats()
	{
		ActAllCats(x => x.catController.Customizer.CustomizeByPrefs());
	}

	private void _CreateCats()
	{
		LazyCat = _CreateCat("lazy_cat", null);
		PranksterCat = _CreateCat("prankster", LazyCat);
		TrendyCat = _CreateCat("trendy_cat", PranksterCat ?? LazyCat);
		HouseCat = _CreateCat("house_cat", TrendyCat ?? PranksterCat ?? LazyCat);
	}

	private GameCatController _CreateCat(string catKey, GameCatController catAhead)
	{
		GameCatController cat = _cats.Find(x => x.catKey.Equals(catKey));
		CatModel catModel = CatCustomizationKit.Instance.GetCatModelFixed(catKey);
		// A cat is spawned when its bit in testMask, indexed by its place in CatModelsList, is
		// set, or when its model is selectable. Example: testMask 5 (binary 101) forces indices 0
		// and 2.
		if ((testMask & (1 << CatCustomizationKit.Instance.CatModelsList.IndexOf(catKey))) > 0 //test mask is applied
		    || catModel.Selectable())
		{
			NGUITools.SetActive(cat.gameObject, true);
			// Loads the prefab named "cc_" plus the model id from Resources and puts it where the
			// placeholder is, at 0.75 scale.
			var newCat = Instantiate(Resources.Load<GameObject>("cc_" + catModel.ModelId)) as GameObject;
			newCat.transform.parent = transform;
			newCat.transform.localPosition = cat.transform.localPosition;
			newCat.transform.localScale = Vector3.one * 0.75f;
			newCat.transform.localRotation = cat.transform.localRotation;
			newCat.name = catModel.ModelId;
			var res = newCat.GetComponent<CatCustomizer>();
			res.CustomizeByPrefs();
			// The placeholder stays the slot's GameCatController and drives the new model through
			// catController.
			cat.catController = newCat.GetComponent<CatControllerNew>();
			cat.PursuedCat = catAhead;

			return cat;
		}
		else
		{
			// A locked cat's placeholder is hidden and its slot left empty.
			NGUITools.SetActive(cat.gameObject, false);

			return null;
		}
	}
}
