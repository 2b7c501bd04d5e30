using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A coil linked to a rope block. While the game runs, every turn of the coil around z winds rope
/// through the block: the angle turned times radius is added to the block's lastDelta.
/// </summary>
public class RopeCoilObject : MonoBehaviour, ISaveComponent
{
	private const string ROPE_BLOCK_ID = "ropeBlockId";

	public float radius = 0.5f;

	/// <summary>
	/// The saveId of the linked block, read from the level data; LevelSerializer links the block
	/// with that saveId.
	/// </summary>
	public int saveRopeBlockId;

	private RopeBlockObject _ropeBlock;
	private float _prevAngle;

	public void SetRopeBlock(RopeBlockObject rbo)
	{
		if (_ropeBlock && _ropeBlock.ropeCoil == this)
		{
			_ropeBlock.ropeCoil = null;
		}

		_ropeBlock = rbo;
		if (_ropeBlock)
		{
			_ropeBlock.ropeCoil = this;
		}
	}

	void Start()
	{
		_prevAngle = transform.eulerAngles.z;
	}

	void FixedUpdate()
	{
		float angle = transform.eulerAngles.z;
		// Turns made while the game is stopped wind nothing; the ropes are rebuilt at each stop.
		if (MovableObjectScript.timescale == 1f && _ropeBlock)
		{
			// Example: a quarter turn (90 degrees) with radius 0.5 winds about 0.785.
			_ropeBlock.lastDelta += Mathf.DeltaAngle(_prevAngle, angle) * Mathf.Deg2Rad * radius;
		}
		_prevAngle = angle;
	}

	#region ISaveComponent

	public IEnumerable<KeyValuePair<string, object>> GetSaveData()
	{
		SaveScript blockSave = _ropeBlock ? _ropeBlock.GetComponent<SaveScript>() : null;
		yield return new KeyValuePair<string, object>(ROPE_BLOCK_ID, blockSave ? blockSave.saveId : 0);
	}

	public void LoadSaveData(JsonParser jp)
	{
		saveRopeBlockId = jp.ParseJsonInt(ROPE_BLOCK_ID, 0);
	}

	#endregion
}
