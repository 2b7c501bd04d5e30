/*
 * When enabled, rescales the object each frame against the main camera's zoom. The starting scale
 * is stored once, and x and y follow the ratio of the normal field of view to the current one.
 */
using UnityEngine;

public class GUIScale : MonoBehaviour
{
    public bool scaleOnCameraZoom;
    public Vector3 backupScale;
    public float mobileScaleMax = 1f;

    private void Awake()
    {
        // Captured before any Update so repeated rescaling never compounds.
        backupScale = transform.localScale;
    }

    private void Update()
    {
        if (scaleOnCameraZoom)
        {
            var cameraScript = Camera.main.GetComponent<CameraScript>();
            if (cameraScript)
            {
                // Zooming in to half the field of view, for example normal 60 and current 30,
                // doubles x and y. z keeps its original value.
                transform.localScale = new Vector3(
                    backupScale.x * cameraScript.NormalFieldOfView / cameraScript.camera.fieldOfView,
                    backupScale.y * cameraScript.NormalFieldOfView / cameraScript.camera.fieldOfView,
                    backupScale.z
                );
            }
        }

    }
}
