// Stand-in for the Unity engine's math types: Rect, Bounds, Plane, Ray.
using System;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float _x, _y, _width, _height;

        public Rect(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }
        public Rect(Vector2 position, Vector2 size) { _x = position.x; _y = position.y; _width = size.x; _height = size.y; }
        public Rect(Rect source) { _x = source._x; _y = source._y; _width = source._width; _height = source._height; }

        public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
        {
            return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        public void Set(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }

        public float x { get { return _x; } set { _x = value; } }
        public float y { get { return _y; } set { _y = value; } }
        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }

        public Vector2 position { get { return new Vector2(_x, _y); } set { _x = value.x; _y = value.y; } }
        public Vector2 size { get { return new Vector2(_width, _height); } set { _width = value.x; _height = value.y; } }
        public Vector2 center
        {
            get { return new Vector2(_x + _width / 2f, _y + _height / 2f); }
            set { _x = value.x - _width / 2f; _y = value.y - _height / 2f; }
        }

        // Setting a side moves only that side; the opposite one stays.
        public float xMin { get { return _x; } set { float old = xMax; _x = value; _width = old - _x; } }
        public float yMin { get { return _y; } set { float old = yMax; _y = value; _height = old - _y; } }
        public float xMax { get { return _x + _width; } set { _width = value - _x; } }
        public float yMax { get { return _y + _height; } set { _height = value - _y; } }
        public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }

        // The low edges count as inside, the high edges do not.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

        // With allowInverse, a rect of negative width or height is taken with its sides swapped.
        public bool Contains(Vector3 point, bool allowInverse)
        {
            if (!allowInverse) return Contains(point);
            bool inX = _width < 0f ? point.x <= _x && point.x > _x + _width : point.x >= _x && point.x < _x + _width;
            bool inY = _height < 0f ? point.y <= _y && point.y > _y + _height : point.y >= _y && point.y < _y + _height;
            return inX && inY;
        }

        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }

        public static bool operator ==(Rect a, Rect b) { return a._x == b._x && a._y == b._y && a._width == b._width && a._height == b._height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public bool Equals(Rect other) { return _x.Equals(other._x) && _y.Equals(other._y) && _width.Equals(other._width) && _height.Equals(other._height); }
        public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
        public override int GetHashCode() { return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return "(x:" + MathFormat.F(_x, "F2") + ", y:" + MathFormat.F(_y, "F2") + ", width:" + MathFormat.F(_width, "F2") + ", height:" + MathFormat.F(_height, "F2") + ")";
        }
    }

    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 extents { get { return _extents; } set { _extents = value; } }
        public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
        public Vector3 min { get { return _center - _extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return _center + _extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            _extents = (max - min) * 0.5f;
            _center = min + _extents;
        }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds._center - bounds._extents);
            Encapsulate(bounds._center + bounds._extents);
        }

        public void Expand(float amount) { amount *= 0.5f; _extents += new Vector3(amount, amount, amount); }
        public void Expand(Vector3 amount) { _extents += amount * 0.5f; }

        // Points on the faces count as inside.
        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public bool Intersects(Bounds b)
        {
            Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
            return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
        }

        public float SqrDistance(Vector3 point) { return (ClosestPoint(point) - point).sqrMagnitude; }

        public bool IntersectRay(Ray ray)
        {
            float d;
            return IntersectRay(ray, out d);
        }

        // distance is where the ray enters the box; it is negative when the ray starts inside.
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 o = ray.origin, dir = ray.direction, lo = min, hi = max;
            double tNear = double.NegativeInfinity, tFar = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
                    continue;
                }
                double t1 = (lo[i] - o[i]) / (double)dir[i], t2 = (hi[i] - o[i]) / (double)dir[i];
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
            }
            if (tNear > tFar || tFar < 0) { distance = 0f; return false; }
            distance = (float)tNear;
            return true;
        }

        public static bool operator ==(Bounds a, Bounds b) { return a._center == b._center && a._extents == b._extents; }
        public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }

        public bool Equals(Bounds other) { return _center.Equals(other._center) && _extents.Equals(other._extents); }
        public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
        public override int GetHashCode() { return _center.GetHashCode() ^ (_extents.GetHashCode() << 2); }

        public override string ToString() { return "Center: " + _center + ", Extents: " + _extents; }
    }

    public struct Plane
    {
        private Vector3 _normal;
        private float _distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = inNormal.normalized;
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        public Plane(Vector3 inNormal, float d)
        {
            _normal = inNormal.normalized;
            _distance = d;
        }

        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            _normal = Vector3.Cross(b - a, c - a).normalized;
            _distance = -Vector3.Dot(_normal, a);
        }

        public Vector3 normal { get { return _normal; } set { _normal = value; } }
        public float distance { get { return _distance; } set { _distance = value; } }
        public Plane flipped { get { return new Plane(-_normal, -_distance); } }

        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint) { this = new Plane(inNormal, inPoint); }
        public void Set3Points(Vector3 a, Vector3 b, Vector3 c) { this = new Plane(a, b, c); }
        public void Flip() { _normal = -_normal; _distance = -_distance; }

        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(_normal, point) + _distance; }
        public bool GetSide(Vector3 point) { return GetDistanceToPoint(point) > 0f; }
        public bool SameSide(Vector3 a, Vector3 b) { return GetSide(a) == GetSide(b); }
        public Vector3 ClosestPointOnPlane(Vector3 point) { return point - _normal * GetDistanceToPoint(point); }

        // False with enter 0 when the ray runs parallel; false with a negative enter when the plane is behind.
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, _normal);
            float toPlane = -Vector3.Dot(ray.origin, _normal) - _distance;
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }

        public override string ToString()
        {
            return "(normal:" + _normal + ", distance:" + MathFormat.F(_distance, "F1") + ")";
        }
    }

    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get { return _origin; } set { _origin = value; } }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

        public Vector3 GetPoint(float distance) { return _origin + _direction * distance; }

        public override string ToString() { return "Origin: " + _origin + ", Dir: " + _direction; }
    }
}
