/*
 * A single named state in the cat's touch state machine. It forwards Enter, Update, IsCompleted
 * and Exit to an optional child action. It also holds a release flag and an ordered list of
 * transition functions that return the next state's name, or null to stay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CatTouchAction : CatAction
{
    /// <summary>
    /// These names are matched by CatTouchComplexAction when it looks up the next state.
    /// </summary>
    public const string TOUCH_IDLE = "Idle";
    public const string TOUCH_PAW_RIGHT = "Paw_Right";
    public const string TOUCH_PAW_UP = "Paw_Up";
    public const string TOUCH_TAIL = "Tail";
    public const string TOUCH_BACK = "Back";
    public const string TOUCH_PAW_STAND = "Paw_Stand";
    public const string TOUCH_BODY = "Body";

    private bool _released;

    private List<Func<CatTouchComplexAction, string>> _transitions = new List<Func<CatTouchComplexAction, string>>();

    public CatTouchAction(CatControllerNew cat, string name, CatAction childAction, Transform attachPoint, TouchMoveType move)
        : base(cat)
    {
        this.Name = name;
        this.ChildAction = childAction;
        this.AttachPoint = attachPoint;
        this.Move = move;

        // Added in the base constructor, so for every state the completion check runs before any
        // transition a subclass or owner adds later.
        AddNewTransition(delegate(CatTouchComplexAction ctca)
        {
            if (IsCompleted())
            {
                return TOUCH_IDLE;
            }
            return null;
        });
    }

    public CatTouchComplexAction ComplexAction
    {
        get;
        set;
    }

    public CatTouchAction PrevTouchAction
    {
        get;
        set;
    }

    public string Name
    {
        get;
        private set;
    }

    public Transform AttachPoint
    {
        get;
        protected set;
    }

    public TouchMoveType Move
    {
        get;
        private set;
    }

    public CatAction ChildAction
    {
        get;
        set;
    }

    public override void Enter()
    {
        _released = false;
        if (ChildAction != null)
            ChildAction.Enter();
    }

    public override void Update()
    {
        if (ChildAction != null)
            ChildAction.Update();
    }

    public override bool IsCompleted()
    {
        // Idle completes only on release, even though it runs a looping child animation.
        if (Name.Equals(TOUCH_IDLE))
        {
            return _released;
        }
        // Other states finish with their child; a state without a child finishes on release.
        return (ChildAction != null) ? ChildAction.IsCompleted() : _released;
    }

    public override void Exit()
    {
        if (ChildAction != null)
            ChildAction.Exit();
    }

    public virtual void Release()
    {
        _released = true;
    }

    public void AddNewTransition(Func<CatTouchComplexAction, string> transition)
    {
        _transitions.Add(transition);
    }

    /// <summary>
    /// Transitions are tried in the order they were added, and the first non-null name wins.
    /// </summary>
    public string CheckForTransitions(CatTouchComplexAction ctca)
    {
        foreach (var transition in _transitions)
        {
            string newStateName = transition(ctca);
            if (newStateName != null)
            {
                return newStateName;
            }
        }
        return null;
    }
}
