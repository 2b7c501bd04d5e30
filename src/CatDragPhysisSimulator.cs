/*
 * Keeps a single hinge-joint rig, loaded on first use from the "CatDragPhysicsSimulator" resource.
 * Its moving end follows a drag point each frame, so the connected rigidbody swings behind it, and
 * GetAngle reports that swing. Enabling activates the rig and restarts it from rest at the new
 * drag point. Disabling deactivates it only for the same drag point.
 */
using UnityEngine;

public class CatDragPhysisSimulator : MonoBehaviour {

    private static CatDragPhysisSimulator _instance;

    public HingeJoint joint;
    public Transform moveTransform;
    public Transform connectedTransform;
    public Rigidbody connectedRigidbody;

    public Vector3 startOffset;
    private Transform _dragPoint;

    private static Vector3 _defaultLocalPos;

    public static CatDragPhysisSimulator Instance
    {
        get
        {
            if (_instance == null) {
                var catSimObject = Object.Instantiate(Resources.Load("CatDragPhysicsSimulator")) as GameObject;
                _instance = catSimObject.GetComponent<CatDragPhysisSimulator>();
            }
            return _instance;
        }
    }

    public static void EnableDragPhysicsSim(Transform dragPoint)
    {
        NGUITools.SetActive(CatDragPhysisSimulator.Instance.gameObject, true);        
        CatDragPhysisSimulator.Instance.StartSimulation(dragPoint);
    }

    public static void DisableDragPhysicsSim(Transform dragPoint)
    {
        // A caller whose drag point has since been replaced cannot switch off the newer
        // simulation.
        if (CatDragPhysisSimulator.Instance._dragPoint == dragPoint) {
            NGUITools.SetActive(CatDragPhysisSimulator.Instance.gameObject, false);
        }
    }

    public void StartSimulation(Transform dragPoint)
    {
        enabled = true;
        _dragPoint = dragPoint;
        moveTransform.position = _dragPoint.position;
        connectedTransform.position = moveTransform.position + startOffset;
        joint.connectedAnchor = startOffset;
        
        // Clearing the velocities stops motion from an earlier drag carrying into this one.
        connectedRigidbody.velocity = Vector3.zero;
        connectedRigidbody.angularVelocity = Vector3.zero;
    }

    public float GetAngle()
    {
        return -joint.angle;
    }

    void Update()
    {
        moveTransform.position = _dragPoint.position;
    }
}
