/*
 * Moves the menu camera smoothly toward a target transform and snaps it there once it is within
 * 0.1 units. Awake saves the starting pose so ResetTarget can return to it; arriving back there
 * restarts the camera's animation clip from the beginning, while SetTarget stops that animation.
 * Setting TargetTransform copies the target's pose at that moment, so later movement of the target
 * is not followed.
 */
using UnityEngine;

/// <summary>
/// Скрипт контролирует движение камеры в главном меню
/// </summary>
public class MainMenuCameraController : MonoBehaviour
{
    /// <summary>
    /// Начальная точка камеры
    /// </summary>
    public Transform mainTransform;

    private Transform _targetTransform;

    public Transform TargetTransform
    {
        get { return _targetTransform; }
        set
        {
            _targetTransform = value;
            if (_targetTransform)
            {
                _targetPosition = _targetTransform.position;
                _targetRotation = _targetTransform.rotation;
            }
        }
    }

    /// <summary>
    /// Конечная точка камеры
    /// </summary>
    private Vector3 _targetPosition;

    private Quaternion _targetRotation;

    public float moveSpeedFactor = 7.0f;

    void Awake()
    {
        // Сохраняем текущий Transform как начальный
        GameObject go = new GameObject("CameraStartPosition");
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        mainTransform = go.transform;
    }

    public void ResetTarget()
    {
        TargetTransform = mainTransform;
    }

    public void SetTarget(Transform targetTransform)
    {
        TargetTransform = targetTransform;
        animation.Stop();
    }

    void Update()
    {
        if (TargetTransform)
        {
            if (Vector3.Distance(transform.position, _targetPosition) < 0.1f)
            {
                transform.position = _targetPosition;
                transform.rotation = _targetRotation;

                if (TargetTransform == mainTransform)
                {
                    animation[animation.clip.name].time = 0;
                    animation.Play();
                }

                // Clearing the target stops any further movement until a new target is set.
                TargetTransform = null;
            }
            else
            {
                // Lerp by speed times frame time covers a fixed share of the remaining distance
                // each frame, so the motion slows near the target. With factor 7 at 60 fps, that
                // is about 12 percent per frame.
                transform.position = Vector3.Lerp(transform.position, _targetPosition, moveSpeedFactor * Time.deltaTime);
                transform.rotation = Quaternion.Slerp(transform.rotation, _targetRotation, moveSpeedFactor * Time.deltaTime);
            }
        }
    }
}
