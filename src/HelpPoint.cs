using UnityEngine;
using System.Json;

public class HelpPoint : MonoBehaviour {
	
	JsonObject joGameObject;
	/// <summary>
	/// Static, so one value is shared by all instances and outlives scene loads.
	/// </summary>
	public static bool used = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
