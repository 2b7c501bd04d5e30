/*
 * Drives one cat in the room game on top of its CatControllerNew. While running, MoveToBasket
 * builds a basket-approach action once from the overridable jump and sleep factories and re-enters
 * it whenever it is not current. While idle, PlayRandomAnimation picks a random idle action or,
 * now and then, a dream action that shows a panel with a random item the player can buy.
 * Subclasses change the jump, sleep and idle lists through the protected factories, and
 * RoomCatsController calls the idle and basket methods every physics step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameCatController : MonoBehaviour
{
	public const string JUMP_ANIMATION_NAME = "jump";
	public const string SLEEP_ANIMATION_NAME = "sleep_bed";

	private const float WALK_SPEED_FACTOR = 1.25f;

	public string catKey;
	public CatControllerNew catController;
	public CharacterController CharController;
	public string stayAnimationName;
	public Transform[] wayPoints;
	public Transform[] specWayPoints;

	public GameCatController PursuedCat { get; set; }
	public bool BasketAchieved { get; private set; }

	private CatAction[] _gameIdleActions;
	private CatMoveToBasketAction _moveToBasketAction;

	private CatAction _dreamAction;

	public virtual void OnGameStart()
	{
		catController.EnableMovColliders(true);
	}

	public virtual void OnGameStop()
	{
		catController.EnableMovColliders(false);
	}

	/// <summary>
	/// When a CatTableDoor exists in the scene, the special route replaces the normal waypoints
	/// before any basket action is built.
	/// </summary>
	protected virtual void Awake()
	{
		CatTableDoor table = FindObjectOfType(typeof(CatTableDoor)) as CatTableDoor;
		if (table)
		{
			wayPoints = specWayPoints;
		}
	}

	public bool IsBasketAchieved()
	{
		// The basket counts as reached once the basket action reaches its Jump stage, and while the cat sleeps there.
		return (_moveToBasketAction != null) && (_moveToBasketAction.CurrentBasketStageCode() >= BasketStageCode.Jump);
	}

	public void ResetBasketStage()
	{
		CharController.collider.enabled = false;
		catController.EnterIdleAction();
		catController.transform.localPosition = transform.localPosition;
		catController.transform.localRotation = transform.localRotation;
	}

	public void MoveToBasket(CatBed catBed, bool isRun)
	{
		// Built once and reused, so the bed and waypoints from the first call stay in effect for
		// all later calls.
		if (_moveToBasketAction == null)
		{
			CatAction jumpAction = _GetJumpAction();
			CatAction sleepAction = _GetSleepAction();

			_moveToBasketAction = new CatMoveToBasketAction(this, catBed, wayPoints, jumpAction, sleepAction, WALK_SPEED_FACTOR);
		}

		// Re-entered only when it is not current, so calling this every physics step does not
		// restart the approach.
		if (!catController.IsActionActive(_moveToBasketAction))
		{
			catController.EnterNewAction(_moveToBasketAction);
		}
	}

	public void StopMoveToBasket()
	{
		// Interrupts only the basket action; any other running action is left alone.
		if (_moveToBasketAction != null && catController.IsActionActive(_moveToBasketAction))
		{
			catController.EnterIdleAction();
		}
	}

	public bool PlayRandomAnimation()
	{
		// Nothing starts until the cat has idled for more than 2 seconds.
		if (catController.idleTimer > 2f)
		{
			// Building the idle list also creates _dreamAction, so this has to happen before the
			// dream branch can use it.
			if (_gameIdleActions == null)
			{
				_gameIdleActions = _InitIdleActions(catController).ToArray();
			}
			// One cat dreams at a time: DreamerCat is taken on the dream's enter event and cleared
			// after the panel fades out. Otherwise each pick has a 15% chance of dreaming.
			if (RoomCatsController.CurrentR.DreamerCat == null && !RoomCatsController.CurrentR.disableDreaming && UnityEngine.Random.value < 0.15f)
			{
				catController.EnterNewAction(_dreamAction);
			}
			else
			{
				// Random.Range with ints excludes the upper bound, so every index is equally
				// likely.
				catController.EnterNewAction(_gameIdleActions[UnityEngine.Random.Range(0, _gameIdleActions.Length)]);
			}
			return true;
		}
		return false;
	}

	protected virtual CatAction _GetJumpAction()
	{
		return new CatSimpleAnimAction(catController, JUMP_ANIMATION_NAME, 0.5F, 0.5F);
	}

	protected virtual CatAction _GetSleepAction()
	{
		// Infinite duration keeps the cat asleep until another action replaces it.
		return new CatLoopAnimAction(catController, SLEEP_ANIMATION_NAME, float.PositiveInfinity, 0.5f, false, "cat_purr_loop", -1f, 0.7f, true);
	}

	protected virtual List<CatAction> _InitIdleActions(CatControllerNew cat)
	{
		var dreamWindow = GUIManager.Instance.GetWindow("DreamPanel");
		GameObject goDreamPanel = dreamWindow != null ? dreamWindow.gameObject : null;
		_dreamAction = new CatLoopAnimAction(catController, CatTouchAnimations.Idle, 2.5f);
		// Without the panel, the dream still plays as a plain idle loop with no handler.
		if (goDreamPanel != null)
			_dreamAction.ActionEvent +=
				(sender, eventArgs) =>
					{
						if ("enter".Equals(eventArgs.EventName))
						{
							RoomCatsController.CurrentR.DreamerCat = this;

							NGUITools.SetActive(goDreamPanel, true);
							GUIFollow3D followComponent = goDreamPanel.GetComponent<GUIFollow3D>();
							if (followComponent == null)
								followComponent = goDreamPanel.gameObject.AddComponent<GUIFollow3D>();
							followComponent.offset =
								new Vector2(CharController.transform.position.x + 1,
								            CharController.transform.position.y + 2.7f);

							goDreamPanel.GetComponent<UIPanel>().alpha = 0.1f;
							goDreamPanel.animation.Play("NGUIFadeIn");

							// An item the player cannot yet select is preferred, so the dream
							// offers something to buy; when every item is selectable, any item is
							// shown.
							List<CatItem> accessories = new List<CatItem>(CatCustomizationKit.Instance.GetCatItemsByType<CatAccessory>());
							accessories.AddRange(CatCustomizationKit.Instance.GetCatItemsByType<CatSkin>());
							accessories.AddRange(CatCustomizationKit.Instance.GetCatItemsByType<CatModel>());
							var lockedAccessories = accessories.FindAll(x => !x.Selectable());
							CatItem dreamItem = lockedAccessories.Count > 0
								? lockedAccessories[UnityEngine.Random.Range(0, lockedAccessories.Count)]
								: accessories[UnityEngine.Random.Range(0, accessories.Count)];

							UISprite accessoryIcon =
								goDreamPanel.transform.Find("SpriteCloud/Scale/SpriteItem").GetComponent<UISprite>();
							accessoryIcon.spriteName = dreamItem.GetSpriteName();
							accessoryIcon.MakePixelPerfect();
							
							ButtonBase buttonBuyNow = goDreamPanel.transform.Find("SpriteCloud").GetComponent<ButtonBase>();
							_InitBuyNowWindow(buttonBuyNow, dreamItem);
						}
						else if ("exit".Equals(eventArgs.EventName))
						{
							StartCoroutine(_HideDreamPanel(goDreamPanel, 0.6f));
						}
					};

		// The list holds the cat's talk actions plus one action for each AnimationInfoComponent on
		// it; subclasses append their own after calling this.
		List<CatAction> idleActions = new List<CatAction>(5);
		idleActions.AddRange(cat.GetAllTalkActions());
		AnimationInfoComponent[] animationInfoComponents = cat.GetComponents<AnimationInfoComponent>();
		foreach (AnimationInfoComponent infoComponent in animationInfoComponents)
		{
			idleActions.Add(new CatAdvancedAnimAction(cat, infoComponent));
		}

		return idleActions;
	}

	private void _InitBuyNowWindow(ButtonBase buttonBuyNow, CatItem item)
	{
		// Clearing first leaves a single purchase handler, bound to this dream's item.
		buttonBuyNow.ClearButtonAction();
		buttonBuyNow.ButtonAction += (sender, e) =>
		{
			// Clicks are ignored while MovableObjectScript.timescale is 1 or dreaming is disabled.
			if(MovableObjectScript.timescale == 1f || RoomCatsController.CurrentR.disableDreaming)
				return;
			
			PopupDialog buyNowPopup = PopupDialog.GetInstance("GUI/Popups/BuyPopupDialog");
			Action<bool> actionOnGemsEnough = res =>
				{
					// Runs when the popup reports its outcome; only a true result unlocks and
					// applies the item, then saves and syncs progress.
					if (res)
					{
						item.Unlock();
						// Skins and accessories are applied only when their selection succeeds; a
						// newly selectable model needs the cats rebuilt instead.
						if (item is CatSkin &&
						    CatCustomizationKit.Instance.SelectCatSkin(catController.Customizer.catModelKey, item.NameKey))
						{
							catController.Customizer.ChangeSkin(item.NameKey);
						}
						if (item is CatAccessory &&
						    CatCustomizationKit.Instance.SelectCatAccessory(catController.Customizer.catModelKey, item.NameKey))
						{
							catController.Customizer.ChangeAccessory(item.NameKey);
						}
						if (item is CatModel && item.Selectable())
						{
							RoomCatsController.CurrentR.RecreateCats();
						}
						ProgressUtil.Instance.CurrentPlayer.Save();
						ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");
					}
				};
			// The text key defaults to the accessory one and is replaced for skins and models.
			string jsonKey = "buy_now.acc";
			if (item is CatSkin) jsonKey = "buy_now.skin";
			if (item is CatModel) jsonKey = "buy_now.cat";
			string desc = string.Format(Language.Get(jsonKey, "Customization"), item.GetLocalizedName());
			Discount itemDiscount = DiscountCollection.Instance.GetDiscountForItem(item);
			var goEditorWindow = GUIManager.Instance.GetWindow("EditorSystem").gameObject;
			// An item that is already selectable is offered at a cost of 0.
			buyNowPopup.Init(actionOnGemsEnough, desc, string.Empty, string.Empty, string.Empty, item.Selectable() ? 0 : item.GetInternalCost(), new[] { goEditorWindow },
			                 string.Format("unlock_{0}", item.NameKey), string.Empty, itemDiscount);
			catController.EnterIdleAction();
			GUIManager.Instance.HidePanel(goEditorWindow);
		};
	}

	private IEnumerator _HideDreamPanel(GameObject goDreamPanel, float waitForSeconds)
	{
		// Fades out, waits for the fade, then hides the panel and frees the dream slot so another
		// cat may dream.
		goDreamPanel.animation.Play("NGUIFadeOut");
		yield return new WaitForSeconds(waitForSeconds);
		NGUITools.SetActive(goDreamPanel, false);
		RoomCatsController.CurrentR.DreamerCat = null;
	}
}
