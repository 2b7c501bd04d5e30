/*
 * Manages one hall floor. ShowFloor parents a floor model under it, moves it to the model's
 * HallDoorsGroup offset and binds each door to its level through UpdateDoors; HideFloor detaches
 * the model. It places up to five cat objects on shuffled X and Z slots and opens or closes all
 * doors as the floor gains or loses centre. RotateLabels swaps door labels for stars by rotation
 * angle.
 */
using System.Collections.Generic;
using static ExtensionMethods;
using UnityEngine;

public class HallFloor : MonoBehaviour
{
	private static float[] OffsetsX = new[] { -24f, -12f, 0f, 12f, 24f };
	private static float[] OffsetsZ = new[] { 1.5f, 5f, 8.5f, 12f, 15.5f };
	
	public float offset;
	public int floorNum = 0;
	
	public GameObject Model { get; private set; }

	/// <summary>
	/// Shuffled permutations of slot indices, built on the first AddHallCat call; slot i takes its
	/// X and Z from them independently.
	/// </summary>
	private int[] _offsetsOrderX;
	private int[] _offsetsOrderZ;

	public void AddHallCat(HallCat hallCat)
	{
		if (_offsetsOrderX == null)
		{
			int catsCount = OffsetsX.Length;
			_offsetsOrderX = new int[catsCount];
			_offsetsOrderZ = new int[catsCount];
			for (int i = 0; i < catsCount; ++i)
			{
				_offsetsOrderX[i] = i;
				_offsetsOrderZ[i] = i;
			}
			_offsetsOrderX.Shuffle();
			_offsetsOrderZ.Shuffle();
		}

		// Fills the first empty slot; once all five are taken, the cat is not added.
		for (int i = 0; i < _hallCatsMB.Length; ++i)
		{
			if (_hallCatsMB[i] == null)
			{
				// With Z index k the scale is 1 - 0.1 * (4 - k): k = 4 gives 1.0, k = 0 gives 0.6,
				// and the depth is k + 1.
				float volumeScale = Mathf.Max(1f - 0.1f * (_offsetsOrderZ.Length - _offsetsOrderZ[i] - 1), 0.1f);
				_hallCatsMB[i] = InstantiateHallCatMB(hallCat, new Vector3(OffsetsX[_offsetsOrderX[i]], 0.0f, OffsetsZ[_offsetsOrderZ[i]]), offset, _offsetsOrderZ[i] + 1, volumeScale);
				return;
			}
		}
	}

	public IEnumerable<HallCatMB> GetFloorCats()
	{
		// Stops at the first empty slot; AddHallCat fills slots in order and ClearCats empties
		// them all.
		for (int i = 0; i < _hallCatsMB.Length; ++i)
		{
			if (_hallCatsMB[i] != null)
			{
				yield return _hallCatsMB[i];
			}
			else
			{
				yield break;
			}
		}
	}

	public void ClearCats()
	{
		// Controllers are returned before the cat objects are destroyed.
		_ReturnCatControllers();
		for (int i = 0; i < _hallCatsMB.Length; ++i)
		{
			if (_hallCatsMB[i] != null)
			{
				Destroy(_hallCatsMB[i].gameObject);
				_hallCatsMB[i] = null;
			}
		}
	}

	public void ShowFloor(GameObject goModel)
	{
		goModel.transform.parent = transform;
		goModel.transform.localPosition = Vector3.zero;
		Model = goModel;
		NGUITools.SetActive(gameObject, true);
		// The model moves to its group's offset after the floor is activated.
		goModel.transform.localPosition = goModel.GetComponent<HallDoorsGroup>().offset;
		UpdateDoors();
	}
	
	public void HideFloor()
	{
		_ReturnCatControllers();

		if (Model)
		{
			Model.transform.parent = null;
			Model = null;
		}
		
		NGUITools.SetActive(gameObject, false);
	}
	
	public void UpdateDoors()
	{
		LevelStorage ls = LevelStorage.GetInstance();
		HallDoorsGroup hdg = Model.GetComponent<HallDoorsGroup>();
		HallDoor[] doors = hdg.doors;
		for (int i = 0; i < doors.Length; ++i)
		{
			doors[i].SetLevel(ls.GetLevelStruct(floorNum, i));
			doors[i].StopAllCoroutines();
		}
		
		if (hdg.labelFloorNum)
		{
			Level lvl = ls.GetLevelStruct(floorNum, 0);
			// Integer division: room 2, level 8 gives 10 + 2 + 1 = 13.
			int temp = (lvl.NumRoom - 1) * 10 + (lvl.NumLevel / 4) + 1;
			hdg.labelFloorNum.SetLocalizedText(temp.ToString());
		}
		
		Level level = ls.GetLevelStruct(floorNum, 0);
		if (!level.Bonus)
		{
			// change material on floor
			foreach (var r in hdg.renderers)
			{
				// Regular floors use their room's material at index NumRoom - 1, reassigned only
				// when it differs.
				if (r.sharedMaterial != hdg.levelMaterials[level.NumRoom - 1])
				{
					r.sharedMaterial = hdg.levelMaterials[level.NumRoom - 1];
				}
			}
		}
	}
	
	public void OnCenterFloor(bool value)
	{
		if (!Model)
		{
			return;
		}
		
		HallDoorsGroup hdg = Model.GetComponent<HallDoorsGroup>();
		
		HallDoor[] doors = hdg.doors;
		for (int i = 0; i < doors.Length; ++i)
		{
			if (value)
			{
				doors[i].AnimateOpenDoor();
			}
			else
			{
				doors[i].AnimateCloseDoor();
			}
		}
	}
	
	public HallDoor this[int index]
	{
		get
		{
			return Model.GetComponent<HallDoorsGroup>().doors[index];
		}
	}

	public void RotateLabels(float currentRotateAngle)
	{
		HallDoor[] doors = Model.GetComponent<HallDoorsGroup>().doors;
		foreach (var door in doors)
		{
			Transform dadTransform = door.label.transform.parent as Transform;
			dadTransform.rotation = Quaternion.Euler(currentRotateAngle, 0, 0);
			// From 90 to 270 degrees the labels hide and the star sprites show instead, overriding
			// what SetLevel chose.
			bool flipLabel = currentRotateAngle >= 90f && currentRotateAngle <= 270;
			NGUITools.SetActive(door.label.gameObject, !flipLabel);
			foreach (var sprite in door.spriteStars)
			{
				NGUITools.SetActive(sprite.gameObject, flipLabel);
			}
		}
	}

	private HallCatMB[] _hallCatsMB = new HallCatMB[OffsetsX.Length];

	private HallCatMB InstantiateHallCatMB(HallCat hallCat, Vector3 offset, float floorOffset, int depth = 0, float catVolumeScale = 1.0f)
	{
		// All fields are set before LoadAvatar and ChangeName run.
		GameObject go = new GameObject(hallCat.GetName(), new System.Type[] { typeof(HallCatMB) });
		HallCatMB hcMB = go.GetComponent<HallCatMB>();
		
		hcMB.CatInfo = hallCat;
		
		hcMB.transform.position = transform.position;
		hcMB.StartOffset = offset;
		hcMB.floorOffset = floorOffset;
		hcMB.avatarDepth = depth;
		hcMB.catVolumeScale = catVolumeScale;
		
		hcMB.LoadAvatar();
		hcMB.ChangeName();
		
		return hcMB;
	}

	private void _ReturnCatControllers()
	{
		foreach (var catMb in GetFloorCats())
		{
			catMb.ReturnCatController();
		}
	}
}
