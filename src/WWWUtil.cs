/*
 * Downloads an image in a coroutine and passes the texture to onSuccess, or null if the request
 * reported an error.
 */
using System.Collections;
using UnityEngine;

public class WWWUtil
{
	public WWWUtil() {}

	public static readonly WWWUtil Instance = new WWWUtil();

	public IEnumerator LoadImage(string url, OnTextureLoadDelegete onSuccess)
	{
		Texture2D res = null;
		
		WWW www = new WWW(url);
		
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			
		}
		else
		{
			// LoadImageIntoTexture resizes the texture to match the image, so 120×120 is only a
			// starting size.
			var tex = new Texture2D(120, 120); 
			www.LoadImageIntoTexture(tex);
			res = tex;
		}
		
		www.Dispose();
		if (onSuccess != null) onSuccess(res);
	}
}
