/*
 * Each frame, stretches this UI object into a line between two world points. It maps each point,
 * plus its offset, to screen space through FUILoader, then places the object at the midpoint,
 * turns it toward the second point and scales it to the gap.
 */
using UnityEngine;

public class GUILine : MonoBehaviour
{
    public Transform transform1;
    public bool is1Object2D;
    public Vector3 offset1;
    public Transform transform2;
    public bool is2Object2D;
    public Vector3 offset2;

    public float spriteLength = 400.0f;

    private void Update()
    {
        if (transform1 && transform2)
        {
            Vector2 pos1 = FUILoader.Instance.CalcScreenPosition(transform1.position + offset1, is1Object2D);
            Vector2 pos2 = FUILoader.Instance.CalcScreenPosition(transform2.position + offset2, is2Object2D);

            Vector2 pos = Vector2.Lerp(pos1, pos2, 0.5f);
            Vector2 delta = pos2 - pos1;
            // Scale is the screen distance over 400, so points 200 apart give 0.5 on x and y.
            float length = delta.magnitude / 400.0f;

            gameObject.transform.localPosition = pos;
            // Turns the object's x axis along the segment from the first point to the second.
            gameObject.transform.localRotation = Quaternion.FromToRotation(Vector3.right, delta);
            gameObject.transform.localScale = new Vector3(length, length, 1);
        }
    }
}
