/*
 * Indexes this object's transform and its children's by name for waypoint lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatWayPoints : MonoBehaviour
{
	private Dictionary<string, Transform> _wayPoints;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		_wayPoints = new Dictionary<string, Transform>();

		foreach (var i in GetComponentsInChildren<Transform>())
		{
			// The first transform with a given name wins; later duplicates are ignored.
			if (!_wayPoints.ContainsKey(i.name))
			{
				_wayPoints.Add(i.name, i);
			}
		}
	}

	public Transform GetWP(string name)
	{
		if (_wayPoints == null) Init();

		// An unknown name returns this object's own transform, never null.
		return _wayPoints.ContainsKey(name) ? _wayPoints[name] : transform;
	}

	public Transform this[string name]
	{
		get { return GetWP(name); }
	}
}
