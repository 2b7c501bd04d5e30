using UnityEngine;

/// <summary>
/// Completes its stage on an event of an IBaseEventGenerator: any event when no name is given,
/// else only the event with that name. IsComplete, when set, must also return true.
/// </summary>
public class FUIActionSimple : FUIAction
{
    private IBaseEventGenerator _eventGenerator;
    private string _eventName;

    public CheckCompleteSimple IsComplete;

    public FUIActionSimple(GameObject gameObject, IBaseEventGenerator eventGenerator, string eventName = null)
    {
        this.gameObject = gameObject;
        _eventGenerator = eventGenerator;
        _eventName = eventName;
    }

    public override void Init()
    {
        _eventGenerator.SubscribeEventHandler(OnEvent);
    }

    public override void Destroy()
    {
        _eventGenerator.UnsubscribeEventHandler(OnEvent);
    }

    public void OnEvent(object sender, BaseEventsArgs e)
    {
        // Some generators raise their event with null args; those carry no name.
        if (!string.IsNullOrEmpty(_eventName) && (e == null || !_eventName.Equals(e.EventName)))
        {
            return;
        }

        if (IsComplete == null || IsComplete(sender, e))
        {
            stage.OnComplete();
        }
    }
}
