/*
 * Builds and runs a staged guide (FUI) for a scene. Awake builds the guide named by fuiName, Start
 * initialises it when initOnStart is set, and InitFUI loads and starts another guide by name.
 * LoadFUI returns null when isDebug is on, when progress marks the name completed, or when it has
 * no stages for the name; subclasses override it with their own guides. CalcScreenPosition maps
 * world points to UI coordinates, using a scale computed lazily and recomputed on every
 * screen-size change.
 */
using UnityEngine;
using System;

public class FUILoader : MonoBehaviour
{
    /// <summary>
    /// Set only in the parameterless LoadFUI, so it refers to the loader that last ran it; an
    /// override that skips that body leaves it untouched.
    /// </summary>
    public static FUILoader Instance { get; private set; }

    protected const string SHOP_FUI_LEVEL_ID = "1_5";

    /// <summary>
    /// Templates that FindObjectByName searches by name.
    /// </summary>
    public GameObject[] objectsToCopy;

    public string fuiName;
    public bool initOnStart = true;
    public bool isDebug = false;

    /// <summary>
    /// Per-axis factor from centred viewport position to UI units; a zero vector means it has not
    /// been computed yet.
    /// </summary>
    private Vector2 _mulInverseCameraScale;
    private Camera _camera2D;
    
    protected FUI _currentFUI;
    
	void Awake () 
    {
        LoadFUI();
	}

    public virtual void LoadFUI()
    {
        Instance = this;

        if (!string.IsNullOrEmpty(fuiName))
        {
            _currentFUI = LoadFUI(fuiName);
        }
    }

    void Start()
    {
        if (initOnStart)
        {
            // Null when no guide was built, for example when it is already completed.
            if (_currentFUI != null)
            {
                _currentFUI.Init();
            }
        }
        // Subscribed here, and removed in OnDestroy, so the scale follows every screen-size
        // change.
        ScreenSizeChangeEventListener.Instance.OnScreenSizeChange += _RecalcMulInverseCameraScale;
    }

    void OnDestroy()
    {
        // Unsubscribes only while a listener instance still exists.
        if (!ScreenSizeChangeEventListener.InstanceIsNull ())
        {
            ScreenSizeChangeEventListener.Instance.OnScreenSizeChange -= _RecalcMulInverseCameraScale;
        }
    }

    public bool IsFUILoaded()
    {
        // True only while a guide is held and not yet completed.
        return (_currentFUI != null) && (!_currentFUI.IsCompleted);
    }

    public void InitFUI(string name)
    {
        fuiName = name;

        // An empty name keeps the previous guide, which is then initialised again; a name that
        // yields no guide clears _currentFUI, and nothing is initialised.
        if (!string.IsNullOrEmpty(fuiName))
        {
            _currentFUI = LoadFUI(fuiName);
        }

        if (_currentFUI != null)
        {
            _currentFUI.Init();
        }
    }

    public GameObject FindObjectByName(string name)
    {
        // Returns the first template whose name matches exactly, or null if none does.
        foreach (GameObject gameObject in objectsToCopy)
        {
            if (gameObject.name.Equals(name))
            {
                return gameObject;
            }
        }
        return null;
    }

    public Vector2 CalcScreenPosition(Vector3 worldPos, bool isObject2D = false)
    {
        // A zero factor triggers the first computation.
        if (_mulInverseCameraScale.sqrMagnitude == 0)
        {
            _RecalcMulInverseCameraScale();
        }

        // 2D objects go through the UI camera, all others through Camera.main.
        Vector2 viewPortPosition = isObject2D ? _camera2D.WorldToViewportPoint(worldPos) : Camera.main.WorldToViewportPoint(worldPos);
        // The viewport runs 0..1 and z is dropped. For example, (0.5, 0.5) becomes (0, 0), and
        // (0, 0) becomes (-0.5, -0.5), which with scale (1136, 640) gives (-568, -320).
        viewPortPosition -= Vector2.one * 0.5f;
        return new Vector2(viewPortPosition.x * _mulInverseCameraScale.x, viewPortPosition.y * _mulInverseCameraScale.y);
    }

    /// <summary>
    /// The base loader defines only "menu" and "rating_m".
    /// </summary>
    public virtual FUI LoadFUI(string fuiName)
    {
        // As in the subclasses, isDebug turns the guides off.
        if (isDebug)
        {
            return null;
        }

        if (!ProgressUtil.Instance.IsFUICompleted(fuiName))
        {
            FUIStage[] fuiStages = null;

            if ("menu".Equals(fuiName))
            {
                FUIStage stage0 = new FUIStage();
                GameObject goButtonPlay = GameObject.Find("Image Button Play");
                stage0.fuiObjects = new FUIObject[] 
                {
                    new FUIObject2D(goButtonPlay)
                };
                stage0.fuiAction = new FUIActionButton(goButtonPlay);
                // Only the menu stage sets withoutExit.
                stage0.withoutExit = true;
                fuiStages = new FUIStage[] { stage0 };
            }

            if ("rating_m".Equals(fuiName))
            {
                FUIStage stage0 = new FUIStage();
                GameObject goButtonRating = GameObject.Find("Image Button Rating");
                stage0.fuiObjects = new FUIObject[]
                {
                    new FUIObject2D(goButtonRating),
                    new FUIObject3DText(FindObjectByName("fui_text"), new Vector3(-12.3f, 1.45f, 3.5f), Language.Get("rating_m", "FUI_2"))
                };
                stage0.fuiAction = new FUIActionButton(goButtonRating);
                fuiStages = new FUIStage[] { stage0 };
            }

            // A name with no matching block leaves fuiStages null, so null is returned.
            if ((fuiStages != null) && (fuiStages.Length > 0))
            {
                FUI resultedFUI = new FUI(fuiStages);
                resultedFUI.Name = fuiName;
                return resultedFUI;
            }
        }

        return null;
    }

    public void DestroyAll()
    {
        // The reference is kept after Destroy, so IsFUILoaded then depends on the guide's
        // IsCompleted.
        if(_currentFUI != null)
            _currentFUI.Destroy();
    }

    private void _RecalcMulInverseCameraScale()
    {
        // The UI camera's transform root is where the UIRoot is read from.
        Transform root = (FindObjectOfType(typeof(UICamera)) as UICamera).transform;
        _camera2D = root.camera;
        UIRoot uiroot = root.root.GetComponent<UIRoot>();
        float screenSizeX = uiroot.activeHeight;
        // screenSizeY holds the UI width and screenSizeX the UI height: activeHeight 640 on a
        // 1136x640 screen gives 1136 and 640, so with orthographicSize 1 the factor is (1136,
        // 640).
        float screenSizeY = (float)(uiroot.activeHeight * Screen.width) / Screen.height;
        CameraScript cameraScript = root.GetComponent<CameraScript>();
        // Both camera scripts are refreshed before orthographicSize is read, so the size used
        // reflects whatever settings they apply.
        if (cameraScript)
        {
            cameraScript.Init();
            cameraScript.UpdateCameraSettings();
        }
        cameraScript = Camera.main.GetComponent<CameraScript>();
        if (cameraScript)
        {
            cameraScript.Init();
            cameraScript.UpdateCameraSettings();
        }
        float orthoSize = root.GetComponent<Camera>().orthographicSize;
        _mulInverseCameraScale = new Vector2(screenSizeY * orthoSize, screenSizeX * orthoSize);
    }
}
