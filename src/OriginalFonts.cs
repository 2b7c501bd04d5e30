/*
 * Gives access to a reference label on the "OriginalFonts" resource prefab, whose fonts localized
 * labels copy.
 */
using UnityEngine;

public class OriginalFonts : MonoBehaviour {
    /// <summary>
    /// 放UnityEdit的font
    /// </summary>
    public UILabel labelUnityDefaultFont;

	public static OriginalFonts Prefab
	{
		get
		{
			// The resource is loaded again on each access.
			GameObject res=Resources.Load("OriginalFonts") as GameObject;
			return res.GetComponent<OriginalFonts>();
		}
	}
}
