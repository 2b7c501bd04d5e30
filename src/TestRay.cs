using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug aid: CatControllerNew adds the cat's position here once a second while recordPath is
/// on, and the path is drawn as lines in the editor.
/// </summary>
public class TestRay : MonoBehaviour
{
    public List<Vector3> path = new List<Vector3>();

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        for (int i = 1; i < path.Count; i++)
        {
            Gizmos.DrawLine(path[i - 1], path[i]);
        }
    }
}
