/*
 * Builds and maintains a chain of physics ropes along an ordered list of attachment points, with
 * one UltimateRope for each adjacent pair, so that ropes[i] spans controlPoints[i] and
 * controlPoints[i + 1]. Start copies startControlPoints into controlPoints, records each span's
 * rest length and calls GenerateRopes, which destroys the existing ropes and rebuilds them. On
 * each physics step, FixedUpdate either carries out a break recorded by OnEventBreak, or runs
 * MoveRope on each unbroken section to shift length between spans and regenerate them. The link
 * count, solver iterations and link mass all come from the Calc helpers, which rely on that index
 * pairing. Tension is set through SetUpDown and is saved and loaded; it scales the rest lengths
 * and the link mass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RopeGenerator : MonoBehaviour, IConfigurableComponent, ISaveComponent, IUpDown {

    public List<RopeAttachableObject> startControlPoints;

    private List<RopeAttachableObject> controlPoints = new List<RopeAttachableObject>();
    /// <summary>
    /// Rest length for each span, measured when GenerateRopes is called with both skipToStart and
    /// recalcStartLength. Later resets and CheckRopeStretched read it.
    /// </summary>
    private float[] startRopeLength;

    public List<UltimateRope> ropes = new List<UltimateRope>();

    public Material ropeMaterial;
    public Material ropeSectionMaterial;
    public float ropeDiameter = 0.1f;
    public int numLinks = 8;
    public int minNumLink = 2;
    public int maxNumLink = 7;
    public float averLinkLenght = 1f;
    public UltimateRope.EColliderType colliderType = UltimateRope.EColliderType.Capsule;
    public int colliderSkip = 0;
	public float totalLinkMass = 0.625f;
    public int linkSolverItarations = 100;
    public float linkJointMaxForce = 0.1f;

    public bool breaked = false;
    private bool stretched = false;
    /// <summary>
    /// Kept in [-50, 50] by ChangeTension. GetTensionFactor turns it into a length multiplier: 20
    /// gives 1.2 and -30 gives 0.7.
    /// </summary>
    private int tension;

    public float breakPointMass = 0.25f;
    public float breakPointColliderRadius = 0.1f;
    public float regenerateMinDistance = 0.1f;
    public float ropeMinLength = 0.2f;
    public float minCoilDelta = 0.1f;

    public float spaceMaxDistanceForHinge = 0.4f;
    public float spaceMaxDistance = 0.4f;
    public float ropeMaxExtendFactor = 1.2f;
    public float reactionOnPressureFactor = 1f;

    public float massFactorPosTension = 0.075f;
    public float massFactorStrong = 2.5f;
    public float massFactorFall = 10f;
    public float criticalObjectMass = 25f;

    public float LinkJointAngularXLimit = 5f;
    public float LinkJointAngularYLimit = 5f;
    public float LinkJointAngularZLimit = 90f;
    public float LinkJointAngularXLimitBreaked = 60f;
    public float LinkJointAngularYLimitBreaked = 60f;
    public float LinkJointAngularZLimitBreaked = 30f;
    public ConfigurableJointMotion jointMotion = ConfigurableJointMotion.Free;

    public bool Fixed = true;
    /// <summary>
    /// A pending break. OnEventBreak sets these three fields, and the next FixedUpdate uses them in
    /// BreakRope, so the rope is split inside the physics step rather than in the event callback.
    /// </summary>
    private bool eventBreaked = false;
    private UltimateRope eventBreakedRope;
    private Vector3 eventBreakedPosition;

    /// <summary>
    /// Starts at the lowest float, so the first click can never fall within the 0.5 s double-click
    /// window in OnEventClick.
    /// </summary>
    private float lastClickTime = -float.MaxValue; 

    /// <summary>
    /// Created once in Start. They are inserted into controlPoints when a rope breaks, and their
    /// colliders are enabled only while the rope is broken.
    /// </summary>
    private GameObject breakPoint1;
    private GameObject breakPoint2;

    public bool MustSave;

    private bool mouseOver = false;

    /// <summary>
    /// Each generator adds itself in Start and removes itself in OnDestroy.
    /// </summary>
    public static List<RopeGenerator> ropeGeneratorList = new List<RopeGenerator>();

    /// <summary>
    /// Cycles from 0 to regenerateFrequency - 1 on each simulated step. MoveRope balances lengths
    /// only when the counter is 0, which with 10 means once every ten steps.
    /// </summary>
    private int moveRopeCounter = 0;
    private int regenerateFrequency = 10;

    private float GetTensionFactor() {
        return 1f + tension * 0.01f;
    }

    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (child == null)
                continue;
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// The rope is added to ropes before the early return, so the ropes indexes stay aligned with
    /// the controlPoints pairs even when a span between two break points gets no configuration.
    /// </summary>
    private void GenerateRope(RopeAttachableObject ropeStart, RopeAttachableObject ropeEnd, float length, bool refresh = true) {
        GameObject newRopeGO = new GameObject();
        newRopeGO.name = "rope";
        newRopeGO.transform.parent = transform;
        newRopeGO.layer = 16;

        UltimateRope ultimateRope = newRopeGO.AddComponent<UltimateRope>();
        ropes.Add(ultimateRope);

        if (ropeStart.isBreakPoint && ropeEnd.isBreakPoint)
            return; 

        ultimateRope.RopeLayer = 16;
        ultimateRope.RopeStart = ropeStart.attachPoint;
        ultimateRope.RopeDiameter = ropeDiameter;
        ultimateRope.RopeMaterial = ropeMaterial;
        ultimateRope.RopeSectionMaterial = ropeSectionMaterial;
        // RegenerateRope later overwrites this value with the result of CalcLinkSolverIteration.
        ultimateRope.LinkSolverIterationCount = ropeStart.Fixed && ropeEnd.Fixed ? 6 : linkSolverItarations;

        // A span that ends at a break point gets the wider "Breaked" angular limits, so the loose
        // end can swing.
        if (ropeStart.isBreakPoint || ropeEnd.isBreakPoint)
        {
            ultimateRope.LinkJointAngularXLimit = LinkJointAngularXLimitBreaked;
            ultimateRope.LinkJointAngularYLimit = LinkJointAngularYLimitBreaked;
            ultimateRope.LinkJointAngularZLimit = LinkJointAngularZLimitBreaked;
        }
        else {
            ultimateRope.LinkJointAngularXLimit = LinkJointAngularXLimit;
            ultimateRope.LinkJointAngularYLimit = LinkJointAngularYLimit;
            ultimateRope.LinkJointAngularZLimit = LinkJointAngularZLimit;
        }

		ultimateRope.JointMotion = jointMotion;
		ultimateRope.LinkJointMaxForceValue = linkJointMaxForce;


        // Generate 1st node from hook
        ultimateRope.CreateNewNode(-1);
        // The rope has a single node, which runs from RopeStart (the start point's attach object)
        // to the end point's attach object.
        UltimateRope.RopeNode node = ultimateRope.RopeNodes[0];
        node.goNode = ropeEnd.attachPoint;
        node.fLength = length;
        node.fTotalLength = node.fLength;

        // For example, a length of 3.4 with an average link length of 1 rounds to 3 and stays
        // within [2, 7]. RegenerateRope then replaces the count with CalcLinkAmount.
        node.nNumLinks = Mathf.Clamp(Mathf.RoundToInt(node.fLength / averLinkLenght), minNumLink, maxNumLink);
        node.nTotalLinks = node.nNumLinks;

        node.eColliderType = colliderType;
        node.nColliderSkip = colliderSkip;
		

        RegenerateRope(ultimateRope);
    }

    /// <summary>
    /// Recomputes the link count, link mass and solver iterations from the current controlPoints,
    /// then calls rope.Regenerate. The rope must be in ropes, because the Calc helpers find its
    /// control points by its index. MoveRope passes recreateLinks false, and in that case only the
    /// renderer's vertex count follows the new length.
    /// </summary>
    private void RegenerateRope(UltimateRope rope, bool refresh = true, bool recreateLinks = true) {
        if (rope.RopeNodes == null)
            return;

        UltimateRope.RopeNode node = rope.RopeNodes[0];
        node.fTotalLength = node.fLength;
        node.nNumLinks = CalcLinkAmount(rope);
        node.nTotalLinks = node.nNumLinks;

        // Total mass is shared among the links and then scaled. For example, 0.625 / 8 * 2.5 is
        // about 0.195 per link.
        rope.LinkMass = totalLinkMass / node.nTotalLinks * CalcMassFactor(rope);
        rope.LinkSolverIterationCount = CalcLinkSolverIteration(rope);

        rope.Regenerate(false, recreateLinks);
        rope.gameObject.layer = 12;
        // New link objects need the helper component added once to each rigidbody child, and a
        // renderer rebuilt around the new links.
        if (refresh && recreateLinks)
        {
            foreach (Transform child in rope.transform)
            {
                if (child == null)
                    continue;
                if (child.gameObject.rigidbody != null && child.gameObject.GetComponent<refresingObject>() == null)
                {
                    child.gameObject.AddComponent<refresingObject>();
                }
            }

            _AddRopeRenderer(rope);
        }
        else
        {
            RopeRenderer ropeRenderer = rope.GetComponent<RopeRenderer>();
            if (ropeRenderer)
            {
                ropeRenderer.RecalcVertexCount(node.fLength);
            }
        }
    }

    /// <summary>
    /// With skipToStart, the break state is reset, controlPoints is restored from
    /// startControlPoints and the stored rest lengths are used. Without it, each span takes the
    /// current distance between its points, which is the path used after a break or after a break
    /// point is removed. recalcStartLength first stores the current distances as the new rest
    /// lengths.
    /// </summary>
    public void GenerateRopes(bool skipToStart = false, bool recalcStartLength = false, bool allowTension = false) {
        DestroyRopes();

        if (skipToStart)
        {
            breaked = false;
            stretched = false;
            eventBreaked = false;
            // Requires Start to have created the break points already.
            breakPoint1.GetComponent<Collider>().enabled = false;
            breakPoint2.GetComponent<Collider>().enabled = false;

            controlPoints.Clear();
            startControlPoints.ForEach(item => controlPoints.Add(item));
        }

        for (int i = 0; i < controlPoints.Count - 1; i++) {
            if (skipToStart && recalcStartLength)
                startRopeLength[i] = Vector3.Distance(controlPoints[i].attachPoint.transform.position, controlPoints[i + 1].attachPoint.transform.position);

            float length = skipToStart ? startRopeLength[i] : Vector3.Distance(controlPoints[i].attachPoint.transform.position, controlPoints[i + 1].attachPoint.transform.position);
            // A factor of 1 or more always lengthens the span. A shortening factor applies only
            // when at least one end is not Fixed, so with tension -20 a span between two fixed
            // points keeps its rest length.
            if (skipToStart && allowTension) {
                float tensionFactor = GetTensionFactor();
                if (tensionFactor >= 1 || !controlPoints[i].Fixed || !controlPoints[i + 1].Fixed)
                    length *= tensionFactor;
            }

            GenerateRope(controlPoints[i], controlPoints[i + 1], length, skipToStart);
        }        
    }

    /// <summary>
    /// The waypoints are the rope's link objects followed by the end node. RopeRenderer uses them
    /// as Bezier control points.
    /// </summary>
    private void _AddRopeRenderer (UltimateRope rope) {
        var wayPoints = new GameObject[rope.RopeNodes[0].segmentLinks.Length + 1];
        rope.RopeNodes[0].segmentLinks.CopyTo(wayPoints, 0);

        wayPoints[wayPoints.Length - 1] = rope.RopeNodes[0].goNode;

        RopeRenderer ropeRenderer = rope.GetComponent<RopeRenderer>();
        if (ropeRenderer == null)
            ropeRenderer = rope.gameObject.AddComponent<RopeRenderer>();
        ropeRenderer.Init(wayPoints, ropeMaterial, rope.RopeNodes[0].fLength);
    }

    /// <summary>
    /// Gives each point a BezierWaypoint whose neighbours act as its control points; at the two
    /// ends the clamped index makes the point its own neighbour. It then replaces any existing
    /// BezierCurveManager and prepares a LineRenderer, which _Draw fills by sampling the curve 25
    /// times over its full loop time.
    /// </summary>
    private void _TestBezier(UltimateRope rope) {
        var wayPoints = new List<IBezierWaypoint>();

        var points = new GameObject[rope.RopeNodes[0].segmentLinks.Length + 1];
        rope.RopeNodes[0].segmentLinks.CopyTo(points, 0);
        points[points.Length - 1] = rope.RopeNodes[0].goNode;

        for (int i = 0; i < points.Length; i++) {
            GameObject node = points[i];
            GameObject prevNode = points[Mathf.Clamp(i - 1, 0, points.Length - 1)];
            GameObject nextNode = points[Mathf.Clamp(i + 1, 0, points.Length - 1)];

            wayPoints.Add(_CreateBezierWayPoint(node, prevNode, nextNode));
        }

        DestroyImmediate(rope.GetComponent<BezierCurveManager>());
        BezierCurveManager curveManager = rope.gameObject.AddComponent<BezierCurveManager>();
        curveManager.Init(wayPoints);

        LineRenderer lineRenderer = rope.gameObject.GetComponent<LineRenderer>();
        if (lineRenderer == null)
            lineRenderer = rope.gameObject.AddComponent<LineRenderer>();
        lineRenderer.sharedMaterial = ropeMaterial;
        lineRenderer.SetWidth(.1f, .1f);
    }

    private BezierWaypoint _CreateBezierWayPoint (GameObject go, GameObject goLeft, GameObject goRight) {
        var waypoint = go.GetComponent<BezierWaypoint>();
        if (!waypoint)
        waypoint = go.AddComponent<BezierWaypoint>();

        waypoint.SetControlPoints(goLeft, goRight);
        return waypoint;
    }

    private void _Draw(UltimateRope rope) {
        BezierCurveManager manager = rope.GetComponent<BezierCurveManager>();
        LineRenderer lineRenderer = rope.GetComponent<LineRenderer>();

        if (manager && lineRenderer) {
            int vertexCount = 25;
            lineRenderer.SetVertexCount(vertexCount);
            for (int i = 0; i < vertexCount; i++) {
                lineRenderer.SetPosition(i, manager.GetPositionAtTime(manager.SecondsForFullLoop / vertexCount * i));
            }
        }
    }

    private void RegenerateRopes() {
        ropes.ForEach(rope => RegenerateRope(rope));
    }

    /// <summary>
    /// Iterates over a copy so that entries can be removed from ropes during the loop. Unity
    /// destroys the GameObjects at the end of the frame, but the list is emptied right away.
    /// </summary>
    private void DestroyRopes() {
        var ropesToDestroy = ropes.ToArray();
        for (int i = 0; i < ropesToDestroy.Length; i++) {
            ropes.Remove(ropesToDestroy[i]);
            Destroy(ropesToDestroy[i].gameObject);
        }
    }

    /// <summary>
    /// Only records the break. Several calls before the next FixedUpdate leave the last rope and
    /// position.
    /// </summary>
    public void OnEventBreak(UltimateRope rope, Vector3 position) {
        eventBreaked = true;
        eventBreakedRope = rope;
        eventBreakedPosition = position;
    }

    /// <summary>
    /// Returns false only when this call destroyed the generator. That requires it to be non-Fixed
    /// and to come within 0.5 s of the release time that FixedUpdate recorded while the game was
    /// paused.
    /// </summary>
    public bool OnEventClick() {
        bool destroy = true;
        if (Fixed == false) {
            mouseOver = true;
            if (Time.time - lastClickTime < 0.5f) {
                DestroyGameObject();
                destroy = false;
            }
        }

        return destroy;
    }

    public bool isBreaked() {
        return breaked || eventBreaked;
    }

    /// <summary>
    /// Both break points are placed at the break position after the broken rope's start point. For
    /// example, [A, B] with rope 0 breaking becomes [A, bp1, bp2, B], and GenerateRopes then builds
    /// three spans from the current distances, the middle one being zero length between the two
    /// break points.
    /// </summary>
    private void BreakRope() {
        breaked = true;
        eventBreaked = false;
        int breakIndex = ropes.IndexOf(eventBreakedRope);
        breakPoint1.transform.position = eventBreakedPosition;
        breakPoint2.transform .position = eventBreakedPosition;
        
        breakPoint1.GetComponent<Collider>().enabled = true;
        breakPoint2.GetComponent<Collider>().enabled = true;

        controlPoints.Insert(breakIndex + 1, breakPoint1.GetComponent<RopeAttachableObject>());
        controlPoints.Insert(breakIndex + 2, breakPoint2.GetComponent<RopeAttachableObject>());

        GenerateRopes();
    }

    /// <summary>
    /// Only applies with positive tension, a single span, and no earlier stretch. For example, with
    /// a rest length of 2 and tension 10, the threshold is 2.2.
    /// </summary>
    private void CheckRopeStretched() {
        if (tension > 0 && stretched == false && controlPoints.Count == 2) {
            if (DistanceBetweenTwoControlPoints(0) > startRopeLength[0] * GetTensionFactor()) {
                OnRopeStretched();
            }
        }
    }

    /// <summary>
    /// Once stretched is set, CalcMassFactor stops returning massFactorPosTension. The new mass is
    /// written straight onto the existing link rigidbodies, without regenerating them.
    /// </summary>
    private void OnRopeStretched() {
        stretched = true;
        var ropes = GetComponentsInChildren<UltimateRope>();
        foreach (var rope in ropes) {
            var node = rope.RopeNodes[0];
            float currMass = totalLinkMass / node.nTotalLinks * CalcMassFactor(rope);
            foreach (Transform child in rope.transform) {
                if (child == null)
                    continue;
                if (child.gameObject.rigidbody != null) 
                {
                    child.gameObject.rigidbody.mass = currMass;
                }
            }
        }
    }

    /// <summary>
    /// The break points must exist before GenerateRopes(true, ...), because the reset path disables
    /// their colliders. startRopeLength is also sized here, before it is filled.
    /// </summary>
    void Start () {
        Physics.IgnoreLayerCollision(16, 8, true);
        Physics.IgnoreLayerCollision(16, 14, true);
        Physics.IgnoreLayerCollision(16, 12, true);
        Physics.IgnoreLayerCollision(16, 18, true);
        Physics.IgnoreLayerCollision(16, 15, true);
        Physics.IgnoreLayerCollision(16, 24, true);

        breakPoint1 = CreateBreakPoint("breakPoint1");
        breakPoint2 = CreateBreakPoint("breakPoint2");
        startRopeLength = new float[startControlPoints.Count];
        startControlPoints.ForEach(item => {
            item.ropeGenerators.Add(this);
        });

        GenerateRopes(true, true);

        ropeGeneratorList.Add(this);
    }

    /// <summary>
    /// The collider starts disabled, and attachPoint is the break point itself, so ropes attach
    /// directly to it. The mass is read from breakPointMass at creation only.
    /// </summary>
    private GameObject CreateBreakPoint(string name) {
        GameObject breakPoint = new GameObject();

        breakPoint.layer = 16;
        breakPoint.name = name;
        breakPoint.AddComponent<Rigidbody>().mass = breakPointMass;

        SphereCollider collider = breakPoint.AddComponent<SphereCollider>();
        collider.radius = breakPointColliderRadius;
        collider.enabled = false;

        RopeAttachableObject ropeAttachableObject = breakPoint.AddComponent<RopeAttachableObject>();
        ropeAttachableObject.attachPoint = breakPoint;
        ropeAttachableObject.isBreakPoint = true;
        return breakPoint;
    }

    /// <summary>
    /// The rope is simulated only at a timescale of exactly 1. A pending break takes the whole
    /// step.
    /// </summary>
    void FixedUpdate () {

        if (MovableObjectScript.timescale == 1.0f)
        {
            if (eventBreaked)
            {
                BreakRope();
                return;
            }


            moveRopeCounter = moveRopeCounter < regenerateFrequency - 1 ? moveRopeCounter + 1 : 0;

            CheckRopeStretched();

            if (breaked == false)
            {
                MoveRope(0, controlPoints.Count - 1);
            }
            else
            {
                // The first break point found is bp1, and the section after the break starts at
                // the next index. For example, [A, bp1, bp2, B] runs MoveRope(0, 1) and
                // MoveRope(2, 3). Once bp1 has been removed, [A, bp2, B] runs MoveRope(0, 1), and
                // MoveRope(2, 2) does nothing.
                int indexBreakPoint = controlPoints.FindIndex(item => item.isBreakPoint);
                if (indexBreakPoint > 0)
                {
                    MoveRope(0, indexBreakPoint);
                }
                int secondPoint = controlPoints.FindIndex(item => item.isBreakPoint) + 1;
                if (secondPoint > 1)
                {
                    MoveRope(secondPoint, controlPoints.Count - 1);
                }
            }
        }

        // While paused, releasing Fire1 after a click (which set mouseOver) records the time that
        // OnEventClick compares against.
        if (MovableObjectScript.timescale == 0.0f)
        {
            moveRopeCounter = 0;
            if (Fixed == false && mouseOver && InputUtil.IsFire1()==false)
            {
                mouseOver = false;
                lastClickTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Only writes fLength, and callers regenerate afterwards. Lengthening is capped at distance *
    /// ropeMaxExtendFactor: a distance of 2 gives at most 2.4. Shortening below distance minus the
    /// tolerance snaps to the distance: with a tolerance of 0.4, anything under 1.6 becomes 2.
    /// </summary>
    void ChangeLengthFixed(int numRope, float delta) {
        float newlength = ropes[numRope].RopeNodes[0].fLength + delta;
		float distance = DistanceBetweenTwoControlPoints(numRope);
		if (delta < 0)
        {
            //можно укоротить только если он не даёт верёвку
            if (controlPoints[numRope].hingeJointExists || controlPoints[numRope + 1].hingeJointExists)
            {
                if (controlPoints[numRope].Fixed || controlPoints[numRope + 1].Fixed)
                {
                    // A true result cancels the whole change, leaving the length as it was.
                    if (CkeckMaxCatDoorAngle(numRope, delta))
                        return;
                }
            }
			float maxMissAlign = controlPoints[numRope].hingeJointExists || controlPoints[numRope + 1].hingeJointExists ? spaceMaxDistanceForHinge : spaceMaxDistance;
            if (newlength < distance - maxMissAlign) { newlength = distance; }
        }
        else if (newlength > distance * ropeMaxExtendFactor) { newlength = distance * ropeMaxExtendFactor; }
        ropes[numRope].RopeNodes[0].fLength = newlength;
    }

    /// <summary>
    /// Measures angles from straight down around the hinge anchor, in the XY plane because z is
    /// zeroed. It returns true when the frozen point's angle is more than the movable point's angle
    /// minus 15 degrees: movable 40 and frozen 30 gives 30 &gt; 25, so true. The frozen point needs
    /// a HingeJoint component.
    /// </summary>
    private bool CkeckMaxCatDoorAngle(int numRope, float delta)
    {
        RopeAttachableObject frozenPoint = controlPoints[numRope].hingeJointExists ? controlPoints[numRope] : controlPoints[numRope + 1];
        RopeAttachableObject movablePoint = controlPoints[numRope].Fixed ? controlPoints[numRope] : controlPoints[numRope + 1];
        Vector3 hingeAnchor = frozenPoint.GetComponent<HingeJoint>().connectedAnchor;
        Vector3 movablePointPosition = movablePoint.transform.position - hingeAnchor;
        movablePointPosition.z = 0;
        float movablePointAngle = Vector3.Angle(Vector3.down, movablePointPosition);
        Vector3 frozenPointPosition = frozenPoint.attachPoint.transform.position - hingeAnchor;
        frozenPointPosition.z = 0;
        float frozenPointAngle = Vector3.Angle(Vector3.down, frozenPointPosition);
        return Mathf.Abs(frozenPointAngle) > Mathf.Abs(movablePointAngle) - 15;
    }

    /// <summary>
    /// Requires first + 1 to be a valid index in controlPoints.
    /// </summary>
    private float DistanceBetweenTwoControlPoints(int first) {
        return Vector3.Distance(controlPoints[first].attachPoint.transform.position, controlPoints[first + 1].attachPoint.transform.position);
    }

    /// <summary>
    /// Handles the section controlPoints[start..end], which uses ropes start to end - 1. The loop
    /// stops at the first point that has a coil, so at most one coil's lastDelta is applied per
    /// step, and that coil also turns off the periodic balancing. The delta is added to the first
    /// span and taken from the last span, but only at ends that are not Fixed, and it is then
    /// cleared.
    /// </summary>
    private void MoveRope(int start, int end) {
        if (end - start > 0) {
            UltimateRope startRope = ropes[start];
            UltimateRope endRope = ropes[end - 1];
            RopeAttachableObject p1 = controlPoints[start];
            RopeAttachableObject p2 = controlPoints[end];

            bool coilExists = false;
            for (int i = start; i <= end; i++)
            {
                RopeBlockObject rbo = controlPoints[i] as RopeBlockObject;
                if (rbo != null && rbo.ropeCoil != null)
                {
                    if (Mathf.Abs(rbo.lastDelta) > minCoilDelta)
                    {
                        if (!p1.Fixed) ChangeLengthFixed(start, rbo.lastDelta);
                        if (!p2.Fixed) ChangeLengthFixed(end - 1, -rbo.lastDelta);
                        rbo.lastDelta = 0;
                        // When a span that starts or ends at a break point falls under
                        // ropeMinLength, the control point at start + 1 or end - 1 is removed and
                        // all ropes are rebuilt from the current distances.
                        if (p1.isBreakPoint && startRope.RopeNodes[0].fLength < ropeMinLength)
                        {
                            controlPoints.RemoveAt(start + 1);
                            GenerateRopes();
                        }
                        else if (p2.isBreakPoint && endRope.RopeNodes[0].fLength < ropeMinLength)
                        {
                            controlPoints.RemoveAt(end - 1);
                            GenerateRopes();
                        }
                        else
                        {
                            RegenerateRope(startRope, true, false);
                            if (start != end - 1 && !p2.Fixed)
                            {
                                RegenerateRope(endRope, true, false);
                            }
                        }

                    }
                    if (rbo.ropeCoil != null)
                    {
                        coilExists = true;
                        break;
                    }
                }
            }

            // Runs once per regenerateFrequency steps, and only when the section has at least two
            // spans, no coil, and two free ends.
            if (moveRopeCounter == 0 && end - start > 1 && !coilExists && !p1.Fixed && !p2.Fixed)
            {
                // Each delta is the distance minus the length, so a positive value means the span
                // is shorter than the gap it covers. For example, a first span with distance 3 and
                // length 2 (delta 1) and a last span with distance 2 and length 2 (delta 0) differ
                // by 1, so the lengths become 3 and 1. Their sum stays the same.
                float firstDelta = DistanceBetweenTwoControlPoints(start) - startRope.RopeNodes[0].fLength;
                float endDelta = DistanceBetweenTwoControlPoints(end - 1) - endRope.RopeNodes[0].fLength;
                if (firstDelta > regenerateMinDistance || endDelta > regenerateMinDistance)
                {
                    if (Mathf.Abs(firstDelta - endDelta) > regenerateMinDistance)
                    {
                        float deltaLength = firstDelta - endDelta;
                        startRope.RopeNodes[0].fLength += deltaLength;
                        endRope.RopeNodes[0].fLength -= deltaLength;

                        if (p1.isBreakPoint && startRope.RopeNodes[0].fLength < ropeMinLength)
                        {
                            controlPoints.RemoveAt(start + 1);
                            GenerateRopes();
                        }
                        else if (p2.isBreakPoint && endRope.RopeNodes[0].fLength < ropeMinLength)
                        {
                            controlPoints.RemoveAt(end - 1);
                            GenerateRopes();
                        }
                        else
                        {
                            RegenerateRope(startRope, true, false);
                            RegenerateRope(endRope, true, false);
                        }
                    }
                }
            }
        }
    }

    public void SetUpDown(int step)
    {
        ChangeTension(step);
    }

    public Vector2 GetArrowsOffset()
    {
        return Vector2.zero;
    }

    /// <summary>
    /// Looks up the rope's index to find its two ends. A rope not in ropes gives index -1, and
    /// controlPoints[-1] throws.
    /// </summary>
    private int CalcLinkAmount(UltimateRope rope) {
        UltimateRope.RopeNode node = rope.RopeNodes[0];
        int index = ropes.FindIndex(item => item == rope);
        RopeAttachableObject p1 = controlPoints[index];
        RopeAttachableObject p2 = controlPoints[index+1];
        return p1.Fixed && p2.Fixed ? 5 : numLinks; 
    }

    /// <summary>
    /// The checks are in priority order: two fixed ends give 6, any hinge gives 70, and otherwise
    /// the configured value is used.
    /// </summary>
    private int CalcLinkSolverIteration(UltimateRope rope)
    {
		int index = ropes.FindIndex(item => item == rope);
		RopeAttachableObject p1 = controlPoints[index];
        RopeAttachableObject p2 = controlPoints[index + 1];
        if (p1.Fixed && p2.Fixed)
            return 6;
        if (p1.hingeJointExists || p2.hingeJointExists)
            return 70;
        return linkSolverItarations; 
    }

    /// <summary>
    /// Works out the section the rope belongs to and picks a factor in priority order. For example,
    /// after a break in [A, bp1, bp2, B], rope 0 has breakIndex 1, so the section is A to bp1. That
    /// single span returns massFactorFall unless both of its ends are Fixed. Rope 2 gets the
    /// section bp2 to B.
    /// </summary>
    private float CalcMassFactor(UltimateRope rope) {
        if (tension > 0 && controlPoints.Count == 2 && !stretched)
            return massFactorPosTension;

        if (controlPoints.Count == 2)
            return massFactorStrong;

        int firstIndex = 0;
        int lastIndex = controlPoints.Count - 1;

        if (breaked) {
            int breakIndex = controlPoints.FindIndex(item => item.isBreakPoint);
            int ropeIndex = ropes.FindIndex(item => item == rope);

            if (ropeIndex <= breakIndex)
                lastIndex = breakIndex;

            if (ropeIndex > breakIndex)
                firstIndex = breakIndex + 1;
        }

        if (controlPoints[firstIndex].Fixed && controlPoints[lastIndex].Fixed)
            return massFactorStrong;

        if (breaked && (lastIndex - firstIndex == 1))
            return massFactorFall;

        for (int i = firstIndex; i <= lastIndex; i++) {
            RopeBlockObject rbo = controlPoints[i] as RopeBlockObject;
            // Any coil in the section doubles the strong factor.
            if (rbo && rbo.ropeCoil)
                return massFactorStrong * 2;
        }
            
        if (controlPoints[firstIndex].Fixed || controlPoints[lastIndex].Fixed)
            return massFactorStrong;

        if ((controlPoints[firstIndex].rigidbody && controlPoints[firstIndex].rigidbody.mass > criticalObjectMass) ||
            (controlPoints[lastIndex].rigidbody && controlPoints[lastIndex].rigidbody.mass > criticalObjectMass))
            return massFactorStrong;

        return 1.0f;
    }

    public void ChangeTension(int step) {
        tension = Mathf.Clamp(tension + step, -50, 50);
    }

    /// <summary>
    /// Returns 1 or -1. A higher priorityOrientation at the last point wins: priorities 0 and 2
    /// give 1. On a tie, the x positions decide: a last point left of the first gives -1.
    /// </summary>
    public int DefineOrientation() {
        RopeAttachableObject first = startControlPoints[0];
        RopeAttachableObject last = startControlPoints[startControlPoints.Count - 1];
        int firstPriority = first.priorityOrientation;
        int lastPriority = last.priorityOrientation;
        if (firstPriority != lastPriority)
            return lastPriority >= firstPriority ? 1 : -1;
        return last.transform.position.x >= first.transform.position.x ? 1 : -1;
    }

    /// <summary>
    /// Unregisters from the start points before destroying. OnDestroy handles the remaining
    /// cleanup.
    /// </summary>
    public void DestroyGameObject()
    {
        foreach (RopeAttachableObject rao in startControlPoints)
        {
            rao.ropeGenerators.Remove(this);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// The break points are not parented to this object, so they are destroyed explicitly. The
    /// first RopeItem found in the scene, if there is one, has its number incremented.
    /// </summary>
    void OnDestroy () {
        Destroy(breakPoint1);
        Destroy(breakPoint2);

        RopeItem ropeItem = FindObjectOfType(typeof(RopeItem)) as RopeItem;
        if (ropeItem != null)
            ropeItem.IncrementNumber();

        ropeGeneratorList.Remove(this);
    }

    /// <summary>
    /// Rebuilds from the start points using the stored rest lengths, without tension scaling.
    /// </summary>
    void OnGameStop() {
        GenerateRopes(true);
    }

    #region ISaveComponent

    /// <summary>
    /// Tension is the only value saved. Loading defaults to 0 when the key is missing.
    /// </summary>
    public IEnumerable<KeyValuePair<string, object>> GetSaveData() {
        yield return new KeyValuePair<string, object>("ropeTension", tension);
    }

    public void LoadSaveData(JsonParser jp) {
        tension = jp.ParseJsonInt("ropeTension", 0);
    }

    #endregion

    #region IConfigurableComponent

    public void LoadParams(SettingsList sl)
    {
        int value = 0;
        // All three link counts take the same value, so the clamp in GenerateRope yields exactly
        // that count. None of these values affect existing ropes until they are regenerated.
        if (sl.TryGetIntValue("ropeLinks", out value))
        {
            numLinks = value;
            minNumLink = value;
            maxNumLink = value;
        }
        
        if (sl.TryGetIntValue("ropeLinkSolverIterations", out value))
        {
            linkSolverItarations = value;
        }

        float fValue;
        if (sl.TryGetFloatValue("ropeMass", out fValue))
        {
            totalLinkMass = fValue;
        }

        if (sl.TryGetFloatValue("ropeMinRegenerateDelta", out fValue))
        {
            regenerateMinDistance = fValue;
        }

        if (sl.TryGetFloatValue("ropeMinLength", out fValue))
        {
            ropeMinLength = fValue;
        }

        if (sl.TryGetFloatValue("ropeMinCoilDelta", out fValue))
        {
            minCoilDelta = fValue;
        }

        if (sl.TryGetFloatValue("ropeBreakPointMass", out fValue))
        {
            // Reaches the break points only if set before Start, because CreateBreakPoint reads it
            // once.
            breakPointMass = fValue;
        }
    }

    #endregion
}
