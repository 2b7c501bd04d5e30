using UnityEngine;

/// <summary>
/// One of the two parts of a pair object. Both parts come from one prefab and point at each
/// other; the level saves the second part's pose with the first.
/// </summary>
public class PairObjectScript : MonoBehaviour
{
	public GameObject pair;
}
