using UnityEngine;
using System;

/// <summary>
/// An item of the inventory bar: the template of one kind of level object (prefabId, loaded from
/// Resources by prefabName) and the number of them the player may still place. Pressed, it puts
/// a new object under the pointer. Its objects report their specified actions ("ball_stick",
/// "lamp_activate", ...) through it: the action's sound plays on the object and the subscribers
/// get the action's name.
/// </summary>
public class DragItem : MonoBehaviour, IBaseEventGenerator
{
	public const string BACK_ACTIVE = "inventory_back_active";
	public const string BACK_NOT_ACTIVE = "inventory_back";

	/// <summary>
	/// A named action of this item's objects and the sound it plays.
	/// </summary>
	[Serializable]
	public class SpecifiedAction
	{
		public string name;
		public AudioClip sound;
	}

	public int prefabId;
	public string prefabName;

	public UISprite spriteBack;
	public UISprite spriteDefault;
	public UISprite spriteSelect;
	public int spriteDepth;
	public UILabel labelNumber;

	public SpecifiedAction[] specifiedActions = new SpecifiedAction[0];

	private int _count;
	private int _maxCount;
	private bool _isEnabled = true;
	private BaseEventHandler _specifiedAction;

	public bool IsEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}

	#region IBaseEventGenerator implementation

	public void SubscribeEventHandler(BaseEventHandler beh)
	{
		_specifiedAction += beh;
	}

	public void UnsubscribeEventHandler(BaseEventHandler beh)
	{
		_specifiedAction -= beh;
	}

	#endregion

	void Start()
	{
		_UpdateNumber();
	}

	/// <summary>
	/// count objects are left to place, out of maxCount.
	/// </summary>
	public void SetNumbers(int count, int maxCount)
	{
		_count = count;
		_maxCount = maxCount;
		_UpdateNumber();
	}

	/// <summary>
	/// True while one more object may be taken.
	/// </summary>
	public bool CheckLimit()
	{
		return _count > 0;
	}

	public void DecrementNumber()
	{
		if (_count > 0)
			_count--;
		_UpdateNumber();
	}

	/// <summary>
	/// An object came back; never more than the level gives.
	/// </summary>
	public void IncrementNumber()
	{
		if (_count < _maxCount)
			_count++;
		_UpdateNumber();
	}

	public GameObject CreateObjectByPrefab(int saveId, bool Fixed, int marker, bool fromInventory, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		GameObject instance = GameObject.Instantiate(prefab, position, rotation) as GameObject;

		SaveScript saveScript = instance.GetComponent<SaveScript>();
		if (saveScript)
		{
			saveScript.saveId = saveId;
			saveScript.prefabId = prefabId;
			saveScript.Marker = marker;
			saveScript.TimeCreated = Time.time;
		}

		MovableObjectScript mos = instance.GetComponent<MovableObjectScript>();
		if (mos)
		{
			mos.Fixed = Fixed;
			mos.Item = this;
		}

		// The two parts of a pair come in one prefab and are placed apart.
		PairObjectScript pairObject = instance.GetComponent<PairObjectScript>();
		if (pairObject && pairObject.pair)
		{
			pairObject.pair.transform.parent = null;

			MovableObjectScript pairMos = pairObject.pair.GetComponent<MovableObjectScript>();
			if (pairMos)
			{
				pairMos.Fixed = Fixed;
				pairMos.Item = this;
			}
		}

		if (fromInventory)
			DecrementNumber();

		SettingsUtil.LoadParamsForGameObject(instance);

		return instance;
	}

	/// <summary>
	/// A pair object with the pose and the fixed state of its second part.
	/// </summary>
	public GameObject CreateObjectByPrefab(int saveId, bool Fixed, int marker, bool fromInventory, Vector3 position, Quaternion rotation, bool pairFixed, Vector3 posPair, Quaternion rotPair)
	{
		GameObject instance = CreateObjectByPrefab(saveId, Fixed, marker, fromInventory, position, rotation);

		PairObjectScript pairObject = instance.GetComponent<PairObjectScript>();
		if (pairObject && pairObject.pair)
		{
			pairObject.pair.transform.position = posPair;
			pairObject.pair.transform.rotation = rotPair;

			MovableObjectScript pairMos = pairObject.pair.GetComponent<MovableObjectScript>();
			if (pairMos)
				pairMos.Fixed = pairFixed;
		}

		return instance;
	}

	public void InvokeSpecifiedAction(MovableObjectScript mos, string actionName)
	{
		foreach (SpecifiedAction action in specifiedActions)
		{
			if (action.name == actionName && action.sound)
			{
				// A sound that is still playing on the object is not started again.
				AudioSource source = mos.audio;
				if (!source)
					source = mos.gameObject.AddComponent<AudioSource>();

				if (source.clip != action.sound || !source.isPlaying)
				{
					// Plays the source's clip at the sound volume; the source does not loop.
					source.clip = action.sound;
					SoundUtil.Instance.PlaySoundLoop(source);
				}
			}
		}

		if (_specifiedAction != null)
			_specifiedAction(mos, new DragEventsArgs(actionName));
	}

	/// <summary>
	/// Pressed, the item gives a new object that follows the pointer until it is let go.
	/// </summary>
	private void OnPress(bool isDown)
	{
		if (!isDown || !IsEnabled || !CheckLimit() || MovableObjectScript.timescale != 0f)
			return;

		GameObject prefab = Resources.Load(prefabName) as GameObject;
		Vector2 pointer = SelectManager.GetRoomMousePosition();
		Vector3 position = new Vector3(pointer.x, pointer.y, prefab.transform.position.z);

		GameObject instance = CreateObjectByPrefab(0, false, 0, true, position, prefab.transform.rotation);
		MovableObjectScript mos = instance.GetComponent<MovableObjectScript>();
		if (mos)
			mos.StartFollow(SelectMode.Follow, true);
	}

	private void _UpdateNumber()
	{
		if (labelNumber)
			labelNumber.text = _count.ToString();
	}
}
