/*
 * Supplies the web player Facebook component, obtained from the component factory, as this
 * loader's implementation.
 */
using static FB;
using Facebook;
using UnityEngine;

public class WebPlayerFacebookLoader : CompiledFacebookLoader {

	protected override IFacebook fb {
		get { return FBComponentFactory.GetComponent<WebPlayerFacebook>(); }
	}
}
