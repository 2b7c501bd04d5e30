/*
 * Dance built from three animations named after the dance, for the start, loop and end, passed as
 * the action list to the CatMultiAction base.
 */
using UnityEngine;

public class CatDanceAction : CatMultiAction
{
    private string _danceName;

    private float _loopAnimTime;

    public CatDanceAction(CatControllerNew cat, string danceName, float loopAnimTime) : base(cat)
    {
        _danceName = danceName;
        _loopAnimTime = loopAnimTime;
    }

    public override void Enter()
    {
        // Built only on the first Enter and reused by later ones.
        if (_actions == null)
        {            
            var startAction = new CatSimpleAnimAction(Cat, _danceName + "_start", 0.5f, 0.5f);
            var loopAction = new CatLoopAnimAction(Cat, _danceName + "_loop", _loopAnimTime, 0.5f);
            var endAction = new CatSimpleAnimAction(Cat, _danceName + "_end", 0.5f, 0.5f);
            _actions = new CatAction[] { startAction, loopAction, endAction };
        }

        base.Enter();
    }
}
