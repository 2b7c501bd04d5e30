using UnityEngine;

/// <summary>
/// A pin in the room that a PinAttachableObject hangs on: the object turns about the pin.
/// </summary>
public class Pin : MonoBehaviour
{
}
