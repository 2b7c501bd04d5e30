using UnityEngine;

/// <summary>
/// Marks the table door of a room. A room that has one makes its cats take their special
/// waypoints, and the lazy cat turns to the rotation of the object it bumps that holds one.
/// </summary>
public class CatTableDoor : MonoBehaviour
{
}
