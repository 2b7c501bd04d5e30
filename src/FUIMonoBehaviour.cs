/*
 * Empty behaviour that FUIObject3DPerson uses as the coroutine host.
 */
using UnityEngine;

public class FUIMonoBehaviour : MonoBehaviour
{

    void Start()
    {
    
    }

    void Update()
    {
    
    }
}
