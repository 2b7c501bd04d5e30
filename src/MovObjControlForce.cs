/*
 * ChangeValue maps v in -1..1 to an x position between minPosX and maxPosX. For example, with
 * -2..2, v 0.5 gives 1.
 */
using UnityEngine;

public class MovObjControlForce : MoveObjControl
{
    public float minPosX;
    public float maxPosX;

    public void ChangeValue(float v)
    {
        v = Mathf.Clamp(v, -1.0f, 1.0f);
        Vector3 vec = transform.localPosition;
        vec.x = Mathf.Lerp(minPosX, maxPosX, (v + 1.0f) * 0.5f);
        transform.localPosition = vec;
    }

}
