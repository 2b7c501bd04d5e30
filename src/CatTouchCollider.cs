/*
 * Touch region on a cat that decides from pointer movement whether a drag gesture has begun, and
 * picks a random touch animation. CheckStartDelta projects the screen delta onto a forward-facing
 * plane through the object, then CheckStartDelta3D accumulates it and applies a per-type
 * threshold. ResetDelta clears the accumulators between gestures.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CatTouchCollider : MonoBehaviour
{
	public CatTouchColliderType touchColliderType;
	public Transform dragPoint;
	public Transform dragPointFixed;
	public Vector3 dragOffsetFixed;
	public Transform standRotPoint;

	public String[] clipNames;
	public float clipVolumeFactor = 1;

	protected Vector2 _delta;
	protected Vector2 _deltaAbs;
	protected Boolean _prevHit;

	public void ResetDelta()
	{
		_delta = Vector2.zero;
		_deltaAbs = Vector2.zero;
		_prevHit = false;
	}

	/// <summary>
	/// Thresholds apply to accumulated world movement. ClickOnly never starts, Tail needs net
	/// rightward x over 1, and Common needs total absolute x over 2, so back-and-forth counts.
	/// Other types need net upward y over 1.
	/// </summary>
	public virtual Boolean CheckStartDelta3D(Vector2 delta)
	{
		_delta += delta;
		_deltaAbs += new Vector2(Mathf.Abs(delta.x), Mathf.Abs(delta.y));

		switch (touchColliderType)
		{
			case CatTouchColliderType.ClickOnly:
				return false;
			case CatTouchColliderType.Tail:
				return _delta.x > 1;
			case CatTouchColliderType.Common:
				return _deltaAbs.x > 2;
			default:
				return _delta.y > 1;
		}
	}

	public virtual CatTouchCollider GetRealCollider(CatControllerNew cat)
	{
		return this;
	}

	/// <summary>
	/// Checks the start delta. If true - playing this animation
	/// </summary>
	/// <returns><c>true</c>, if start delta was checked, <c>false</c> otherwise.</returns>
	public virtual Boolean CheckStartDelta(Vector2 delta)
	{
		if (touchColliderType == CatTouchColliderType.ClickOnly) return false;

		var isHit = _IsHit(collider);

		// _prevHit allows one more measured call after the pointer leaves the collider, so a fast
		// drag that slips off still counts once.
		if (isHit || _prevHit)
		{
			_prevHit = isHit;
			var plane = new Plane(Vector3.forward, transform.position);
			Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
			float distance;
			if (plane.Raycast(ray1, out distance))
			{
				Vector3 hicPoint1 = ray1.GetPoint(distance);
				Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition + new Vector3(delta.x, delta.y, 0));
				if (plane.Raycast(ray2, out distance))
				{
					Vector3 hicPoint2 = ray2.GetPoint(distance);
					return CheckStartDelta3D(hicPoint2 - hicPoint1);
				}
			}
		}
		return false;
	}

	public AnimationInfoComponent GetRandomAnimationInfo()
	{
		// Only components flagged touchAnimation are candidates; the result is null when there are
		// none.
		var animationInfoComponents = new List<AnimationInfoComponent>(GetComponents<AnimationInfoComponent>())
			.FindAll(x => x.touchAnimation);
		return animationInfoComponents.Count > 0
			? animationInfoComponents[UnityEngine.Random.Range(0, animationInfoComponents.Count)]
			: null;
	}

	protected Boolean _IsHit(Collider col)
	{
		RaycastHit hic;
		// The ray runs from the main camera through the mouse position and stops at 100 units; a
		// disabled collider never counts as hit.
		if (col.enabled && col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hic, 100)) return true;

		return false;
	}
}
