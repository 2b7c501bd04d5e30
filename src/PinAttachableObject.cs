using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An object that can hang on a Pin: a hinge about z at the pin holds it. The level saves the
/// pin by its saveId (savePinId, 0 for none) and links it again once every object exists.
/// </summary>
public class PinAttachableObject : MonoBehaviour, ISaveComponent
{
	private const string SAVE_PIN_ID = "savePinId";

	public int savePinId;

	private Pin _pin;
	private HingeJoint _joint;

	public void SetPin(Pin pin)
	{
		_pin = pin;

		if (pin == null)
		{
			if (_joint)
				Destroy(_joint);
			_joint = null;
			return;
		}

		if (!_joint)
			_joint = gameObject.AddComponent<HingeJoint>();

		_joint.connectedBody = pin.rigidbody;
		_joint.anchor = transform.InverseTransformPoint(pin.transform.position);
		_joint.axis = Vector3.forward;
	}

	#region ISaveComponent

	public IEnumerable<KeyValuePair<string, object>> GetSaveData()
	{
		SaveScript pinSaveScript = _pin ? _pin.GetComponent<SaveScript>() : null;
		yield return new KeyValuePair<string, object>(SAVE_PIN_ID, pinSaveScript ? pinSaveScript.saveId : 0);
	}

	public void LoadSaveData(JsonParser jp)
	{
		savePinId = jp.ParseJsonInt(SAVE_PIN_ID);
	}

	#endregion
}
