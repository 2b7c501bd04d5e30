/*
 * Moves the object back and forth along targetOffset forever. A 0-to-1 progress value advances by
 * speed times frame time, and each frame adds or removes only the matching share of the offset.
 */
using UnityEngine;

public class GUIMoving : MonoBehaviour
{
    public Vector3 targetOffset;
    public float speed;

    private float _currentPosition;
    private bool _movingForward;

    private void Start()
    {
        _movingForward = true;
        _currentPosition = 0f;
    }

    private void Update()
    {
        float step = Time.deltaTime * speed;
        if (_movingForward)
        {
            // The clamp trims the last step so the total travel is exactly targetOffset. Example:
            // speed 0.5 and a 0.1 s frame give a step of 0.05, moving 5% of the offset.
            float newPosition = Mathf.Clamp01(_currentPosition + step);
            transform.localPosition += Vector3.Lerp(Vector3.zero, targetOffset, newPosition - _currentPosition);
            _currentPosition = newPosition;

            // Direction flips only at an exact end value, which the clamp guarantees.
            if (_currentPosition == 1f)
            {
                _movingForward = false;
            }
        }
        else
        {
            float newPosition = Mathf.Clamp01(_currentPosition - step);
            transform.localPosition -= Vector3.Lerp(Vector3.zero, targetOffset, _currentPosition - newPosition);
            _currentPosition = newPosition;

            if (_currentPosition == 0f)
            {
                _movingForward = true;
            }
        }
    }
}
