/*
 * Tracks which parts of this object's box collider are still free along x, splitting the
 * collider's bounds around each placed cat, and uses those free segments to say whether a target
 * fits and where to snap it. AddCat and RemoveCat change the placed list and then rebuild the
 * segments from scratch, as Awake does at start. CanPlace and GetPosition(directly: false) both
 * pick the fitting segment whose nearer x edge lies closest to the target's center. GetPosition
 * then puts the target flush against one edge of that segment and lifts it onto the segment's top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CatPlaceCollider : MonoBehaviour
{
	public int lineMask;
	/// <summary>
	/// AddCat's Contains check keeps duplicates out of this list.
	/// </summary>
	public List<Collider> _catsPlaced = new List<Collider>();
	public List<Bounds> _childBounds = new List<Bounds>();

	/// <summary>
	/// A segment fits only if it is at least as wide as the target. Distance is from the target
	/// center to the nearer segment edge: for a segment spanning x 0..4 and a target centered at 3,
	/// this gives min(3, 1) = 1.
	/// </summary>
	private static bool _CanPlace(Bounds targetBounds, Bounds childBounds, out float distance)
	{
		var bounds = childBounds;

		if (bounds.size.x < targetBounds.size.x)
		{
			distance = Single.MaxValue;
			return false;
		}

		distance = Mathf.Min(
			Mathf.Abs(bounds.min.x - targetBounds.center.x),
			Mathf.Abs(targetBounds.center.x - bounds.max.x));

		return true;
	}

	/// <summary>
	/// Fits directly only when the target lies strictly inside the segment on x; y and z are
	/// ignored.
	/// </summary>
	private static bool _CanPlaceDirectly(Bounds targetBounds, Bounds childBounds)
	{
		var bounds = childBounds;

		var canPlaceDirectly =
			targetBounds.min.x > bounds.min.x &&
			targetBounds.max.x < bounds.max.x;

		return canPlaceDirectly;
	}

	private static Vector3 _GetPosition(Vector3 targetPosition, Bounds targetBounds, Bounds childBounds, bool directly = false)
	{
		var bounds = childBounds;

		if (!directly)
		{
			// The target goes flush with the segment edge on its own side of the segment center.
			// For a segment spanning 2..6 and a 1-wide target centered at 1, the center 4 is
			// greater than 1, so x becomes 2 + 0.5 = 2.5.
			targetPosition.x = bounds.center.x > targetBounds.center.x
				? bounds.min.x + targetBounds.size.x * 0.5f
				: bounds.max.x - targetBounds.size.x * 0.5f;
		}

		// The height changes only when the target overlaps the segment, and then it is set to the
		// segment's top face.
		if (targetBounds.Intersects(bounds))
		{
			targetPosition.y = bounds.center.y + bounds.size.y * 0.5f;
		}

		return targetPosition;
	}

	private void Awake()
	{
		_RecalcChildBounds();
	}

	public bool CanPlace(Bounds targetBounds, out float distance)
	{
		distance = Single.MaxValue;

		foreach (var childBounds in _childBounds)
		{
			float dist;
			if (_CanPlace(targetBounds, childBounds, out dist) && dist < distance)
			{
				distance = dist;
			}
		}

		// If no segment fits, distance stays at MaxValue and false is returned.
		return distance != Single.MaxValue;
	}

	public bool CanPlaceDirectly(Bounds targetBounds)
	{
		foreach (var childBounds in _childBounds)
		{
			if (_CanPlaceDirectly(targetBounds, childBounds))
			{
				return true;
			}
		}

		return false;
	}

	public Vector3 GetPosition(Vector3 targetPosition, Bounds targetBounds, bool directly = false)
	{
		if (directly)
		{
			// Every matching segment overwrites the result, so the last one in the list wins.
			foreach (var childBounds in _childBounds)
			{
				if (_CanPlaceDirectly(targetBounds, childBounds))
				{
					targetPosition = _GetPosition(targetPosition, targetBounds, childBounds, directly);
				}
			}
		}
		else
		{
			// If nothing fits, the default zero-size Bounds at the origin is used for snapping.
			var bounds = new Bounds();
			var distance = Single.MaxValue;

			foreach (var childBounds in _childBounds)
			{
				float dist;
				if (_CanPlace(targetBounds, childBounds, out dist) && dist < distance)
				{
					bounds = childBounds;
					distance = dist;
				}
			}

			targetPosition = _GetPosition(targetPosition, targetBounds, bounds, directly);
		}

		return targetPosition;
	}

	public void AddCat(Collider catCollider)
	{
		if (!_catsPlaced.Contains(catCollider))
		{
			_catsPlaced.Add(catCollider);
			_RecalcChildBounds();
		}
	}

	public void RemoveCat(Collider catCollider)
	{
		if (_catsPlaced.Remove(catCollider))
		{
			_RecalcChildBounds();
		}
	}

	private void _RecalcChildBounds()
	{
		// The rebuild starts from the whole collider, and cats are cut out in placement order, so
		// each cat splits whichever segment holds its center at that point.
		_childBounds = new List<Bounds> { collider.bounds };

		foreach (var catCollider in _catsPlaced)
		{
			var catBounds = catCollider.bounds;
			var boundsToBreak = _FindBoundsToBreak(catBounds);
			_childBounds.AddRange(_BreakBounds(boundsToBreak, catBounds));
			// The split segment is removed only after its pieces are added.
			_childBounds.Remove(boundsToBreak);
		}
	}

	/// <summary>
	/// Returns the first segment whose x range strictly contains the cat's center.
	/// </summary>
	private Bounds _FindBoundsToBreak(Bounds catBounds)
	{
		foreach (var bounds in _childBounds)
		{
			if (catBounds.center.x > bounds.min.x && catBounds.center.x < bounds.max.x)
			{
				return bounds;
			}
		}

		return new Bounds();
	}

	/// <summary>
	/// Keeps a left piece from the segment's min to the cat's min and a right piece from the cat's
	/// max to the segment's max. A side is dropped when the cat covers that edge. For a segment
	/// spanning 0..10 and a cat spanning 3..5, this gives 0..3 and 5..10.
	/// </summary>
	private List<Bounds> _BreakBounds(Bounds boundsToBreak, Bounds catBounds)
	{
		var breakedBounds = new List<Bounds>();

		if (catBounds.min.x > boundsToBreak.min.x)
		{
			var bounds = new Bounds(boundsToBreak.center, boundsToBreak.size);
			bounds.SetMinMax(bounds.min, new Vector3(catBounds.min.x, bounds.max.y, bounds.max.z));
			breakedBounds.Add(bounds);
		}

		if (catBounds.max.x < boundsToBreak.max.x)
		{
			var bounds = new Bounds(boundsToBreak.center, boundsToBreak.size);
			bounds.SetMinMax(new Vector3(catBounds.max.x, bounds.min.y, bounds.min.z), boundsToBreak.max);
			breakedBounds.Add(bounds);
		}

		return breakedBounds;
	}
}
