/*
 * Wraps another action and forwards its lifecycle to it. It completes when the wrapped action
 * completes, or a set delay after a watched action raises an event that passes the optional
 * condition.
 */
using System;
using UnityEngine;

public class WaitAction : CatAction
{
private CatAction _baseAction;
private float _exitTime;
private float _delay;

public WaitAction(CatAction baseAction, CatAction actionToWait, Predicate<CatActionEventsArgs> condition = null, float delay = 0)
: base(baseAction.Cat, baseAction.disableCharController, !baseAction.IsInterruprible())
{
_baseAction = baseAction;
_delay = delay;
// Every matching event restarts the timer, so the latest match sets the exit time.
actionToWait.ActionEvent += new CatActionEventHandler(delegate(CatAction sender, CatActionEventsArgs eventArgs)
{
if (condition == null || condition(eventArgs))
{
_exitTime = Time.time + _delay;
}
});
}

public override void Enter()
{
_baseAction.Enter();
// Reset on Enter, so events raised before Enter are ignored.
_exitTime = float.PositiveInfinity;
}

public override void Update()
{
_baseAction.Update();
}

public override bool IsCompleted()
{
// Example: a matching event at 5.0 with a 0.5 delay completes on the first frame after 5.5.
return (Time.time > _exitTime) || _baseAction.IsCompleted();
}

public override void Exit()
{
_baseAction.Exit();
}
}
