/*
 * Passes each NGUI drag delta on to eventsReceiver through SendMessage.
 */
using UnityEngine;

public class NGUIEvenetsDelegate : MonoBehaviour
{

    public GameObject eventsReceiver;

    void OnDrag(Vector2 delta)
    {
        eventsReceiver.SendMessage("OnDrag", delta);
    }
}
