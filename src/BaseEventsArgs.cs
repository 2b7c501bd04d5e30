using System;

/// <summary>
/// Event arguments that carry only the name of the event.
/// </summary>
public class BaseEventsArgs : EventArgs
{
    public BaseEventsArgs()
    {
    }

    public BaseEventsArgs(string eventName)
    {
        EventName = eventName;
    }

    public string EventName { get; private set; }
}
