/*
 * Tests whether a game object's marked colliders overlap other objects in the XY plane, and
 * whether it lies outside every setup zone. CheckOverlap gathers candidates with a sphere cast
 * along -Z. IsOverlapped then filters them by bounding boxes and refines the result with a sphere
 * cast for spheres, or with a separating-axis test on GetVerts corner arrays for boxes turned
 * about Z. IsInside reuses those corner arrays to test containment.
 */
using UnityEngine;

public sealed class PhysicsUtil
{
    private PhysicsUtil() {}

    private static readonly PhysicsUtil instance = new PhysicsUtil();

    public static PhysicsUtil Instance
    {
        get{ return instance; }
    }
	
    /// <summary>
    /// Returns true if intersect is found
    /// </summary>
    public bool CheckOverlap(GameObject go)
    {
	    bool notInGame = LevelStorage.GetInstance() == null;
        foreach (var oc in go.GetComponentsInChildren<OverlapCheck>())
        {
            var ocGo = oc.gameObject;
            if (!ocGo.collider) continue;
			Bounds bbox = ocGo.collider.bounds;
            var center = new Vector3(bbox.center.x, bbox.center.y, 40);
			// Half the XY diagonal, so the cast circle encloses the whole bounds rectangle:
			// extents (3, 4) give radius 5.
			var radius = ((Vector2)bbox.extents).magnitude;
            foreach (var hit in Physics.SphereCastAll(center, radius, Vector3.back, Mathf.Infinity))
            {
                if (hit.transform.root.gameObject != go)
                {
                    OverlapCheck ichk = hit.collider.GetComponent<OverlapCheck>();
                    // A hit counts only if it has OverlapCheck, one side is a user object or the
                    // hit's mask includes Traps, the two masks share a bit, the hit isn't
                    // destroyed, and the shapes truly overlap.
                    if (ichk && 
                        (oc.userObject || ichk.userObject || (ichk.checkMask & OverlapCheck.CheckMask.Traps) != 0) && 
                        (oc.checkMask & ichk.checkMask) != 0 &&
                        !MovableObjectScript.IsDestroyedGameObject(ichk.gameObject) &&
                        IsOverlapped(ocGo.collider, hit.collider))
                    {
						return true;
                    }
                }
            }
        }
		
		CheckSetupZones checkZone = go.GetComponent<CheckSetupZones>();
		// A live zone containing the object gives false; with no such zone, even with no zones at
		// all, the result is true.
		if(checkZone && checkZone.IsEnabled) {
			var zones = Object.FindObjectsOfType(typeof(SetupZone)) as SetupZone[];
			foreach(var zone in zones) {
				if(!MovableObjectScript.IsDestroyedGameObject(zone.gameObject) && zone.IsInZone(checkZone)) {
					return false;
				}
			}
			return true;
		}
        return false;
    }
	
	private bool IsOverlapped(Collider col1, Collider col2) {
        // The comparisons are strict, so rectangles that only touch at an edge don't overlap.
        if (!IsIntersects2D(col1.bounds, col2.bounds)) {
            return false;
        }

	    // A sphere on either side is checked with a sphere cast and a turned box with the corner
	    // test; for anything else the box test above is final.
	    if (col1 is SphereCollider) {
	        return IsOverlappedSphere2D(col1 as SphereCollider, col2);
	    } else if (col2 is SphereCollider) {
	        return IsOverlappedSphere2D(col2 as SphereCollider, col1);
	    } else if (IsBoxTurned(col1) || IsBoxTurned(col2)) {
	        return IsOverlappedRects2D(col1, col2);
	    }
        return true;
	}
	
	public Vector2[] GetVerts(Collider col) {
	    // A turned box is rebuilt unrotated from its center and lossy-scaled size, with its
	    // rotation passed as angle, because col.bounds would give the larger axis-aligned box
	    // instead.
	    var box = IsBoxTurned(col) ? col as BoxCollider : null;
        var bounds = box ? new Bounds(col.transform.position + box.center, Vector3.Scale(box.size, box.transform.lossyScale)) : col.bounds;
        var angle = box ? col.transform.rotation.eulerAngles.z * Mathf.Deg2Rad : 0;
        return GetVerts(bounds, angle);
	}

    private bool IsIntersects2D(Bounds b1, Bounds b2) {
        return b1.min.x < b2.max.x && b2.min.x < b1.max.x && b1.min.y < b2.max.y && b2.min.y < b1.max.y;
    }
	
