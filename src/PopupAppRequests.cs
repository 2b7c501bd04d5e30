/*
 * Sets the buttons' showObjects, shows the panel through the base Init, then fills the requests
 * view. The view is passed null as its first argument.
 */
using UnityEngine;

public class PopupAppRequests : PopupWindow
{
    public AppRequestsView appReqView;
    
    public void InitAppRequestsMenu(AppRequest[] appRequests, params GameObject[] showObjects)
    {
        Init(showObjects);
        appReqView.InitAppRequestsMenu(null, appRequests);
    }

	public override void Init(params GameObject[] showObjects)
	{
		SetButtonsCallback(showObjects);
		base.Init(showObjects);
	}
}
