/*
 * Cat state driven by delegates that are bound to an AnimationInfoComponent's OnEnter, OnUpdate,
 * OnExit and OnInterrupt handlers. A non-interruptible state runs its interrupt handler but stays
 * active.
 */
using System;
using UnityEngine;

public class CustomCatState : CatState
{
    protected Action<CatController> _onEnter;
    protected Action<CatController> _onUpdate;
    protected Action<CatController> _onInterrupt;
    protected Action<CatController> _onExit;

    private bool _notInterruptible;
    protected AnimationInfoComponent _rac;

    public CustomCatState(CatController cat, AnimationInfoComponent rac, bool notInterruptible = false) : base(cat)
    {
        _rac = rac;
        // Without a component all delegates stay null, so each phase does nothing beyond Exit's
        // base reset.
        if (_rac)
        {
            _onEnter += _rac.OnEnter;
            _onUpdate += _rac.OnUpdate;
            _onExit += _rac.OnExit;
            _onInterrupt += _rac.OnInterrupt;
        }
        _notInterruptible = notInterruptible;
    }

    public override void Enter()
    {
        if (_onEnter != null)
        {
            _onEnter(Cat);
        }
    }

    public override void Update()
    {
        if (_onUpdate != null) _onUpdate(Cat);
    }

    public override void Exit()
    {
        if (_onExit != null) _onExit(Cat);
        // Handlers run before the base resets the controller's current state.
        base.Exit();
    }

    public override void Interrupt()
    {
        if (_onInterrupt != null) _onInterrupt(Cat);
        // When interruptible, Exit runs right after the interrupt handler.
        if (!_notInterruptible) Exit();
    }

    public bool IsInterruptible()
    {
        return !_notInterruptible;
    }
}
