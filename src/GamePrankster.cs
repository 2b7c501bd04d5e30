/*
 * Gives the prankster its own jump animation and sound, and adds a ball-throwing idle action.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePrankster : GameCatController
{
	public string pranksterJumpAnimation = "PranksterJump";

	protected override void Awake()
	{
		// Replaces the base Awake instead of calling it. With a CatTableDoor present, it also
		// switches to the special jump animation, which the jump action reads when it is first
		// built.
		CatTableDoor table = FindObjectOfType(typeof(CatTableDoor)) as CatTableDoor;
		if (table)
		{
			wayPoints = specWayPoints;
			pranksterJumpAnimation = "PranksterJumpSpec2";
		}
	}

	protected override CatAction _GetJumpAction()
	{
		string animName = pranksterJumpAnimation;
		return new CatSimpleAnimAction(catController, JUMP_ANIMATION_NAME, 0.5F, 0.5F, animName, false, "CatSound_jump_P3", 1.67F, 0.7f, false, null, true);
	}

	protected override List<CatAction> _InitIdleActions(CatControllerNew cat)
	{
		var idleActions = base._InitIdleActions(cat);
		var throwBallAction = new ThrowBallAction(cat, "throw_ball_door", "PranksterThrowBallDoorBU");
		idleActions.Add(throwBallAction);
		return idleActions;
	}
}
