using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A level object that the player arranges before the run: pressed, it can be dragged to a new
/// place; clicked, it is selected and gets its controls; double-clicked, it goes back to its
/// inventory item. Only one object holds the pointer at a time (occupied).
/// </summary>
public class MovableObjectScript : MonoBehaviour
{
	/// <summary>
	/// 0 while the player arranges the room, 1 while the run is simulated.
	/// </summary>
	public static float timescale = 0f;

	/// <summary>
	/// Screen pixels the pointer must travel before a press becomes a drag.
	/// </summary>
	private const float DRAG_THRESHOLD = 4f;
	private const float DOUBLE_CLICK_TIME = 0.5f;

	private static GameObject _occupied;

	/// <summary>
	/// The object that holds the pointer now (a dragged object, or an inventory item that waits
	/// for clicks); null when nothing does.
	/// </summary>
	public static GameObject occupied
	{
		get { return _occupied; }
	}

	/// <summary>
	/// The last object that held the pointer. It stays after the pointer is let go, and is drawn
	/// highlighted.
	/// </summary>
	public static GameObject LastOccupied { get; private set; }

	/// <summary>
	/// The last movable object that was selected.
	/// </summary>
	public static GameObject LastSelected { get; internal set; }

	public SelectMode selectMode = SelectMode.None;
	public MovObjEnabledActions movObjEnabledActions = MovObjEnabledActions.All;

	/// <summary>
	/// Offset from the pointer to the object's centre while it follows the pointer.
	/// </summary>
	public Vector2 touchOffset;

	/// <summary>
	/// A fixed (red) object is part of the level and cannot be moved.
	/// </summary>
	public bool Fixed;

	/// <summary>
	/// Set when the object has gone back to the inventory; it is destroyed at the end of the frame.
	/// </summary>
	public bool destroyed;

	public bool IsOverlapped { get; set; }

	/// <summary>
	/// The inventory item that created this object.
	/// </summary>
	public DragItem Item { get; set; }

	private Vector2 _pressPosition;
	private Vector3? _dragStart;
	private float _lastClickTime = float.MinValue;

	public static void SetOccupied(GameObject go)
	{
		_occupied = go;

		if (go != null && go != LastOccupied)
		{
			GameObject previous = LastOccupied;
			LastOccupied = go;

			// The highlight of the last occupied object moves with it.
			_Colorize(previous);
			_Colorize(go);
		}
	}

	/// <summary>
	/// True for a missing object and for an object (or the root of an object) that has gone back
	/// to the inventory.
	/// </summary>
	public static bool IsDestroyedGameObject(GameObject go)
	{
		if (go == null)
			return true;

		MovableObjectScript mos = go.GetComponent<MovableObjectScript>();
		if (!mos)
			mos = go.transform.root.GetComponent<MovableObjectScript>();

		return mos != null && mos.destroyed;
	}

	private static void _Colorize(GameObject go)
	{
		if (go)
		{
			SaveScript saveScript = go.GetComponent<SaveScript>();
			if (saveScript)
				saveScript.ColorizeGameObject();
		}
	}

	public bool IsActionEnabled(MovObjEnabledActions action)
	{
		return (movObjEnabledActions & action) == action;
	}

	/// <summary>
	/// Makes the object hold the pointer in the given mode: Follow moves it with the pointer,
	/// ClickAndDrag turns it (or drives its click-and-drag component). An object taken from the
	/// inventory follows with its centre under the pointer.
	/// </summary>
	public void StartFollow(SelectMode mode, bool fromInventory)
	{
		if (Fixed || destroyed || timescale != 0f)
			return;

		if (mode == SelectMode.Follow && !IsActionEnabled(MovObjEnabledActions.Move))
			return;

		if (fromInventory)
			touchOffset = Vector2.zero;

		if (mode == SelectMode.Follow)
		{
			_dragStart = fromInventory ? (Vector3?)null : transform.position;
			_Select();
		}

		selectMode = mode;
		SetOccupied(gameObject);
	}

	/// <summary>
	/// The pointer went down on this object. False when the object takes no input.
	/// </summary>
	internal bool Press()
	{
		if (Fixed || destroyed || timescale != 0f || movObjEnabledActions == MovObjEnabledActions.None)
			return false;

		_pressPosition = InputUtil.Instance.GetInputMousePosition();
		touchOffset = new Vector2(transform.position.x, transform.position.y) - SelectManager.GetRoomMousePosition();
		selectMode = SelectMode.Press;
		SetOccupied(gameObject);
		return true;
	}

	/// <summary>
	/// The first component of the object that is driven by click-and-drag, or null.
	/// </summary>
	internal IClickAndDrag GetClickAndDrag()
	{
		foreach (Component component in GetComponentsInChildren<Component>())
		{
			IClickAndDrag clickAndDrag = component as IClickAndDrag;
			if (clickAndDrag != null)
				return clickAndDrag;
		}
		return null;
	}

