// Stand-in for the Unity engine's Rigidbody: settings, forces, and motion by velocity, gravity and drag, kept out of still solid colliders; no solver.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Moves each body in EngineFixedUpdate. A queued MovePosition or MoveRotation is placed first.
    /// Force and Acceleration amounts gathered since the last step are then added to the velocity
    /// over fixedDeltaTime, along with gravity, and the result is divided by one plus drag times
    /// dt. Each axis whose constraint bit is set (2, 4, 8 for position, 16, 32, 64 for rotation) is
    /// zeroed, and after the move Physics.KeepOut is called. Kinematic or sleeping bodies still
    /// take queued moves but drop the gathered amounts. For example, with drag 1, dt 0.02 and
    /// velocity 10, the new velocity is 10 / 1.02, about 9.80.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

    public class Rigidbody : Component
    {
        Vector3 _velocity, _angularVelocity;
        // Velocity changes per second from Force and Acceleration, applied at the next fixed step.
        Vector3 _pendingLinear, _pendingAngular;
        Vector3? _movePosition, _inertiaTensor;
        Quaternion? _moveRotation;
        bool _sleeping;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 centerOfMass = Vector3.zero;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public bool detectCollisions = true;
        public float maxAngularVelocity = 7f;

        public Vector3 velocity { get { return _velocity; } set { _velocity = value; _sleeping = false; } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; _sleeping = false; } }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>Unless set, that of a solid box the size of the body's colliders.</summary>
        public Vector3 inertiaTensor
        {
            get
            {
                if (_inertiaTensor.HasValue) return _inertiaTensor.Value;
                var size = Vector3.one;
                bool any = false;
                var all = new Bounds();
                foreach (var c in gameObject.GetComponentsInChildren<Collider>())
                {
                    if (c.attachedRigidbody != this) continue;
                    if (any) all.Encapsulate(c.bounds); else all = c.bounds;
                    any = true;
                }
                if (any) size = all.size;
                float k = mass / 12f, x = size.x * size.x, y = size.y * size.y, z = size.z * size.z;
                return new Vector3(Mathf.Max(k * (y + z), 1e-4f), Mathf.Max(k * (x + z), 1e-4f), Mathf.Max(k * (x + y), 1e-4f));
            }
            set { _inertiaTensor = value; }
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: _pendingLinear += force / mass; break;
                case ForceMode.Acceleration: _pendingLinear += force; break;
                case ForceMode.Impulse: _velocity += force / mass; break;
                default: _velocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            _sleeping = false;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                // Divided by the inertia about the body's own axes.
                var local = Quaternion.Inverse(transform.rotation) * torque;
                var inertia = inertiaTensor;
                torque = transform.rotation * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z);
            }
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) _pendingAngular += torque;
            else _angularVelocity += torque;
        }

        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            if (isKinematic) return;
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public void MovePosition(Vector3 position) { _movePosition = position; }
        public void MoveRotation(Quaternion rot) { _moveRotation = rot; }

        public void Sleep() { _sleeping = true; _velocity = _angularVelocity = _pendingLinear = _pendingAngular = Vector3.zero; }
        public void WakeUp() { _sleeping = false; }
        /// <summary>
        /// A body sleeps only after Sleep, unlike Unity, which also puts a body to sleep on its own
        /// once it comes to rest.
        /// </summary>
        public bool IsSleeping() { return _sleeping; }

        internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (_movePosition.HasValue) { transform.position = _movePosition.Value; _movePosition = null; }
            if (_moveRotation.HasValue) { transform.rotation = _moveRotation.Value; _moveRotation = null; }
            Vector3 linear = _pendingLinear, angular = _pendingAngular;
            _pendingLinear = _pendingAngular = Vector3.zero;
            if (isKinematic || _sleeping) return;
            var v = _velocity + linear * dt;
            if (useGravity) v += Physics.gravity * dt;
            v *= 1f / (1f + drag * dt);
            var w = (_angularVelocity + angular * dt) * (1f / (1f + angularDrag * dt));
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            for (int i = 0; i < 3; i++)
            {
                if (((int)constraints & (2 << i)) != 0) v[i] = 0f;
                if (((int)constraints & (16 << i)) != 0) w[i] = 0f;
            }
            _velocity = v;
            _angularVelocity = w;
            transform.position += v * dt;
            Physics.KeepOut(this);
            float turn = w.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0f) transform.rotation = Quaternion.AngleAxis(turn, w) * transform.rotation;
        }
    }
}
