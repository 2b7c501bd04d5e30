/*
 * Shows the previous scene's screenshot on a texture, creates the GUI loader, and on the next
 * frame starts loading the next scene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class IntermediateScene : MonoBehaviour 
{
	public UITexture uiTexture;
	IEnumerator Start () {
		
		uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uiTexture.mainTexture = ApplicationUtil.Instance.PrevSceneScreenshot;
		
		GUILoader.CreateGUILoader();
		yield return null;
		ApplicationUtil.Instance.LoadLevelAsync(ApplicationUtil.Instance.NextSceneName, true, false);
	}
}
