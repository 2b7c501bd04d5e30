/*
 * Pinch-zooms and one-finger pans a perspective camera, only while MovableObjectScript.timescale
 * is zero and the static _zoomDisabled flag is clear. Zoom runs while the drag container is
 * active, and Move runs while it is not. Both snap the camera back to CameraScript's backup
 * position once the field of view is back at normal. Otherwise they pass the new position through
 * FixPosition, whose limits narrow as the view widens.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    private CameraScript _cameraScript;

	public float zoomCoef = 0.05f;
	public float moveCoef = 0.05f;

	/// <summary>
	/// Static, so one setting disables zoom and pan for every instance.
	/// </summary>
	public static bool _zoomDisabled = false;
    
    void Awake()
    {
        _cameraScript = GetComponent<CameraScript>();
    }

	public void Zoom()
	{
		if(!_zoomDisabled && MovableObjectScript.timescale == 0)
		{
			if(NGUITools.GetActive(DragContainer.Instance) && Input.touchCount > 1)
			{
			    Touch touchZero = Input.touches[0];
			    Touch touchOne = Input.touches[1];

			    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			    // Positive when the fingers spread apart, which lowers the field of view; e.g.
			    // spreading by 100 pixels with zoomCoef 0.05 narrows it by 5 degrees.
			    float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;

				// The field of view is kept between 67% of the normal value and the normal value,
				// so zooming out never goes wider than the default.
				camera.fieldOfView  = Mathf.Clamp(camera.fieldOfView - zoomCoef * deltaMagnitudeDiff, _cameraScript.NormalFieldOfView * .67f, _cameraScript.NormalFieldOfView);

                if (camera.fieldOfView >= _cameraScript.NormalFieldOfView)
				{
                    transform.position = _cameraScript.BackupPosition;
				}
				else
				{
					FixPosition(transform.position.x, transform.position.y);
				}

			}
		}

	}

	public void Move()
	{
		if(!_zoomDisabled && MovableObjectScript.timescale == 0)
		{
			if(!NGUITools.GetActive(DragContainer.Instance))
			{
                if (camera.fieldOfView >= _cameraScript.NormalFieldOfView)
				{
                    transform.position = _cameraScript.BackupPosition;
				}
				else
				{
					if(Input.touchCount == 1)
					{
						Touch touch = Input.touches[0];
						Vector2 deltaPosition = touch.deltaPosition;
						// Horizontal finger movement is added and vertical movement is subtracted,
						// both scaled by moveCoef.
						FixPosition(transform.position.x + deltaPosition.x * moveCoef, transform.position.y - deltaPosition.y * moveCoef);
					}
				}
			}
		}
	}

    public void FixPosition(float newX, float newY)
    {
		// ttan is the tangent of half the vertical field of view; times the screen aspect ratio it
		// scales the horizontal limits r and l.
		float ttan = Mathf.Tan((0.5f * camera.fieldOfView) * Mathf.Deg2Rad);
        float aspect = ttan * (float)Screen.width / (float)Screen.height;
        float r = -25f + 31.3f * aspect;
        float l = -2.1f - 25.3f * aspect;

		float normalTtan = Mathf.Tan((0.5f * _cameraScript.NormalFieldOfView) * Mathf.Deg2Rad);
		float t = 10.816f / normalTtan;
		float b = 6.526f / normalTtan;

		// The vertical limits move toward each other as ttan grows: the lower one rises by b*ttan
		// and the upper one falls by t*ttan.
		float b1 = 0.0f + b * ttan;
		float t1 = 16.7f - t * ttan;

		// When an axis range has collapsed (the upper bound is not above the lower), that axis
		// falls back to the backup position instead of clamping.
		newX = (l > r) ? Mathf.Clamp(newX, r, l) : _cameraScript.BackupPosition.x;
		newY = (t1 > b1) ? Mathf.Clamp(newY, b1, t1) : _cameraScript.BackupPosition.y;

        transform.position = new Vector3(newX, newY, transform.position.z);
    }
}
