/// <summary>
/// Lets handlers subscribe to and unsubscribe from a generator's base events.
/// </summary>
public interface IBaseEventGenerator {
	void SubscribeEventHandler(BaseEventHandler beh);
	
	void UnsubscribeEventHandler(BaseEventHandler beh);
}
