using System;
using UnityEngine;

/// <summary>
/// Sits on a camera and calls back once the camera has rendered its next frame, so the picture
/// can be read then.
/// </summary>
public class CameraOnPostRender : MonoBehaviour
{
    private Action _onGrabbed;

    /// <summary>
    /// One call back per Grab; a later Grab before the render replaces the earlier one.
    /// </summary>
    public void Grab(Action onGrabbed)
    {
        _onGrabbed = onGrabbed;
    }

    void OnPostRender()
    {
        if (_onGrabbed != null)
        {
            // Cleared first: the call back renders cameras itself, which comes back here.
            Action onGrabbed = _onGrabbed;
            _onGrabbed = null;
            onGrabbed();
        }
    }
}
