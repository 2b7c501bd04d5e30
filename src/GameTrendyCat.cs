/*
 * Adds a sad idle animation with the crying sound and gives the trendy cat a jump with its own
 * sound; the rest comes from the base cat.
 */
using System.Collections.Generic;

public class GameTrendyCat : GameCatController
{
	protected override List<CatAction> _InitIdleActions(CatControllerNew cat)
	{
		var res = base._InitIdleActions(cat);
		var action = new CatSimpleAnimAction(cat, "sad", 0.5F, 0.5F, string.Empty, false, "CatSound_cry", -1f, 0.7f, false, null, true);
		res.Add(action);
		return res;
	}

	protected override CatAction _GetJumpAction()
	{
		return new CatSimpleAnimAction(catController, JUMP_ANIMATION_NAME, 0.5F, 0.5F, string.Empty, false, "CatSound_sleep_start_T5", -1f, 0.7f, false, null, true);
	}
}
