/*
 * Keeps a placement segment from `from` to `to` and cuts it into free sub-segments around other
 * active cats, so a dragged cat can be dropped at the nearest free point. RecalculateFreeZones
 * must run before the query methods, because it creates the sub-segment list they read.
 * CanPlaceDirectly tests, in the XZ plane, whether the line from the camera through the drag
 * target crosses a sub-segment. GetMinDistance and GetEligiblePosition both use clamped projection
 * onto each sub-segment; the first returns the distance and the second the point.
 */
using System.Collections.Generic;
using UnityEngine;


public class CatSpawnPlace: BaseCatSpawnPlace
{
    public Vector3 from;
    public Vector3 to;
    /// <summary>
    /// When true, the list is built once and never cut around other cats.
    /// </summary>
    public bool single;
    private List<SubZone> _subZones;
    public List<CatControllerNew> cats = new List<CatControllerNew>(); 
    
    public override void AddCat(CatControllerNew cat)
    {
        cats.Add(cat);
    }

    public override void RemoveCat(CatControllerNew cat)
    {
        cats.Remove(cat);
    }

    public override bool CanPlaceDirectly(CatControllerNew cat)
    {
        Vector3 camPos = Camera.main.transform.position;
        // Slope and intercept of the line z = k*x + b through the camera and the drag target; y is
        // ignored.
        float k = (cat.TargetDragPosition.z - camPos.z)/(cat.TargetDragPosition.x - camPos.x);
        float b = -k*camPos.x + camPos.z;

        return _subZones.Exists(zone =>
                                    {
                                        float f1 = Mathf.Sign(k*zone.lineStart.x + b - zone.lineStart.z);
                                        float f2 = Mathf.Sign(k*zone.lineEnd.x + b - zone.lineEnd.z);
                                        // Mathf.Sign gives 1 or -1 (zero counts as 1), so a
                                        // negative product means the endpoints lie on opposite
                                        // sides of the line. Example: camera (0,0) and target
                                        // (1,1) give k=1, b=0; endpoints (2,0) and (0,2) give 1
                                        // and -1, so the line crosses.
                                        return f1*f2 <= 0;
                                    });
    }

    public override float GetMinDistance(CatControllerNew cat)
    {
        float minDistance = float.MaxValue;
        foreach (SubZone subZone in _subZones)
        {
            float distance = _DistancePointLine(cat.TargetDragPosition, subZone);
            if (distance < minDistance)
                minDistance = distance;
        }
        return minDistance;
    }

    public override Vector3 GetEligiblePosition(CatControllerNew cat)
    {
        float minDistance = float.MaxValue;
        Vector3 eligPosition = Vector3.zero;
        foreach (SubZone subZone in _subZones)
        {
            float distance = _DistancePointLine(cat.TargetDragPosition, subZone);
            // The strict comparison keeps the first of equally near sub-segments; with none, the
            // result stays Vector3.zero.
            if (distance < minDistance)
            {
                minDistance = distance;
                eligPosition = _ProjectPointLine(cat.TargetDragPosition, subZone);
            }
        }
        return eligPosition;
    }

    public override void RecalculateFreeZones(CatControllerNew cat)
    {
        if (_subZones == null)
        {
            _subZones = new List<SubZone>();
            _subZones.Add(new SubZone(from, to));
        }
        // Otherwise the list is rebuilt from the whole segment on every call, and each other
        // active cat then cuts out its gap; the dragged cat is excluded so it does not block its
        // own spot.
        if (!single)
        {
            _subZones = new List<SubZone> {new SubZone(from, to)};
            foreach (
                CatInteractiveObject interactiveObject in
                    BaseSceneCatsController.Current.GetAllInteractiveObjects().FindAll(
                        x => x is CatControllerNew && x != cat && NGUITools.GetActive(x.gameObject)))
            {
                var cat1 = (interactiveObject as CatControllerNew);

                Vector3 catCenter = cat1.charController.transform.position;
                float catDiameter = cat1.charController.radius*2;

                _BreakZones(catCenter, catDiameter);
            }
        }
    }
    

    private static float _DistancePointLine(Vector3 point, SubZone subZone)
    {
        Vector3 projectVector = _ProjectPointLine(point, subZone) - point;
        return Vector3.Magnitude(projectVector);
    }

    private static Vector3 _ProjectPointLine(Vector3 point, SubZone subZone)
    {
        Vector3 pv = point - subZone.lineStart;
        Vector3 lv = subZone.lineEnd - subZone.lineStart;
        float m = lv.magnitude;
        if (m < 0.000001f)
        {
            return subZone.lineStart;
        }
        // Dot(lv.normalized, pv)/m is the fraction t along the segment, clamped to [0,1]. Example:
        // from (0,0,0) to (4,0,0), point (1,0,3) gives t=0.25 and (1,0,0); point (6,0,1) gives
        // 1.5, clamped to (4,0,0).
        return subZone.lineStart + lv*Mathf.Clamp01(Vector3.Dot(lv.normalized, pv)/m);
    }

    private void _BreakZones(Vector3 catCenter, float catDiameter)
    {
        var zones = _FindZonesToBreak(catCenter, catDiameter);
        if (zones != null)
            foreach (SubZone subZone in zones)
            {
                float distance = _DistancePointLine(catCenter, subZone);
                Vector3 point = _ProjectPointLine(catCenter, subZone);
                //далее проекция на OX длины вектора проекции через точку из теоремы Пифагора
                float lineXCoordDelta = Mathf.Sqrt(catDiameter*catDiameter - distance*distance);
                Vector3 dir = (subZone.lineEnd - subZone.lineStart).normalized;
                Vector3 lineStart = point + dir*(-lineXCoordDelta);
                Vector3 lineEnd = point + dir*(lineXCoordDelta);

                // zones is a separate list, so changing _subZones here does not disturb the loop;
                // the pieces added now are not re-tested against this cat.
                _subZones.Remove(subZone);
                // Each side piece is kept by comparing x alone, which fits segments whose start
                // has the smaller x; a gap that runs past an end drops that side.
                if (lineStart.x >= subZone.lineStart.x)
                    _subZones.Add(new SubZone(subZone.lineStart, lineStart));
                if (lineEnd.x <= subZone.lineEnd.x)
                    _subZones.Add(new SubZone(lineEnd, subZone.lineEnd));
            }
    }

    private List<SubZone> _FindZonesToBreak(Vector3 catCenter, float catDiameter)
    {
        var res = new List<SubZone>();
        foreach (SubZone subZone in _subZones)
        {
            if (_DistancePointLine(catCenter, subZone) <= catDiameter)
            {
                res.Add(subZone);
            }
        }
        return res;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (_subZones != null)
            _subZones.ForEach(x => Gizmos.DrawRay(x.lineStart, x.lineEnd - x.lineStart));
    }

    private class SubZone
    {
        public Vector3 lineStart;
        public Vector3 lineEnd;

        public SubZone(Vector3 from, Vector3 to)
        {
            lineStart = from;
            lineEnd = to;
        }
    }
}
