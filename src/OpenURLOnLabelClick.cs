/*
 * On click, finds the link under the last UI hit on this object's label and opens it.
 */
using System;
using UnityEngine;

public class OpenURLOnLabelClick : MonoBehaviour {

    private const string PRIVACY_URL = "privacy";

	void OnClick () 
	{
        Debug.Log("Open URL On Label Click " + Time.time);
        
        UILabel label = gameObject.GetComponent<UILabel>();
        if (label != null)
        {
            string url = label.GetUrlAtPosition(UICamera.lastHit.point);

            // Clicking plain text gives no URL, and nothing opens.
            if(!string.IsNullOrEmpty(url))
            {
                // The exact link text "privacy" is a relative path, joined to ArenaConnect's base
                // URL. Any other URL goes through ApplicationUtil.
                if (PRIVACY_URL.Equals(url))
                {
                    Application.OpenURL(ArenaConnect.Instance.BaseURL + PRIVACY_URL);
                }
                else
                {
                    ApplicationUtil.OpenURL(url);
                }
            }
        }
    }
}
