using UnityEngine;

/// <summary>
/// A tutorial: its stages run one after another, each until its action completes. When the last
/// one completes, the tutorial is recorded as completed: for its level when Lvl is set, else by
/// Name.
/// </summary>
public class FUI
{
    private FUIStage[] _stages;
    private int _currentStage = -1;

    public string Name { get; set; }
    public Level Lvl { get; set; }
    public bool IsCompleted { get; private set; }

    public FUI(FUIStage[] stages)
    {
        _stages = stages;
        Lvl = Level.EMPTY;
    }

    public void Init()
    {
        _currentStage = 0;
        _stages[_currentStage].EnterStage(this);
    }

    public void NextStage()
    {
        // A stage with withoutExit keeps its action after the tutorial has moved on, so a late
        // completion may arrive when no stage is running.
        if (!_IsStageRunning())
        {
            return;
        }

        _stages[_currentStage].ExitStage();
        _currentStage++;

        if (_currentStage < _stages.Length)
        {
            _stages[_currentStage].EnterStage(this);
        }
        else
        {
            _Complete();
        }
    }

    /// <summary>
    /// Leaves the running stage, if any. The tutorial is not recorded as completed.
    /// </summary>
    public void Destroy()
    {
        if (_IsStageRunning())
        {
            FUIStage stage = _stages[_currentStage];
            _currentStage = -1;
            stage.ExitStage();
        }
    }

    private bool _IsStageRunning()
    {
        return _currentStage >= 0 && _currentStage < _stages.Length;
    }

    private void _Complete()
    {
        IsCompleted = true;

        if (Lvl.IsEmpty)
        {
            ProgressUtil.Instance.SetFUICompleted(Name, true);
        }
        else
        {
            ProgressUtil.Instance.SetLevelFUICompleted(Lvl, true);
        }
    }
}
