/*
 * Saves nothing, and on load applies a saved special_mass to the object's rigidbody.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialSaveComponent : MonoBehaviour, ISaveComponent
{
    public IEnumerable<KeyValuePair<string, object>> GetSaveData()
    {
        yield break; // Если сохранения не будет, то выдает ошибку.
    }

    public void LoadSaveData(JsonParser jp)
    {
	    float mass = jp.ParseJsonFloat("special_mass");
        // A zero or negative value leaves the rigidbody's mass unchanged.
        if (mass > 0)
        {
            Rigidbody rb = gameObject.GetComponent<Rigidbody>();
            if (rb)
            {
                rb.mass = mass;
            }
        }
    }
}
