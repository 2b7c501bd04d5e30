/// <summary>
/// Event arguments of an inventory item's event, named after the specified action.
/// </summary>
public class DragEventsArgs : BaseEventsArgs
{
	public DragEventsArgs()
	{
	}

	public DragEventsArgs(string eventName) : base(eventName)
	{
	}
}
