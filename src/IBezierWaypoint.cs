using UnityEngine;

/// <summary>
/// Интерфейс для путевых точек
/// </summary>
public interface IBezierWaypoint {
	
	#region IBezierWaypoint implementation
	
	Transform LeftPoint{get; set;}
	
	Transform RightPoint{get; set;}
	
	/// <summary>
	/// CurrentPosition is read-only, unlike the settable LeftPoint and RightPoint transforms.
	/// </summary>
	Vector3 CurrentPosition{get;}
	
	#endregion
	
}
