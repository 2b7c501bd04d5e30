using UnityEngine;

/// <summary>
/// Pointer input for the room. While the player arranges it, a press on a movable object hands
/// the pointer to that object, a press on a movable rope counts towards its double click, and a
/// press on nothing clears the selection. The control panels follow the selected object. During
/// the run the object under a held pointer is the one selected in game.
/// </summary>
public class SelectManager : MonoBehaviour
{
	private static SelectManager _instance;
	private static UIRoot _uiRoot;

	/// <summary>
	/// Control panels of the selected object (rotation handle, force, move handle, rotate
	/// buttons). A hidden panel keeps its object active: it is faded out and takes no clicks.
	/// </summary>
	public GameObject[] guiPanels = new GameObject[0];

	private GameObject _selected;
	private GameObject _selectedInGame;
	private CameraZoom _cameraZoom;

	/// <summary>
	/// While set, a press on nothing keeps the selection.
	/// </summary>
	public bool DisableResetSelected { get; set; }

	public static SelectManager GetInstance()
	{
		return _instance;
	}

	/// <summary>
	/// The pointer on the room plane (z = 0).
	/// </summary>
	public static Vector2 GetRoomMousePosition()
	{
		Camera camera = Camera.main;
		if (!camera)
			return Vector2.zero;

		Ray ray = camera.ScreenPointToRay(InputUtil.Instance.GetInputMousePosition());
		Plane room = new Plane(Vector3.forward, Vector3.zero);
		float enter;
		Vector3 point = room.Raycast(ray, out enter) ? ray.GetPoint(enter) : ray.origin;
		return new Vector2(point.x, point.y);
	}

	/// <summary>
	/// A room point as a local position under the UI root: pixels of the UI from the centre of the
	/// screen.
	/// </summary>
	public static Vector3 CalcScreenPosition(Vector2 roomPosition)
	{
		Camera camera = Camera.main;
		if (!camera)
			return Vector3.zero;

		Vector3 screen = camera.WorldToScreenPoint(new Vector3(roomPosition.x, roomPosition.y, 0f));
		if (!_uiRoot)
			_uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;

		float scale = _uiRoot ? (float)_uiRoot.activeHeight / Screen.height : 1f;
		return new Vector3((screen.x - Screen.width * 0.5f) * scale, (screen.y - Screen.height * 0.5f) * scale, 0f);
	}

	/// <summary>
	/// The object under the held pointer during the run, or null.
	/// </summary>
	public static GameObject GetSelectedInGame()
	{
		return _instance ? _instance._selectedInGame : null;
	}

	public GameObject Selected
	{
		get { return _selected; }
		set
		{
			if (_selected == value)
				return;

			MovableObjectScript previous = _selected ? _selected.GetComponent<MovableObjectScript>() : null;
			if (previous && previous.selectMode == SelectMode.Select)
				previous.selectMode = SelectMode.None;

			_selected = value;

			MovableObjectScript mos = _selected ? _selected.GetComponent<MovableObjectScript>() : null;
			if (mos)
			{
				MovableObjectScript.LastSelected = _selected;
				if (mos.selectMode == SelectMode.None)
					mos.selectMode = SelectMode.Select;
			}

			_SyncControls();
			_UpdatePanels();
		}
	}

	public Vector2 GetRoomSelectedPosition()
	{
		return _selected ? new Vector2(_selected.transform.position.x, _selected.transform.position.y) : Vector2.zero;
	}

	/// <summary>
	/// A control of the panels was pressed: the selected object takes the pointer for
	/// click-and-drag.
	/// </summary>
	public void OnControlClick()
	{
		MovableObjectScript mos = _selected ? _selected.GetComponent<MovableObjectScript>() : null;
		if (mos)
			mos.StartFollow(SelectMode.ClickAndDrag, false);
	}

	/// <summary>
	/// Turns the selected object by step degrees about z.
	/// </summary>
	public void RotateSelected(float step)
	{
		MovableObjectScript mos = _selected ? _selected.GetComponent<MovableObjectScript>() : null;
		if (!mos || mos.Fixed || MovableObjectScript.timescale != 0f)
			return;

		_selected.transform.Rotate(Vector3.forward, step);
		mos.IsOverlapped = PhysicsUtil.Instance.CheckOverlap(_selected);
		_SyncControls();
	}

