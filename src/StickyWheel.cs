/*
 * A rotating wheel that catches balls whose BallScript allows sticking, and releases them later.
 * On contact it creates a follow point as a child of the wheel, gives it to the ball and stops the
 * ball. The balls are freed with a push away from the centre when the wheel's click object is
 * selected during play. They are freed without a push when the game stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class StickyWheel : RotatingObject
{
    public GameObject clickObject;

    public MovableObjectScript movObj;

    public float helpForce = 10;

    public List<GameObject> joinedObjects = new List<GameObject>();
    private List<GameObject> _prevJoinedObjects = new List<GameObject>();

    float previoustime = 0.0f;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Keeps a reference to the current list. FreeObjects then assigns a new list, so balls
        // freed in this step stay in the old one and cannot stick again until the next physics
        // step.
        _prevJoinedObjects = joinedObjects;

        if( MovableObjectScript.timescale == 1f
            && SelectManager.GetSelectedInGame() != null
            && clickObject == SelectManager.GetSelectedInGame() )
        {
            FreeObjects( true );
        }
        
        // Balls are freed only on the step where the time scale changes from 1 to 0.
        if( MovableObjectScript.timescale == 0f && previoustime == 1f )
        {
            FreeObjects(false);
        }
        
        previoustime = MovableObjectScript.timescale;
    }
    
    void OnIngameSelect()
    {
    }

    private void FreeObjects( bool needHelp = false )
    {
        // play sound (#574)
        if( joinedObjects.Count > 0 )
        {
            // The free sound plays only when at least one ball is held.
            movObj.Item.InvokeSpecifiedAction(movObj, "ball_free");
        }

        foreach(GameObject go in joinedObjects)
        {
            GameObject go2 = go.GetComponent<BallScript>().followPoint.gameObject;

            go.rigidbody.isKinematic = false;

            if( needHelp )
            {
                // The push points from the wheel centre to the ball's follow point in the XY
                // plane; a point straight above gives velocity (0, 10) with the default helpForce.
                Vector3 helpVec3 = ( go.GetComponent<BallScript>().followPoint.position - rotatePoint.transform.position );
				Vector2 helpLine = new Vector2(helpVec3.x, helpVec3.y).normalized * helpForce;

                go.rigidbody.AddForce( helpLine.x, helpLine.y, 0, ForceMode.VelocityChange );
            }

            go.GetComponent<BallScript>().followPoint = null;
            // Each follow point is destroyed once its ball has been detached from it.
            Destroy( go2 );
        }

        joinedObjects = new List<GameObject>();
    }

    void OnCollisionEnter(Collision collisionInfo)
    {   
        if( MovableObjectScript.timescale == 1f 
           && !joinedObjects.Contains( collisionInfo.gameObject )
           && !_prevJoinedObjects.Contains( collisionInfo.gameObject )
           && collisionInfo.gameObject.GetComponent<BallScript>() != null
           && collisionInfo.gameObject.GetComponent<BallScript>().interactionStick )
        {
            Debug.Log( Time.time + " ball stick again ! " + collisionInfo.gameObject );
            
            movObj.Item.InvokeSpecifiedAction(movObj, "ball_stick");

            GameObject go = collisionInfo.gameObject;

            GameObject followPoint = new GameObject();
            followPoint.name = "followPoint";

            // The distance from the centre is the wheel radius plus the ball radius, such as 1 +
            // 0.25 = 1.25, so the ball's centre sits just touching the rim.
            float length = radius + ((collisionInfo.gameObject.collider as SphereCollider).radius);

            Vector3 helpVec3 = ( collisionInfo.transform.position - rotatePoint.transform.position );
			Vector2 line = new Vector2(helpVec3.x, helpVec3.y).normalized * length 
                                  + new Vector2(rotatePoint.transform.position.x, rotatePoint.transform.position.y);

            followPoint.transform.position = new Vector3(line.x, line.y, 0);

            // Parenting to the wheel makes the follow point turn with it.
            followPoint.transform.parent = transform;
            go.GetComponent<BallScript>().followPoint = followPoint.transform;


            joinedObjects.Add( go );

            // Zeroing the velocities stops the ball the moment it sticks.
            go.rigidbody.velocity = Vector3.zero;
            go.rigidbody.angularVelocity = Vector3.zero;
        }
    }

}
