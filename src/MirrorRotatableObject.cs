using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A level object that faces left or right: Direction -1 turns its rotatePart half round about
/// the vertical axis through rotatePoint (or through the part itself), 1 turns it back. The
/// direction is saved with the level. Subclasses say what dragging does.
/// </summary>
public abstract class MirrorRotatableObject : MonoBehaviour, IClickAndDrag, ISaveComponent
{
	private const string DIRECTION = "direction";

	public GameObject rotatePart;
	public Transform rotatePoint;

	private int _direction = 1;

	public int Direction
	{
		get { return _direction; }
		set
		{
			int direction = value < 0 ? -1 : 1;
			if (direction != _direction)
			{
				_direction = direction;
				_Mirror();
			}
		}
	}

	private void _Mirror()
	{
		if (rotatePart)
		{
			Vector3 pivot = rotatePoint ? rotatePoint.position : rotatePart.transform.position;
			rotatePart.transform.RotateAround(pivot, Vector3.up, 180f);
		}
	}

	#region IClickAndDrag

	public virtual bool IsPanelEnabled()
	{
		return true;
	}

	public abstract void OnClickAndDrag();

	public abstract float GetDragValue();

	public virtual Vector2 GetDragArrowsOffset()
	{
		return Vector2.zero;
	}

	#endregion

	#region ISaveComponent

	public virtual IEnumerable<KeyValuePair<string, object>> GetSaveData()
	{
		yield return new KeyValuePair<string, object>(DIRECTION, _direction);
	}

	public virtual void LoadSaveData(JsonParser jp)
	{
		// Levels saved before the direction existed face the default way.
		Direction = jp.ParseJsonInt(DIRECTION, 1);
	}

	#endregion
}
