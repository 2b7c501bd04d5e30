/*
 * Adds a crying idle animation with its sound to the base idle actions, leaving the rest of the
 * cat's behaviour unchanged.
 */
using System.Collections.Generic;

public class GameHouseCat : GameCatController
{
	protected override List<CatAction> _InitIdleActions(CatControllerNew cat)
	{
		List<CatAction> res = base._InitIdleActions(cat);
		var action = new CatSimpleAnimAction(cat, "cry", 0.5F, 0.5F, string.Empty, false, "CatSound_cry", -1f, 0.7f, false, null, true);
		res.Add(action);
		return res;
	}
}
