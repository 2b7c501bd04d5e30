using UnityEngine;

/// <summary>
/// A block the rope passes through on its way between its two ends. With a coil linked to it, the
/// coil winds the rope through the block: lastDelta collects the length wound, and RopeGenerator
/// moves it from one side of the block to the other and sets it back to 0.
/// </summary>
public class RopeBlockObject : RopeAttachableObject
{
	public RopeCoilObject ropeCoil;

	public float lastDelta;

	/// <summary>
	/// One rope at most, because the wound length goes to the first rope that reads it.
	/// </summary>
	public override bool CanAttach()
	{
		return base.CanAttach() && ropeGenerators.Count == 0;
	}
}
