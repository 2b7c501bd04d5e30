/*
 * Spawns a loading overlay under the scene's UI camera and fills its progress bar each frame from
 * the application's current async operation. If no UICamera exists, CreateGUILoader does nothing.
 */
using UnityEngine;

public class GUILoader : MonoBehaviour
{
    public UISprite progressBar;

    public static void CreateGUILoader()
    {
        UICamera uiCamera = FindObjectOfType(typeof(UICamera)) as UICamera;
        if (uiCamera != null)
        {
            GameObject guiLoaderObj = Instantiate(Resources.Load("GUILoader") as GameObject) as GameObject;
            guiLoaderObj.transform.parent = uiCamera.transform;
            guiLoaderObj.transform.localPosition = new Vector3();
            guiLoaderObj.transform.localRotation = new Quaternion();
            // Scale follows the camera's orthographic size: a size of 1.33 gives scale 1.
            guiLoaderObj.transform.localScale = new Vector3(uiCamera.camera.orthographicSize / 1.33f, uiCamera.camera.orthographicSize / 1.33f, 1);
        }
    }

    private void Update()
    {
        AsyncOperation asyncOperation = ApplicationUtil.Instance.Async;
        // With no running operation the bar shows empty rather than stale progress.
        progressBar.fillAmount = asyncOperation != null ? asyncOperation.progress : 0f;
    }
}
