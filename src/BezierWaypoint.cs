using UnityEngine;

/// <summary>
/// A point of a Bezier curve with its two control points: LeftPoint shapes the curve coming in,
/// RightPoint the curve going out.
/// </summary>
public class BezierWaypoint : MonoBehaviour, IBezierWaypoint
{
	public Transform LeftPoint { get; set; }

	public Transform RightPoint { get; set; }

	public Vector3 CurrentPosition
	{
		get { return transform.position; }
	}

	public void SetControlPoints(GameObject left, GameObject right)
	{
		LeftPoint = left.transform;
		RightPoint = right.transform;
	}
}
