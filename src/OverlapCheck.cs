using UnityEngine;
using System;

/// <summary>
/// Marks a collider that must not overlap another one. Two of them count only when their masks
/// share a kind and one of them is the player's object or the other is a trap.
/// </summary>
public class OverlapCheck : MonoBehaviour
{
	[Flags]
	public enum CheckMask
	{
		Objects = 1,
		Traps = 2
	}

	public CheckMask checkMask = CheckMask.Objects;

	/// <summary>
	/// True on an object the player places (not fixed by the level).
	/// </summary>
	public bool userObject
	{
		get
		{
			MovableObjectScript mos = transform.root.GetComponent<MovableObjectScript>();
			return mos != null && !mos.Fixed;
		}
	}
}
