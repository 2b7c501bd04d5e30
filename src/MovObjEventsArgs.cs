/// <summary>
/// Event arguments of a movable object's event; the event is named.
/// </summary>
public class MovObjEventsArgs : BaseEventsArgs
{
	public MovObjEventsArgs()
	{
	}

	public MovObjEventsArgs(string eventName) : base(eventName)
	{
	}
}
