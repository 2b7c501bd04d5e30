/*
 * Holds a floor model's doors, offset, room materials, renderers and label.
 */
using UnityEngine;

public class HallDoorsGroup : MonoBehaviour
{
	public HallDoor[] doors;
	public Vector3 offset;

	public Material[] levelMaterials;
	public Renderer[] renderers;

	public UILabel labelFloorNum;
}
