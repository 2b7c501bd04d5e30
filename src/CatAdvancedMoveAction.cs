/*
 * Walks or runs the cat toward a target transform at a fixed speed. Enter fixes the travel
 * direction once from the cat's position at that moment. Update then plays the walk or run
 * animation, moves along that direction, pulls the cat down and turns it toward the target's
 * rotation.
 */
using UnityEngine;

/// <summary>
/// Custom Move etc.
/// </summary>
public class CatAdvancedMoveAction : CatAction 
{
	private Transform _targetPoint;
	private float _targetVelocity;
	private CatMoveMode _moveMode;
	private float _rotateFactor;
	private float _fadeLength;

	private Vector3 _targetDirection;
	private Quaternion _targetRotation;

	public CatAdvancedMoveAction(CatControllerNew cat, Transform targetPoint, CatMoveMode moveMode, float velocity, float rotateFactor, float fadeLength = 0.5f, bool notInterruptible = false)
		: base(cat, false, notInterruptible)
	{
		_targetPoint = targetPoint;
		_moveMode = moveMode;
		_targetVelocity = velocity;
		_rotateFactor = rotateFactor;
		_fadeLength = fadeLength;
	}

	public override void Enter() 
	{
		_SetTargetRotation(_targetPoint.position);
	    base.Enter();
	}

    /// <summary>
    /// Empty override, so interrupting does nothing, and the base NotInterruptible check is
    /// skipped.
    /// </summary>
    public override void Interrupt() 
	{

	}

    public override void Update()
    {
        if (_moveMode == CatMoveMode.Walk || _moveMode == CatMoveMode.Run)
        {            
            string currAnim = _moveMode == CatMoveMode.Run ? "run" : "walk";
            var animComponent = Cat.catAnimation;
            // Cross-fades in when the clip is not already playing; otherwise Play keeps it
            // running.
            if (!animComponent.IsPlaying(currAnim))
                animComponent.CrossFade(currAnim, _fadeLength);
            else
                animComponent.Play(currAnim);

            CharacterController contr = Cat.charController;
            contr.Move(_targetVelocity * _targetDirection * Time.deltaTime);
            // A fixed 0.9 unit downward move each frame holds the controller to the ground, and
            // CharacterController collision stops it at the surface.
            contr.Move(new Vector3(0, -.9f, 0f));
            // The cat turns toward the target's own rotation, not toward its travel direction. A
            // factor of 5 at 0.02 s per frame closes 10 percent of the gap each frame.
            contr.transform.localRotation = Quaternion.Lerp(contr.transform.localRotation, _targetPoint.rotation, Mathf.Clamp01(_rotateFactor * Time.deltaTime));
        }
    }

    private void _SetTargetRotation(Vector3 targetPoint) 
	{
		Vector3 dv = targetPoint - Cat.charController.transform.position;
		_targetRotation = Quaternion.LookRotation(new Vector3(dv.z, 0, -dv.x));
		// Flattened to the x-z plane and normalized, so the speed does not depend on distance or
		// height. If the target sits at the cat's position the direction is zero and the cat does
		// not move.
		_targetDirection = new Vector3(dv.x, 0, dv.z).normalized;
	}

    public override bool IsCompleted() 
    {
        if (_moveMode == CatMoveMode.Walk || _moveMode == CatMoveMode.Run)
        {            
            CharacterController contr = Cat.charController;
            // Arrival is the summed x and z distance below 0.25 units. Other modes never complete.
            return Mathf.Abs(contr.transform.position.x - _targetPoint.position.x) + Mathf.Abs(contr.transform.position.z - _targetPoint.position.z) < 0.25f;
        }
        return false;
    }
}
