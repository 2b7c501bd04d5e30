/// <summary>
/// Arguments of ButtonBase.ButtonAction. ButtonBase raises the action with null.
/// </summary>
public class ButtonEventsArgs : BaseEventsArgs
{
}
