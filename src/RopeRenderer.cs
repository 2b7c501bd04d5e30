/*
 * Draws a rope as a line along a Bezier curve whose control points are the current positions of
 * the waypoint objects, recomputed every frame. Init stores the waypoints, adds a LineRenderer if
 * needed and sets the vertex count from the rope length, which RecalcVertexCount can update later.
 */
using UnityEngine;

public class RopeRenderer : MonoBehaviour {
    public GameObject[] wayPoints;
    public LineRenderer lineRenderer;
    private int _vertexCount = 25;

    public void Init (GameObject[] wayPoints, Material ropeMaterial, float ropeLength) {
        this.wayPoints = wayPoints;

        if (!lineRenderer) {
            lineRenderer = gameObject.AddComponent<LineRenderer>();
        }
        lineRenderer.sharedMaterial = ropeMaterial;
        lineRenderer.SetWidth(.1f, .1f);

        RecalcVertexCount(ropeLength);
    }

    public void RecalcVertexCount(float ropeLenght) {
        // A length of 4 gives round(6) + 1 = 7 vertices. The minimum of 2 keeps the divisor in
        // Update at least 1.
        _vertexCount = Mathf.Max(Mathf.RoundToInt(ropeLenght * 1.5f) + 1, 2);
    }

    void Update () {
        if (lineRenderer) {
            lineRenderer.SetVertexCount (_vertexCount);
            float towards = 1f / (_vertexCount - 1);
            var wayPointPositions = new Vector3[wayPoints.Length];

            for (int j = 0; j < _vertexCount; j++) {
                for (int i = 0; i < wayPoints.Length; i++) {
                    wayPointPositions[i] = wayPoints[i].transform.position;
                }

                float t = j * towards;
                // Repeated pairwise Lerp at parameter t collapses all points into index 0, which
                // is the curve's point at t.
                for (int i = wayPointPositions.Length - 1; i > 0; i--) {
                    for (int k = 0; k < i; k++) {
                        wayPointPositions[k] = Vector3.Lerp (wayPointPositions[k], wayPointPositions[k+1], t);
                    }
                }

                lineRenderer.SetPosition (j, wayPointPositions[0]);
            }
        }
    }
}
