/*
 * During a touch animation, eases the cat toward a target fixed at entry: its position plus
 * smoothOffset rotated by its facing. This happens only while the clip time is inside the move
 * interval and the corrected target lies within 1.5 units in |y|+|z|.
 */
using UnityEngine;

public class TouchAnimationInfo : AnimationInfoComponent 
{
	public Vector3 smoothOffset;
	
	public float moveIntervalStartTime;
	public float moveIntervalEndTime;
	
	Vector3 _targetPosition;
	
	public override void OnEnter (CatControllerNew cat)
	{
		base.OnEnter (cat);
		
		_targetPosition = cat.transform.position + cat.transform.rotation * smoothOffset;
	}
	
	public override void OnUpdate (CatControllerNew cat)
	{
		base.OnUpdate (cat);
		
		if (cat.catAnimation.IsPlaying(animationName)
			&& cat.catAnimation[animationName].time > moveIntervalStartTime
			&& cat.catAnimation[animationName].time < moveIntervalEndTime)
		{
			Transform tr = cat.transform;
			Vector3 newPos = cat.FixTargetPosition(_targetPosition, false);
			 
			Vector3 dt = tr.position - newPos;
			if (Mathf.Abs(dt.y) + Mathf.Abs(dt.z) < 1.5f)
			{
				tr.position = Vector3.Lerp(tr.position, newPos, 1 * Time.deltaTime);
			}
		}
	}
}
