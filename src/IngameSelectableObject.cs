using UnityEngine;

/// <summary>
/// This has no behavior of its own; Gun derives from it.
/// </summary>
public class IngameSelectableObject: MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
