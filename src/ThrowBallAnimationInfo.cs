/*
 * A cat state that plays a throw animation on the cat and its clew, both at speed 1.25, and exits
 * after maxDuration seconds. When the clew's animation finishes, OnUpdate releases its rigidbody
 * with a leftward push at the top of its sphere and enables the lazy cat's hit box. A hit from
 * that rigidbody puts the lazy cat into its custom state. OnExit makes the body kinematic, hides
 * the clew and disables the hit box.
 */
using UnityEngine;

public class ThrowBallAnimationInfo : AnimationInfoComponent
{
	public float maxDuration = 10;
	
	LazyHitAnimationInfo _lazyHitAnim;
	Rigidbody _rig;
	float _startTime;
	
	public LazyHitAnimationInfo GetLazyCatAnimation()
	{
		// The collision handler is attached only when the cached reference is missing, so it is
		// not added on every entry.
		if (!_lazyHitAnim)
		{
			_lazyHitAnim = FindObjectOfType<LazyHitAnimationInfo>();
			ColliderEventGenerator col = _lazyHitAnim.hitBox;
			col.OnCollisionEnterEvent += (Collision obj) =>
			{
				if (obj.rigidbody == _rig)
				{
					_lazyHitAnim.GetComponent<CatController>().EnterCustomState(_lazyHitAnim);
				}
			};
		}
		return _lazyHitAnim;
	}

	public override void OnEnter (CatController cat)
	{
		GetLazyCatAnimation();
		
		NGUITools.SetActive(cat.goClew, true);
		
		cat.catAnimation.CrossFade(animationName, 0.2f);
		cat.goClew.animation.Play(additionalAnimation);
		
		cat.catAnimation[animationName].speed = 1.25f;
		cat.goClew.animation[additionalAnimation].speed = 1.25f;
		
		_rig = cat.goClew.GetComponentInChildren<Rigidbody>();

		_startTime = Time.time;
	}
	
	public override void OnUpdate (CatController cat)
	{
		if (_startTime + maxDuration < Time.time)
		{
			cat.ExitCurrentState();
		}
		else if (!cat.goClew.animation.IsPlaying(additionalAnimation) && _rig.isKinematic)
		{
			_rig.isKinematic = false;
			_rig.AddForceAtPosition(Vector3.left * 20, _rig.transform.position + Vector3.up * (_rig.collider as SphereCollider).radius, ForceMode.VelocityChange);
		
			_lazyHitAnim.hitBox.collider.enabled = true;
		}
	}
	
	public override void OnExit(CatController cat)
	{
		_rig.isKinematic = true;
		NGUITools.SetActive(cat.goClew, false);
		_lazyHitAnim.hitBox.collider.enabled = false;
	}
}
