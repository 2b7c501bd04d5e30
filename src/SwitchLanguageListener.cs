/*
 * Empty component class that declares no members.
 */
using UnityEngine;

public class SwitchLanguageListener : MonoBehaviour
{
	
}
