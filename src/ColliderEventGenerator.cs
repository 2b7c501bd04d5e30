using System;
using UnityEngine;

/// <summary>
/// Passes the collision and trigger messages of the collider it sits on to subscribers (cat hit
/// boxes and attract points that a thrown clew reaches).
/// </summary>
public class ColliderEventGenerator : MonoBehaviour
{
    public event Action<Collision> OnCollisionEnterEvent;
    public event Action<Collider> OnTriggerEnterEvent;

    void OnCollisionEnter(Collision collision)
    {
        if (OnCollisionEnterEvent != null)
        {
            OnCollisionEnterEvent(collision);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEnterEvent != null)
        {
            OnTriggerEnterEvent(other);
        }
    }
}
