using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A curve through waypoints, made of one cubic Bezier segment between each two neighbours. The
/// whole curve is passed in SecondsForFullLoop seconds, each segment in an equal share, and then
/// it starts over from the first waypoint.
/// </summary>
public class BezierCurveManager : MonoBehaviour
{
	public float SecondsForFullLoop = 1f;

	private List<IBezierWaypoint> _wayPoints = new List<IBezierWaypoint>();

	public void Init(List<IBezierWaypoint> wayPoints)
	{
		_wayPoints = wayPoints;
	}

	public Vector3 GetPositionAtTime(float time)
	{
		int segments = _wayPoints.Count - 1;
		if (segments < 1)
		{
			return _wayPoints.Count == 1 ? _wayPoints[0].CurrentPosition : transform.position;
		}

		// Example: 4 waypoints give 3 segments; with 3 s for the loop, time 1.5 lies halfway
		// through the second segment.
		float loopPart = Mathf.Repeat(time, SecondsForFullLoop) / SecondsForFullLoop;
		float segmentPart = loopPart * segments;
		int index = Mathf.Min(Mathf.FloorToInt(segmentPart), segments - 1);
		float t = segmentPart - index;

		IBezierWaypoint from = _wayPoints[index];
		IBezierWaypoint to = _wayPoints[index + 1];
		Vector3 p0 = from.CurrentPosition;
		Vector3 p1 = from.RightPoint ? from.RightPoint.position : p0;
		Vector3 p3 = to.CurrentPosition;
		Vector3 p2 = to.LeftPoint ? to.LeftPoint.position : p3;

		float t1 = 1f - t;
		return p0 * t1 * t1 * t1 + p1 * 3 * t * t1 * t1 + p2 * 3 * t * t * t1 + p3 * t * t * t;
	}
}
