/*
 * Rotates this control's parent so it points from the selected room position toward the mouse
 * while Fire1 is held. This happens only when the occupied movable object uses click-and-drag with
 * that action enabled. Subscribers are notified after every rotation.
 */
using UnityEngine;

public class MovObjControlCircle : MoveObjControl, IBaseEventGenerator
{
    #region IBaseEventGenerator implementation

    public event BaseEventHandler ActionRotate;

    public void SubscribeEventHandler(BaseEventHandler beh)
    {
        ActionRotate += beh;
    }

    public void UnsubscribeEventHandler(BaseEventHandler beh)
    {
        ActionRotate -= beh;
    }

    #endregion

    public void ResetAngle(float angle)
    {
        Transform t = transform.parent;
        // Rotates by the difference from the current z angle, so the parent ends at an absolute
        // angle. For example, from 30 to 90 it turns by 60.
        t.Rotate(Vector3.forward, angle - t.rotation.eulerAngles.z);
    }

    // Update is called once per frame
    private void Update()
    {
        // @Mouse
        if (InputUtil.IsFire1())
        {
            if (MovableObjectScript.occupied)
            {
                MovableObjectScript mos = MovableObjectScript.occupied.GetComponent<MovableObjectScript>();
                if (mos && mos.selectMode == SelectMode.ClickAndDrag && mos.IsActionEnabled(MovObjEnabledActions.ClickAndDrag))
                {
                    Vector2 mouse = SelectManager.GetRoomMousePosition();
                    Vector2 point = SelectManager.GetInstance().GetRoomSelectedPosition();

                    // Vector2.Angle gives 0 to 180 measured from up. The sign makes the angle
                    // positive when the mouse is right of the point, and Mathf.Sign gives +1 at
                    // zero.
                    float angle = Mathf.Sign(mouse.x - point.x) * Vector2.Angle(Vector2.up, mouse - point);
                    Transform t = transform.parent;
                    // The target is in -180 to 180, but eulerAngles.z is 0 to 360. A target of -90
                    // from 350 rotates by -440, ending at 270, which is the same as -90.
                    t.Rotate(Vector3.forward, angle - t.rotation.eulerAngles.z);

                    // Raised once per frame while dragging, with null event data.
                    if (ActionRotate != null)
                        ActionRotate(this, null);
                }
            }
        }
    }
}
