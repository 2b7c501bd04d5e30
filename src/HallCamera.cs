/*
 * Sets the camera's vertical field of view so that its horizontal view spans from leftPoint to
 * rightPoint. It recomputes in Awake and on every screen size change, and raises OnFOVChanged each
 * time.
 */
using UnityEngine;
using System;

/// <summary>
/// Fits the camera's field of view between the left and right points of the hall.
/// </summary>
public class HallCamera : MonoBehaviour {   
	public Vector3 leftPoint;
	
	public Vector3 rightPoint;

    public event Action OnFOVChanged;

    void Awake() {
        RecalcCameraFieldOfView();

        ScreenSizeChangeEventListener.Instance.OnScreenSizeChange += RecalcCameraFieldOfView;
    }

    void OnDestroy() {
        if (!ScreenSizeChangeEventListener.InstanceIsNull()) {
            ScreenSizeChangeEventListener.Instance.OnScreenSizeChange -= RecalcCameraFieldOfView;
        }
    }

	private void RecalcCameraFieldOfView() {
		Vector3 pos = transform.position;
		// The angle is measured from the camera's position lowered to y = 0.
		pos.y = 0;
		
		Vector3 vec1 = leftPoint - pos;
		Vector3 vec2 = rightPoint - pos;
		
		float angleBetween = Vector3.Angle(vec1, vec2);
		
		float angle = angleBetween * Mathf.Deg2Rad;
		
		// Turns the horizontal angle h into a vertical one: 2·atan(tan(h/2)/aspect). At h = 90°
		// and aspect 2 this gives about 53°.
		float newFOV = 2 * Mathf.Atan(Mathf.Tan(angle * 0.5f) / camera.aspect);
		
		camera.fieldOfView = newFOV * Mathf.Rad2Deg;
	
        if (OnFOVChanged != null) {
            OnFOVChanged();
        }
    }
}
