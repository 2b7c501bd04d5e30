/*
 * Hands out reusable cat controllers and keeps one ObjectPooler per model key. Each pooler is
 * created on the first request for its key and is attached to this same GameObject. A cat is taken
 * with GetPooledCat and given back with ReturnPooledCat, which finds its pool through the cat's
 * own model key.
 */
using System.Collections.Generic;

using UnityEngine;

public class CatPooler : MonoBehaviour
{
    private Dictionary<string, ObjectPooler> _objPoolers = new Dictionary<string, ObjectPooler>();

    public CatControllerNew GetPooledCat(string modelKey)
    {
        if (!_objPoolers.ContainsKey(modelKey))
        {
            // The resource name is the model key prefixed with "cc_", e.g. key "x" loads "cc_x".
            // If the prefab is missing, null is returned and no pooler is registered, so a later
            // call tries the load again.
            GameObject prefab = Resources.Load<GameObject>("cc_" + modelKey);
            if (!prefab)
            {
                return null;
            }

            ObjectPooler oPooler = gameObject.AddComponent<ObjectPooler>();
            oPooler.prefab = prefab;
            _objPoolers.Add(modelKey, oPooler);
        }

        ObjectPooler pooler = _objPoolers[modelKey];

        GameObject goPooledCat = pooler.GetPooledObject();
        return goPooledCat.GetComponent<CatControllerNew>();
    }

    public void ReturnPooledCat(CatControllerNew cc)
    {
        // Requires a pooler already created for this key by GetPooledCat. Otherwise the dictionary
        // lookup throws KeyNotFoundException.
        string modelKey = cc.Customizer.catModelKey;

        ObjectPooler pooler = _objPoolers[modelKey];
        pooler.ReturnPooledObject(cc.gameObject);
    }
}
