// Stand-in for the Unity engine's Physics: queries against collider bounds, layer settings, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        internal Collider _collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return _collider; } }
        public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }

        /// <summary>The hit rigidbody's transform, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (_collider == null) return null;
                var body = rigidbody;
                return body != null ? body.transform : _collider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    /// <summary>What a script's OnCollision message is told about the other side.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        class Contact { public Collider a, b; public bool trigger; }

        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly int[] _ignored = new int[32];
        static readonly Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool raycastsHitTriggers = true;

        internal static void Reset()
        {
            Array.Clear(_ignored, 0, _ignored.Length);
            _contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            raycastsHitTriggers = true;
        }

        // ---- layers ----

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
            if (ignore) { _ignored[layer1] |= 1 << layer2; _ignored[layer2] |= 1 << layer1; }
            else { _ignored[layer1] &= ~(1 << layer2); _ignored[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
            return (_ignored[layer1] & (1 << layer2)) != 0;
        }

        // ---- queries ----

        /// <summary>The enabled colliders on active objects of the running game.</summary>
        internal static List<Collider> ActiveColliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, 0f, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask).ToArray();
        }

        /// <summary>The colliders whose bounds lie within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (var c in ActiveColliders())
                if (InMask(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        static bool InMask(Collider c, int layerMask) { return ((1 << c.gameObject.layer) & layerMask) != 0; }

        // Every hit of a ray (radius 0) or a swept sphere, nearest first.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in ActiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !raycastsHitTriggers)) continue;
                RaycastHit hit;
                if (CastAt(c, origin, direction, radius, maxDistance, out hit)) hits.Add(hit);
            }
            // Hits are sorted nearest first here; Unity leaves the order of RaycastAll and
            // SphereCastAll results undefined.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        internal static bool CastAt(Collider c, Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            var dir = direction.normalized;
            if (dir.sqrMagnitude < 0.5f) return false;
            // Each collider is tested as its axis-aligned bounds box, so a sphere, capsule or mesh
            // is hit where its box is; Unity tests the collider's actual shape.
            var b = c.bounds;
            float distance;
            Vector3 point, normal;
            bool found = radius > 0f
                ? SweepBox(origin, dir, radius, b, maxDistance, out distance, out point, out normal)
                : RayBox(origin, dir, b, maxDistance, out distance, out point, out normal);
            if (!found) return false;
            hit = new RaycastHit { _collider = c, point = point, normal = normal, distance = distance };
            return true;
        }

        // A ray that starts inside the box does not hit it, as in Unity.
        static bool RayBox(Vector3 origin, Vector3 dir, Bounds b, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0f; point = normal = Vector3.zero;
            Vector3 lo = b.min, hi = b.max;
            double near = double.NegativeInfinity, far = double.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i]) return false;
                    continue;
                }
                double t1 = (lo[i] - origin[i]) / (double)dir[i], t2 = (hi[i] - origin[i]) / (double)dir[i];
                float face = -1f;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; face = 1f; }
                if (t1 > near) { near = t1; axis = i; side = face; }
                if (t2 < far) far = t2;
            }
            if (axis < 0 || near > far || near < 0 || near > maxDistance) return false;
            distance = (float)near;
            point = origin + dir * distance;
            normal[axis] = side;
            return true;
        }

        // A sphere swept from origin along dir: its distance to the box is convex in the way travelled,
        // so the nearest approach is searched for, then the first touch before it.
        static bool SweepBox(Vector3 origin, Vector3 dir, float radius, Bounds b, float maxDistance, out float distance, out Vector3 point, out Vector3 normal)
        {
            distance = 0f; point = normal = Vector3.zero;
            Vector3 lo = b.min, hi = b.max, ext = b.extents;
            Func<double, double> gap = t =>
            {
                double sum = 0;
                for (int i = 0; i < 3; i++)
                {
                    double p = origin[i] + dir[i] * t;
                    double d = Math.Max(Math.Max(lo[i] - p, p - hi[i]), 0);
                    sum += d * d;
                }
                return Math.Sqrt(sum);
            };
            double reach = Vector3.Dot(b.center - origin, dir) + Math.Abs(ext.x * dir.x) + Math.Abs(ext.y * dir.y) + Math.Abs(ext.z * dir.z) + radius;
            double end = Math.Min(maxDistance, reach);
            if (end < 0) return false;
            if (gap(0) <= radius)
            {
                normal = -dir;
                return true;
            }
            double a = 0, z = end;
            for (int k = 0; k < 100; k++)
            {
                double m1 = a + (z - a) / 3, m2 = z - (z - a) / 3;
                if (gap(m1) <= gap(m2)) z = m2; else a = m1;
            }
            double nearest = (a + z) / 2;
            if (gap(nearest) > radius) return false;
            a = 0; z = nearest;
            for (int k = 0; k < 60; k++)
            {
                double m = (a + z) / 2;
                if (gap(m) <= radius) z = m; else a = m;
            }
            distance = (float)z;
            var centre = origin + dir * distance;
            point = b.ClosestPoint(centre);
            normal = (centre - point).sqrMagnitude > 0f ? (centre - point).normalized : -dir;
            return true;
        }

        // ---- resting contact ----

        // The still solid colliders of this fixed step: the bodies move only themselves, so one list serves them all.
        static List<Collider> _still;

        /// <summary>Takes the still solid colliders (those without a body) for the bodies' KeepOut of this fixed step.</summary>
        internal static void TakeStillColliders()
        {
            // Only colliders without a body are kept here, and CharacterControllers are left out,
            // so KeepOut lets moving bodies pass through each other and through controllers;
            // Unity's solver separates them.
            _still = ActiveColliders().FindAll(c => !c.isTrigger && c.attachedRigidbody == null && !(c is CharacterController));
        }

        /// <summary>A moving body does not sink into a still solid collider (one without a body) on a layer that
        /// meets its own: it is put back to that collider's face along the axis of least overlap (touching it, so
        /// the collision is still heard) and its velocity into the face ends. No bounce, friction or spin.</summary>
        internal static void KeepOut(Rigidbody body)
        {
            foreach (var own in body.GetComponentsInChildren<Collider>())
            {
                if (own.isTrigger || !own.enabled || own.attachedRigidbody != body) continue;
                foreach (var other in _still)
                {
                    if (GetIgnoreLayerCollision(own.gameObject.layer, other.gameObject.layer)) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    if (!a.Intersects(b)) continue;
                    int axis = 0;
                    float depth = float.MaxValue, side = 0f;
                    for (int i = 0; i < 3; i++)
                    {
                        float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                        if (up < depth) { depth = up; axis = i; side = 1f; }
                        if (down < depth) { depth = down; axis = i; side = -1f; }
                    }
                    var p = body.transform.position;
                    p[axis] += side * Mathf.Max(depth - 1e-4f, 0f);
                    body.transform.position = p;
                    var v = body.velocity;
                    if (v[axis] * side < 0f) { v[axis] = 0f; body.velocity = v; }
                }
            }
        }

        // ---- trigger and collision messages ----

        /// <summary>
        /// After each fixed step: the pairs of colliders whose bounds meet, where one side has a Rigidbody (or
        /// is a CharacterController, for triggers), hear OnTrigger* when either is a trigger, else OnCollision*
        /// when one side is a non-kinematic body. Enter on the first step, Stay after, Exit when they part.
        /// </summary>
        internal static void EngineStep()
        {
            var colliders = ActiveColliders();
            int n = colliders.Count;
            var boxes = new Bounds[n];
            var bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                boxes[i] = colliders[i].bounds;
                bodies[i] = colliders[i].attachedRigidbody;
            }
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb) continue;
                    bool controller = a is CharacterController || b is CharacterController;
                    if (ra == null && rb == null && !controller) continue;
                    if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    // Contact is judged by overlapping bounds boxes, not shapes, so two spheres
                    // whose boxes meet only at a corner already count as touching; Unity uses the
                    // shapes themselves.
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    // Bodies linked by a joint never produce collision messages here, whatever the
                    // joint's settings; in Unity they collide when the joint's enableCollision is
                    // true.
                    if (!trigger && (Joined(ra, rb) || Joined(rb, ra))) continue;
                    now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }
            foreach (var kv in _contacts)
            {
                Contact current;
                if (now.TryGetValue(kv.Key, out current) && current.trigger == kv.Value.trigger) continue;
                // A collider that was disabled or destroyed meanwhile leaves without a word.
                if (kv.Value.a.Live && kv.Value.b.Live) Notify(kv.Value, "Exit");
            }
            var before = new Dictionary<long, Contact>(_contacts);
            _contacts.Clear();
            foreach (var kv in now)
            {
                _contacts[kv.Key] = kv.Value;
                Contact old;
                bool stays = before.TryGetValue(kv.Key, out old) && old.trigger == kv.Value.trigger;
                Notify(kv.Value, stays ? "Stay" : "Enter");
            }
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        static bool Joined(Rigidbody body, Rigidbody other)
        {
            if (body == null || other == null) return false;
            foreach (var c in body.gameObject._components)
            {
                var joint = c as Joint;
                if (joint != null && !joint._destroyed && joint.connectedBody == other) return true;
            }
            return false;
        }

        static void Notify(Contact contact, string phase)
        {
            Collider a = contact.a, b = contact.b;
            if (!a || !b) return;
            if (contact.trigger)
            {
                SendTo(a, "OnTrigger" + phase, b);
                if (a && b) SendTo(b, "OnTrigger" + phase, a);
            }
            else
            {
                SendTo(a, "OnCollision" + phase, MakeCollision(a, b));
                if (a && b) SendTo(b, "OnCollision" + phase, MakeCollision(b, a));
            }
        }

        // To the collider's object, and to its rigidbody's object when that is a parent.
        static void SendTo(Collider self, string message, object arg)
        {
            var go = self.gameObject;
            var body = self.attachedRigidbody;
            Engine.Send(go, message, arg);
            if (body != null && body.gameObject != go && body.gameObject) Engine.Send(body.gameObject, message, arg);
        }

        // The other side as self sees it; one contact at the middle of the overlap, its normal pointing
        // from other to self along the axis of least overlap.
        static Collision MakeCollision(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            var vs = rs != null ? rs.velocity : Vector3.zero;
            var vo = ro != null ? ro.velocity : Vector3.zero;
            Bounds bs = self.bounds, bo = other.bounds;
            var lo = Vector3.Max(bs.min, bo.min);
            var hi = Vector3.Min(bs.max, bo.max);
            int axis = 0;
            for (int i = 1; i < 3; i++) if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
            var normal = Vector3.zero;
            normal[axis] = bs.center[axis] >= bo.center[axis] ? 1f : -1f;
            var contact = new ContactPoint { point = (lo + hi) * 0.5f, normal = normal, thisCollider = self, otherCollider = other };
            return new Collision { collider = other, relativeVelocity = vo - vs, contacts = new[] { contact } };
        }
    }
}
