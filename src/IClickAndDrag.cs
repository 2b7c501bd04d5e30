using UnityEngine;

/// <summary>
/// This interface has no access modifier, so it is internal, and only types in the same assembly
/// can implement or reference it.
/// </summary>
interface IClickAndDrag {
	/// <summary>
	/// Determines whether this instance is panel enabled.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is panel enabled; otherwise, <c>false</c>.
	/// </returns>
	bool IsPanelEnabled();
	
	/// <summary>
	/// If click and drag, then do this
	/// </summary>
	void OnClickAndDrag();
	
	/// <summary>
	/// Gets the drag value. Drag value cannot be less, than 0.0f and greater, than 1.0;
	/// </summary>
	/// <returns>
	/// The drag value.
	/// </returns>
	///
	float GetDragValue();
	
	/// <summary>
	/// Gets the drag arrows offset. It's going to be 'modelViewMatrix.MultiplyVector''ed
	/// </summary>
	/// <returns>
	/// The drag arrows offset.
	/// </returns>
	Vector2 GetDragArrowsOffset();
}
