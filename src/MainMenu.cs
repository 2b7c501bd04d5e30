/// <summary>
/// The main menu window, registered with GUIManager under "MainMenu".
/// </summary>
public class MainMenu : PanelBase
{
}
