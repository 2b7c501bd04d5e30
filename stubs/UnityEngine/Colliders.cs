// Stand-in for the Unity engine's colliders (box, sphere, capsule, mesh), CharacterController and PhysicMaterial.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's colliders with axis-aligned boxes in world space. Each collider kind
    /// overrides WorldBounds, and bounds and ClosestPointOnBounds read it. CharacterController.Move
    /// pushes the controller's own box through the boxes of the other live, solid colliders.
    /// Reading material gives a collider its own copy of its shared material the first time.
    /// </summary>
    public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }

    public class PhysicMaterial : Object
    {
        internal Collider _owner;
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public float bounciness;
        public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;
        public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Average;

        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        PhysicMaterial _material;
        public bool isTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public PhysicMaterial sharedMaterial { get { return _material; } set { _material = value; } }

        /// <summary>This collider's own copy of its material, made on first use.</summary>
        public PhysicMaterial material
        {
            get
            {
                if (_material == null || _material._owner != this)
                {
                    var copy = _material != null ? (PhysicMaterial)Instantiate(_material) : new PhysicMaterial();
                    copy.name = (_material != null ? _material.name : "Default") + " (Instance)";
                    copy._owner = this;
                    _material = copy;
                }
                return _material;
            }
            set { _material = value; }
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The axis-aligned box in world space that holds the collider.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return Live && Physics.CastAt(this, ray.origin, ray.direction, 0f, maxDistance, out hitInfo);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        // The world bounds of a box given in local space: its turned, scaled half axes summed.
        internal Bounds BoxBounds(Vector3 localCenter, Vector3 localSize)
        {
            var extents = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                var half = Vector3.zero;
                half[i] = localSize[i] * 0.5f;
                var w = transform.TransformVector(half);
                extents += new Vector3(Mathf.Abs(w.x), Mathf.Abs(w.y), Mathf.Abs(w.z));
            }
            return new Bounds(transform.TransformPoint(localCenter), extents * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds() { return BoxBounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The local axis the capsule runs along: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            int d = Mathf.Clamp(direction, 0, 2);
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s[(d + 1) % 3]), Mathf.Abs(s[(d + 2) % 3]));
            float half = Mathf.Max(Mathf.Abs(height * s[d]) * 0.5f - r, 0f);
            var axis = Vector3.zero;
            axis[d] = 1f;
            var offset = transform.rotation * axis * half;
            var c = transform.TransformPoint(center);
            var b = new Bounds(c + offset, Vector3.one * (2f * r));
            b.Encapsulate(new Bounds(c - offset, Vector3.one * (2f * r)));
            return b;
        }
    }

    /// <summary>The box of its mesh's bounds (its own, else its MeshFilter's); without a mesh, a unit box about its centre.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        internal override Bounds WorldBounds()
        {
            var mesh = sharedMesh;
            if (mesh == null)
            {
                var filter = GetComponent<MeshFilter>();
                if (filter != null) mesh = filter.sharedMesh;
            }
            return mesh != null ? BoxBounds(mesh.bounds.center, mesh.bounds.size) : BoxBounds(Vector3.zero, Vector3.one);
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center = Vector3.zero;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public bool detectCollisions = true;

        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
        public Vector3 velocity { get; private set; }

        // An upright capsule: it does not turn with its object.
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float h = Mathf.Max(Mathf.Abs(height * s.y), 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        /// <summary>
        /// Moves by motion one axis at a time and stops at the face of the first solid collider in the way
        /// (one that it touches within skinWidth or meets on the way); it tells its scripts of each one by
        /// OnControllerColliderHit. Colliders that it is already deep inside, triggers, its own children and
        /// ignored layers do not stop it.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            var start = transform.position;
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            var solids = new List<Collider>();
            foreach (var c in Physics.ActiveColliders())
                if (c != this && !c.isTrigger && !c.transform.IsChildOf(transform) && !Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer))
                    solids.Add(c);
            // In Unity the controller sweeps a capsule, slides along slopes and climbs steps. This
            // stub instead moves along each axis in turn against boxes, and it never reads
            // slopeLimit, stepOffset or detectCollisions.
            for (int a = 0; a < 3; a++)
            {
                float m = motion[a];
                if (m == 0f) continue;
                var b = bounds;
                float allowed = Mathf.Abs(m);
                Collider blocker = null;
                foreach (var c in solids)
                {
                    var cb = c.bounds;
                    if (!Across(b, cb, a)) continue;
                    float gap = m > 0f ? cb.min[a] - b.max[a] : b.min[a] - cb.max[a];
                    if (gap < -skinWidth || gap >= allowed) continue;
                    allowed = gap;
                    blocker = c;
                }
                var step = Vector3.zero;
                step[a] = m > 0f ? allowed : -allowed;
                transform.position += step;
                if (blocker == null) continue;
                flags |= a != 1 ? CollisionFlags.Sides : m < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                var normal = Vector3.zero;
                normal[a] = m > 0f ? -1f : 1f;
                // Unity reports the contact on the real shapes. Here the point is the nearest
                // point on the blocker's box to the controller's centre, and the normal is always
                // the face of that box.
                hits.Add(new ControllerColliderHit
                {
                    controller = this, collider = blocker, point = blocker.bounds.ClosestPoint(bounds.center), normal = normal,
                    moveDirection = motion.normalized, moveLength = motion.magnitude
                });
            }
            collisionFlags = flags;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (var hit in hits)
                if (this && hit.collider) Engine.Send(gameObject, "OnControllerColliderHit", hit);
            return flags;
        }

        // Whether two boxes overlap on the two axes other than a.
        static bool Across(Bounds b, Bounds c, int a)
        {
            for (int i = 0; i < 3; i++)
                if (i != a && !(b.min[i] < c.max[i] && b.max[i] > c.min[i])) return false;
            return true;
        }
    }
}