	public bool IsBoxTurned(Collider col) {
	    // Rounds the Z angle to whole degrees first, so 0.4° counts as not turned.
	    return col is BoxCollider && (Mathf.Round(col.transform.rotation.eulerAngles.z) != 0);
	}
	
    private bool IsOverlappedSphere(SphereCollider sc, Collider col)
    {
		var overlaps = Physics.OverlapSphere(sc.center + sc.transform.position, sc.radius * Mathf.Max(sc.transform.lossyScale.x, sc.transform.lossyScale.y), Layers.LayerMask(col.gameObject.layer));
		foreach(var o in overlaps) {
			if(o == col) {
				return true;
			}
		}
		return false;
    }

    private bool IsOverlappedSphere2D(SphereCollider sc, Collider col)
    {
        var center = new Vector3(sc.bounds.center.x, sc.bounds.center.y, 40);
        var radius = sc.radius * Mathf.Max(sc.transform.lossyScale.x, sc.transform.lossyScale.y);
        foreach (var hit in Physics.SphereCastAll(center, radius, Vector3.back, Mathf.Infinity, Layers.LayerMask(col.gameObject.layer)))
        {
            if (hit.collider == col) {
                return true;
            }
        }
        return false;
    }
	
	private bool IsOverlappedRects2D(Collider col1, Collider col2) {
        var verts1 = GetVerts(col1);
        var verts2 = GetVerts(col2);
        // Two adjacent edges per rectangle give all four axes, and one axis with disjoint
        // projections proves there is no overlap.
        return IsOverlappedByAxis(verts1, verts2[0], verts2[1]) &&
                IsOverlappedByAxis(verts1, verts2[1], verts2[2]) &&
                IsOverlappedByAxis(verts2, verts1[0], verts1[1]) &&
                IsOverlappedByAxis(verts2, verts1[1], verts1[2]);
	}
	
	private Vector2[] GetVerts(Bounds bounds, float angle) {
        var cos = Mathf.Cos(angle);
        var sin = Mathf.Sin(angle);
        var center = (Vector2) bounds.center;
        // Angle 0 and extents (2, 1) give center + (2,1), (2,-1), (-2,-1), (-2,1), which are
        // consecutive corners as the edge indices elsewhere expect.
        var v1 = new Vector2(bounds.extents.x * cos - bounds.extents.y * sin, bounds.extents.x * sin + bounds.extents.y * cos);
        var v2 = new Vector2(bounds.extents.x * cos + bounds.extents.y * sin, bounds.extents.x * sin - bounds.extents.y * cos);
        Vector2[] verts = {center + v1, center + v2, center - v1, center - v2};
        return verts;
	}
	
	private bool IsOverlappedByAxis(Vector2[] verts, Vector2 point1, Vector2 point2) {
	    var axis = point2 - point1;

        float[] vals1 = { Dot(axis, point1), Dot(axis, point2) };
        var vals2 = new float[verts.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            vals2[i] = Dot(axis, verts[i]);
        }

        return Mathf.Min(vals1) < Mathf.Max(vals2) && Mathf.Min(vals2) < Mathf.Max(vals1);
	}
	
	public bool IsInside(Vector2[] innerVerts, Vector2[] outerVerts) {
	    // Needs four consecutive corners; the two calls test across edges 0-1 and 0-3, which
	    // covers both dimensions of the outer rectangle.
	    return IsInside(innerVerts, outerVerts[0], outerVerts[1], outerVerts[2]) &&
			IsInside(innerVerts, outerVerts[0], outerVerts[3], outerVerts[1]);
	}

    private bool IsInside(Vector2[] verts, Vector2 point1, Vector2 point2, Vector2 point3)
    {
        var axis = point2 - point1;
        // Normal to the edge; point3 lies across from it, so point1 and point3 bound the outer
        // rectangle, and each inner vertex must fall strictly between them.
        axis = new Vector2(axis.y, -axis.x);

        float[] vals1 = { Dot(axis, point1), Dot(axis, point3) };
        var vals2 = new float[verts.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            vals2[i] = Dot(axis, verts[i]);
        }

        return Mathf.Min(vals1) < Mathf.Min(vals2) && Mathf.Max(vals2) < Mathf.Max(vals1);
    }

    private float Dot(Vector2 v1, Vector2 v2)
    {
        return v1.x*v2.x + v1.y*v2.y;
    }
}
