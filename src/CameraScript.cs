using UnityEngine;

/// <summary>
/// Common script for all cameras.
/// </summary>
public class CameraScript : MonoBehaviour
{
	public bool is2DCamera;		// is this a 2d camera
	public float coef = 0.85f;	// coef for canceling scale for different screen resolutions
	
	private bool _init;			// using Init(), if camera isn't started: if it's 2DCamera - saving orthographic size value, else - saving field of view
	private bool _settingsUpdated;	// using UpdateCameraSettings(), if camera isn't started: changing fov or orthographicsize
	private float _startOrthographicSize;
	private float _startFieldOfView;
	public float NormalFieldOfView { get; private set; }			// using Init(), if camera isn't started: set NormalFieldOfView = fov
	public Vector3 BackupPosition { get; private set; }			// using Init(), if camera isn't started: set backup position(using it in another scripts)
    public Matrix4x4 originalProjection; //for postprocess shake
    /// <summary>
    /// Reapplies the antialiasing choice to every CameraScript in the scene; run after the quality
    /// level changes.
    /// </summary>
    public static void UpdateCameras()
    {
        CameraScript[] cameras = FindObjectsOfType(typeof(CameraScript)) as CameraScript[];
        foreach (CameraScript cs in cameras)
            cs.OnUpdateQualityLevel();
    }

	private void Awake()
	{
		// Start size or fov must be captured before the aspect scaling and quality setup.
		Init();
        ScreenSizeChangeEventListener.Instance.OnScreenSizeChange += HandleOnScreenSizeChange;
		OnUpdateQualityLevel();
	}

    private void HandleOnScreenSizeChange()
    {
        // Clears the once-only guard so the new aspect is applied. Scaling always starts from the
        // captured values, so repeats do not compound.
        _settingsUpdated = false;
        UpdateCameraSettings();
    }

	/// <summary>
	/// Init camera with start values.
	/// </summary>
	public void Init()
	{
		if (_init)
			return;
		if (is2DCamera)
		{
			_startOrthographicSize = GetComponent<Camera>().orthographicSize;
		}
		else
		{
			_startFieldOfView = GetComponent<Camera>().fieldOfView;
		}
		_init = true;
		UpdateCameraSettings();
	}

	/// <summary>
	/// Update camera settings: If this is 2d camera - change orthographic size, else - change fov.
	/// </summary>
	public void UpdateCameraSettings()
	{
		if (_settingsUpdated)
			return;
		_settingsUpdated = true;
        // Applies only when height/width is 0.75 or more, like 1024x768. 1920x1080 (0.5625) keeps
        // its start values. With coef 0.85, ortho size 5 becomes about 5.88 and fov 60 becomes 51.
        float scale = (float)Screen.height / (float)Screen.width >= 0.75f ? coef : 1f;
        if (is2DCamera)
        {
            GetComponent<Camera>().orthographicSize = _startOrthographicSize / scale;
        }
        else
        {
            camera.fieldOfView = _startFieldOfView * scale;
        }
		
		// Refreshed on every applied update, resizes included.
		NormalFieldOfView = camera.fieldOfView;
		BackupPosition = transform.position;
	}

    public void OnUpdateQualityLevel()
    {
        AntialiasingAsPostEffect aaScript = GetComponent<AntialiasingAsPostEffect>();
        if (aaScript)
        {
            // Disabled first so a lower quality level or a 2D camera ends up without the effect.
            aaScript.enabled = false;
            int qualityLevel = UnityEngine.QualitySettings.GetQualityLevel();
            // Only 3D cameras at quality level 2 or above get it.
            bool activeScript = (!is2DCamera && qualityLevel >= 2);
            if (activeScript)
            {
                aaScript.enabled = true;
                aaScript.CheckResources();
            }
        }
    }

    void OnDestroy()
    {
        // Checks InstanceIsNull first so a listener already gone at teardown is not accessed.
        if (!ScreenSizeChangeEventListener.InstanceIsNull())
            ScreenSizeChangeEventListener.Instance.OnScreenSizeChange -= HandleOnScreenSizeChange;
    }
}
