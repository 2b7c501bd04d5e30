using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object a rope can be tied to. The rope ends at attachPoint, and every RopeGenerator that
/// uses this object lists itself in ropeGenerators while it exists.
/// </summary>
public class RopeAttachableObject : MonoBehaviour
{
	/// <summary>
	/// Where the rope is tied; the object itself when none is set.
	/// </summary>
	public GameObject attachPoint;

	/// <summary>
	/// The end with the higher priority decides a rope's orientation (RopeGenerator.DefineOrientation).
	/// </summary>
	public int priorityOrientation;

	/// <summary>
	/// Set on the two loose ends that RopeGenerator creates for a cut rope.
	/// </summary>
	public bool isBreakPoint;

	public List<RopeGenerator> ropeGenerators = new List<RopeGenerator>();

	/// <summary>
	/// An object without a rigidbody never moves, so a rope end tied to it stays in place.
	/// </summary>
	public bool Fixed
	{
		get { return rigidbody == null; }
	}

	/// <summary>
	/// A hinged object (a door) swings around its joint instead of following the rope freely.
	/// </summary>
	public bool hingeJointExists
	{
		get { return hingeJoint != null; }
	}

	protected virtual void Awake()
	{
		if (!attachPoint)
		{
			attachPoint = gameObject;
		}
	}

	/// <summary>
	/// The loose ends of a cut rope take no new rope.
	/// </summary>
	public virtual bool CanAttach()
	{
		return !isBreakPoint;
	}
}
