/*
 * Sends the lazy cat to its own sleep spot on the bed: its jump action targets that spot, its
 * sleep loop has its own sound, and a door-scratching animation joins its idle actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLazyCat : GameCatController
{
	private Transform _avatarTransform;
	private Transform _sleepTransform;

	protected override void Awake()
	{
		base.Awake();
		// Read in Awake, so the spot is known before the first basket action asks for the jump.
		_sleepTransform = CatBed.Instance.LazyCatSleepPosition;
	}

	protected override CatAction _GetJumpAction()
	{
		return new LazyJumpSpecial(catController, JUMP_ANIMATION_NAME, _sleepTransform.position, 0.5F, 0.5F);
	}

	protected override CatAction _GetSleepAction()
	{
		return new CatLoopAnimAction(catController, SLEEP_ANIMATION_NAME, Mathf.Infinity, 0.5f, false, "CatSound_sleep", -1f, 0.15f, true);
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		Component cat = hit.gameObject.GetComponentInChildren<CatTableDoor>();
		// When the cat hits an object with a CatTableDoor below it, the cat takes on that object's
		// rotation.
		if(cat)
		{
			transform.rotation = hit.gameObject.transform.rotation;
		}
	}

	protected override List<CatAction> _InitIdleActions(CatControllerNew cat)
	{
		List<CatAction> res = base._InitIdleActions(cat);
		var action = new CatSimpleAnimAction(cat, "scrape_door", 0.5F, 0.5F, "LazyCatScrapeDoor", false, "CatSound_scrape_L3", 0.5f, 0.5f, false, null, true);
		res.Add(action);
		return res;
	}
}
