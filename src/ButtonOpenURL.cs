/// <summary>
/// Opens url in the browser on click.
/// </summary>
public class ButtonOpenURL : ButtonBase
{
    public string url;

    protected override void Act()
    {
        base.Act();

        ApplicationUtil.OpenURL(url);
    }
}
