/*
 * Runs a list of child actions one after another, moving on to the next inside IsCompleted.
 * Interrupting it interrupts the current child and marks this action and each registered dependent
 * multi-action as interrupted. At its next IsCompleted, each marked action stops at its current
 * child if that child is interruptible. Enter restarts at the first child and clears the mark.
 */
#region

using System.Collections.Generic;

#endregion
/// <summary>
/// Действие, которое выполняет набор действий по очереди; прерывание сценария прерывает и зависимые от него действия
/// </summary>
public partial class CatMultiAction : CatAction
{
    /// <summary>
    /// Must be set before Enter or any other call, since GetCurrent reads its Length.
    /// </summary>
    protected CatAction[] _actions;
    private int _currentIndex;

    private List<CatMultiAction> _scenarioMultiActions;
    private bool _scenarionInerrupted;

    /// <summary>
    /// actions may stay null for a subclass that builds them on Enter.
    /// </summary>
    public CatMultiAction(CatControllerNew cat, CatAction[] actions = null, bool notInterruptible = false)
        : base(cat, false, notInterruptible)
    {
        _actions = actions;
        _scenarioMultiActions = new List<CatMultiAction>();
    }

    public CatAction GetCurrent()
    {
        return _currentIndex < _actions.Length ? _actions[_currentIndex] : null;
    }

    /// <summary>
    /// Advances the index even past the end; from then on GetCurrent returns null and IsCompleted
    /// returns true.
    /// </summary>
    public CatAction GetNext()
    {
        _currentIndex++;
        return GetCurrent();
    }

    #region Overrides of CatAction

    public override void Enter()
    {
        base.Enter();

        _currentIndex = 0;
        CatAction current = GetCurrent();
        if (current != null)
        {
            current.Enter();
        }
        _scenarionInerrupted = false;
    }

    public override void Update()
    {
        CatAction current = GetCurrent();
        if (current != null)
        {
            current.Update();
        }
    }

    public override bool IsCompleted()
    {
        CatAction current = GetCurrent();
        if (current == null)
        {
            return true;
        }

        // A finished child is exited and the next one entered in this same call; the result is
        // true only once the last child has finished.
        if (current.IsCompleted())
        {
            current.Exit();

            CatAction next = GetNext();
            if (next == null)
            {
                return true;
            }
            next.Enter();
        }
        else if (_scenarionInerrupted && current.IsInterruprible())
        {
            current.Interrupt();
            current.Exit();
            return true;
        }
        return false;
    }

    public override bool IsInterruprible()
    {
        CatAction current = GetCurrent();
        // Interruptibility follows the current child and falls back to the base rule once the list
        // is done.
        return current != null ? current.IsInterruprible() : base.IsInterruprible();
    }

    public override void Interrupt()
    {
        CatAction current = GetCurrent();
        if (current != null)
        {
            current.Interrupt();
        }

        if (!_scenarionInerrupted)
        {
            _OnScenarioInterrupted();
        }
    }

    public override void Exit()
    {
        base.Exit();
        CatAction current = GetCurrent();
        if (current != null)
        {
            current.Exit();
        }
    }
    #endregion

    public void AddDependedScenarioAction(CatMultiAction ma)
    {
        _scenarioMultiActions.Add(ma);
    }

    private void _OnScenarioInterrupted()
    {
        _scenarionInerrupted = true;
        // Dependents get only the flag, not Interrupt, so their current children are stopped by
        // their own IsCompleted.
        _scenarioMultiActions.ForEach(x => x._scenarionInerrupted = true);
    }
}
