/*
 * Reuses instances of one prefab. A pooled object counts as free while it is inactive in the
 * hierarchy, so returning an object just deactivates it. Taking one reactivates the first free
 * instance, or instantiates and records a new one when none is free.
 */
using System.Collections.Generic;

using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public GameObject prefab;
    public List<GameObject> pooledObjects = new List<GameObject>();

    public GameObject GetPooledObject()
    {
        // Returned objects stay in the list, so this scan finds them again.
        GameObject go = pooledObjects.Find(x => !x.activeInHierarchy);

        if (go)
        {
            NGUITools.SetActive(go, true);
        }

        return go ?? _AddNew();
    }

    public void ReturnPooledObject(GameObject go)
    {
        NGUITools.SetActive(go, false);
    }

    private GameObject _AddNew()
    {
        GameObject go = Instantiate(prefab) as GameObject;
        pooledObjects.Add(go);

        return go;
    }
}