	void Update()
	{
		if (occupied != gameObject)
			return;

		// The run started while the object was held: it is let go where it is.
		if (timescale != 0f)
		{
			SetOccupied(null);
			selectMode = SelectMode.None;
			return;
		}

		bool held = InputUtil.IsFire1();
		switch (selectMode)
		{
			case SelectMode.Press:
				if (!held)
				{
					_Click();
				}
				else if (IsActionEnabled(MovObjEnabledActions.Move)
					&& ((Vector2)InputUtil.Instance.GetInputMousePosition() - _pressPosition).magnitude > DRAG_THRESHOLD)
				{
					// touchOffset was taken at the press, so the grabbed point stays under the pointer.
					StartFollow(SelectMode.Follow, false);
					if (selectMode == SelectMode.Follow)
						_FollowPointer();
				}
				break;

			case SelectMode.Follow:
				if (held)
				{
					_FollowPointer();
				}
				else
				{
					_Drop();
				}
				break;

			case SelectMode.ClickAndDrag:
				if (held)
				{
					_ClickAndDrag();
				}
				else
				{
					SetOccupied(null);
					selectMode = SelectMode.Select;
					IsOverlapped = PhysicsUtil.Instance.CheckOverlap(gameObject);
					HistoryManager.Save(true);
				}
				break;

			default:
				SetOccupied(null);
				break;
		}
	}

	private void _FollowPointer()
	{
		Vector2 position = SelectManager.GetRoomMousePosition() + touchOffset;
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	private void _Click()
	{
		SetOccupied(null);

		bool doubleClick = Time.time - _lastClickTime < DOUBLE_CLICK_TIME;
		_lastClickTime = Time.time;

		if (doubleClick && Item != null && IsActionEnabled(MovObjEnabledActions.DubClick))
		{
			_ReturnToInventory();
			HistoryManager.Save();
		}
		else if (IsActionEnabled(MovObjEnabledActions.SingleClick))
		{
			_Select();
			selectMode = SelectMode.Select;
		}
		else
		{
			SelectManager selectManager = SelectManager.GetInstance();
			selectMode = (selectManager && selectManager.Selected == gameObject) ? SelectMode.Select : SelectMode.None;
		}
	}

	private void _Drop()
	{
		SetOccupied(null);

		// Let go over the inventory bar, the object goes back to its item.
		if (Item != null && _IsPointerOverInventory())
		{
			_ReturnToInventory();
			HistoryManager.Save();
			return;
		}

		selectMode = SelectMode.Select;
		IsOverlapped = PhysicsUtil.Instance.CheckOverlap(gameObject);
		// A drop onto another object or outside the setup zones is refused: the object goes back
		// where the drag began, a new one back to its item.
		if (IsOverlapped && Item != null)
		{
			if (!_dragStart.HasValue)
			{
				_ReturnToInventory();
				HistoryManager.Save();
				return;
			}
			transform.position = _dragStart.Value;
			IsOverlapped = PhysicsUtil.Instance.CheckOverlap(gameObject);
		}
		HistoryManager.Save(true);
	}

	private void _ClickAndDrag()
	{
		if (!IsActionEnabled(MovObjEnabledActions.ClickAndDrag))
			return;

		IClickAndDrag clickAndDrag = GetClickAndDrag();
		if (clickAndDrag != null)
		{
			clickAndDrag.OnClickAndDrag();
		}
		else
		{
			// The same angle as the rotation handle: 0 with the pointer straight up from the object,
			// 90 with it straight to the right.
			Vector2 mouse = SelectManager.GetRoomMousePosition();
			Vector2 point = new Vector2(transform.position.x, transform.position.y);
			float angle = Mathf.Sign(mouse.x - point.x) * Vector2.Angle(Vector2.up, mouse - point);
			transform.Rotate(Vector3.forward, angle - transform.rotation.eulerAngles.z);
		}
	}

	private void _Select()
	{
		LastSelected = gameObject;

		SelectManager selectManager = SelectManager.GetInstance();
		if (selectManager)
			selectManager.Selected = gameObject;
	}

	private bool _IsPointerOverInventory()
	{
		DragContainer container = DragContainer.Instance;
		RaycastHit hit;
		return container != null
			&& UICamera.Raycast(InputUtil.Instance.GetInputMousePosition(), out hit)
			&& hit.collider.transform.IsChildOf(container.transform);
	}

	/// <summary>
	/// Gives the object back to its inventory item, with its ropes and its pair.
	/// </summary>
	private void _ReturnToInventory()
	{
		if (occupied == gameObject)
			SetOccupied(null);

		destroyed = true;
		selectMode = SelectMode.None;

		SelectManager selectManager = SelectManager.GetInstance();
		if (selectManager && selectManager.Selected == gameObject)
			selectManager.Selected = null;

		// Each rope gives itself back to the rope item when it is destroyed.
		RopeAttachableObject ropeAttachable = GetComponent<RopeAttachableObject>();
		if (ropeAttachable)
		{
			foreach (RopeGenerator rope in new List<RopeGenerator>(ropeAttachable.ropeGenerators))
				rope.DestroyGameObject();
		}

		PairObjectScript pairObject = GetComponent<PairObjectScript>();
		if (pairObject && pairObject.pair)
		{
			MovableObjectScript pairMos = pairObject.pair.GetComponent<MovableObjectScript>();
			if (pairMos)
				pairMos.destroyed = true;
			Destroy(pairObject.pair);
		}

		Item.IncrementNumber();
		Destroy(gameObject);
	}
}