	public T FindComponentInGUIPanels<T>(bool includeInactive) where T : Component
	{
		foreach (GameObject panel in guiPanels)
		{
			if (!panel)
				continue;

			T[] components = panel.GetComponentsInChildren<T>(includeInactive);
			if (components.Length > 0)
				return components[0];
		}
		return null;
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		if (Camera.main)
			_cameraZoom = Camera.main.GetComponent<CameraZoom>();

		_UpdatePanels();
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	void Update()
	{
		if (MovableObjectScript.timescale == 0f)
		{
			_selectedInGame = null;
			_UpdateArrange();
		}
		else
		{
			if (_selected)
				Selected = null;
			_UpdateInGame();
		}
	}

	void LateUpdate()
	{
		_UpdatePanels();
	}

	private void _UpdateArrange()
	{
		if (MovableObjectScript.occupied != null)
			return;

		if (_cameraZoom)
		{
			_cameraZoom.Zoom();
			_cameraZoom.Move();
		}

		if (!Input.GetMouseButtonDown(0))
			return;

		Vector3 pointer = InputUtil.Instance.GetInputMousePosition();
		RaycastHit hit;
		// A press on the UI belongs to the UI (inventory items, controls).
		if (UICamera.Raycast(pointer, out hit))
			return;

		if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(pointer), out hit, Mathf.Infinity, Layers.ExcludeFrontWall()))
		{
			Transform root = hit.collider.transform.root;

			MovableObjectScript mos = root.GetComponent<MovableObjectScript>();
			if (mos && mos.Press())
				return;

			RopeGenerator rope = root.GetComponent<RopeGenerator>();
			if (rope)
			{
				rope.OnEventClick();
				return;
			}
		}

		if (!DisableResetSelected)
			Selected = null;
	}

	private void _UpdateInGame()
	{
		if (!InputUtil.IsFire1())
		{
			_selectedInGame = null;
			return;
		}

		if (!Input.GetMouseButtonDown(0))
			return;

		Vector3 pointer = InputUtil.Instance.GetInputMousePosition();
		RaycastHit hit;
		if (UICamera.Raycast(pointer, out hit))
			return;

		if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(pointer), out hit, Mathf.Infinity, Layers.ExcludeFrontWall()))
		{
			_selectedInGame = hit.collider.gameObject;
			_selectedInGame.SendMessageUpwards("OnIngameSelect", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Puts the controls in the state of the selected object.
	/// </summary>
	private void _SyncControls()
	{
		MovableObjectScript mos = _selected ? _selected.GetComponent<MovableObjectScript>() : null;
		if (!mos)
			return;

		IClickAndDrag clickAndDrag = mos.GetClickAndDrag();
		foreach (GameObject panel in guiPanels)
		{
			if (!panel)
				continue;

			foreach (MovObjControlMove move in panel.GetComponentsInChildren<MovObjControlMove>(true))
				move.currentMos = mos;

			foreach (MovObjControlCircle circle in panel.GetComponentsInChildren<MovObjControlCircle>(true))
				circle.ResetAngle(_selected.transform.rotation.eulerAngles.z);

			if (clickAndDrag != null)
			{
				foreach (MovObjControlForce force in panel.GetComponentsInChildren<MovObjControlForce>(true))
					force.ChangeValue(clickAndDrag.GetDragValue());
			}
		}
	}

	/// <summary>
	/// Shows the panels that fit the selected object at its place on the screen and hides the
	/// others. The force panel is for objects driven by click-and-drag, the rotation handle for the
	/// others; the rest go with any object. Nothing shows while the object is pressed or moved.
	/// </summary>
	private void _UpdatePanels()
	{
		MovableObjectScript mos = _selected ? _selected.GetComponent<MovableObjectScript>() : null;
		bool show = mos && MovableObjectScript.timescale == 0f
			&& mos.selectMode != SelectMode.Follow && mos.selectMode != SelectMode.Press;
		IClickAndDrag clickAndDrag = show ? mos.GetClickAndDrag() : null;

		foreach (GameObject panel in guiPanels)
		{
			if (!panel)
				continue;

			bool isForcePanel = panel.GetComponentsInChildren<MovObjControlForce>(true).Length > 0;
			bool isCirclePanel = panel.GetComponentsInChildren<MovObjControlCircle>(true).Length > 0;

			bool visible = show;
			if (show && isForcePanel)
				visible = clickAndDrag != null && clickAndDrag.IsPanelEnabled();
			else if (show && isCirclePanel)
				visible = clickAndDrag == null && mos.IsActionEnabled(MovObjEnabledActions.ClickAndDrag);

			_SetPanelVisible(panel, visible);

			if (visible)
			{
				Vector3 position = _selected.transform.position;
				if (isForcePanel)
					position += _selected.transform.localToWorldMatrix.MultiplyVector(clickAndDrag.GetDragArrowsOffset());
				panel.transform.localPosition = CalcScreenPosition(new Vector2(position.x, position.y));
			}
		}
	}

	private void _SetPanelVisible(GameObject panel, bool visible)
	{
		UIPanel uiPanel = panel.GetComponent<UIPanel>();
		if (uiPanel)
		{
			uiPanel.alpha = visible ? 1f : 0f;
			foreach (Collider control in panel.GetComponentsInChildren<Collider>(true))
				control.enabled = visible;
		}
		else
		{
			NGUITools.SetActive(panel, visible);
		}
	}
}
