using UnityEngine;

/// <summary>
/// ёи часть инвентар€. узел разделени€ предметов по типу.
/// </summary>
public class CustomizationUIGroup : MonoBehaviour
{
	/// <summary>
	/// —сылки на предметы.
	/// </summary>
	public CustomizationUI[] rows;
}
