// Stand-in for the Unity engine's joints: hinge, fixed, spring, character and configurable; they keep their settings.
namespace UnityEngine
{
    /// <summary>
    /// Joints here only store their settings; HingeJoint alone computes anything, measuring its
    /// angle against a rest rotation taken when the connected body is set, on the first fixed
    /// update or on the first read.
    /// </summary>
    public struct JointMotor { public float targetVelocity; public float force; public bool freeSpin; }

    public struct JointLimits { public float min; public float minBounce; public float max; public float maxBounce; }

    public struct JointSpring { public float spring; public float damper; public float targetPosition; }

    public struct SoftJointLimit { public float limit; public float spring; public float damper; public float bounciness; }

    public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }

    /// <summary>Nothing solves a joint; its bodies only do not collide with each other (Physics.EngineStep).</summary>
    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        Rigidbody _connectedBody;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public Vector3 axis = Vector3.right;
        /// <summary>
        /// Neither limit is ever checked here, so no joint breaks, unlike Unity, where exceeding
        /// one destroys the joint.
        /// </summary>
        public float breakForce = Mathf.Infinity;
        public float breakTorque = Mathf.Infinity;

        public Rigidbody connectedBody
        {
            get { return _connectedBody; }
            set { _connectedBody = value; Rejoined(); }
        }

        internal virtual void Rejoined() { }
    }

    public class HingeJoint : Joint
    {
        Quaternion? _rest;
        public bool useMotor;
        public JointMotor motor;
        public bool useLimits;
        public JointLimits limits;
        public bool useSpring;
        public JointSpring spring;

        // This body's rotation relative to the connected body (or the world).
        Quaternion Relative()
        {
            var other = connectedBody != null ? connectedBody.transform.rotation : Quaternion.identity;
            return Quaternion.Inverse(other) * transform.rotation;
        }

        internal override void Rejoined() { _rest = gameObject != null ? Relative() : (Quaternion?)null; }

        internal override void EngineFixedUpdate() { if (!_rest.HasValue) _rest = Relative(); }

        /// <summary>Degrees turned about the axis since the joint was set up, from -180 to 180.</summary>
        public float angle
        {
            get
            {
                if (!_rest.HasValue) _rest = Relative();
                var delta = Quaternion.Inverse(_rest.Value) * Relative();
                var a = axis.normalized;
                float along = delta.x * a.x + delta.y * a.y + delta.z * a.z;
                float deg = 2f * Mathf.Atan2(along, delta.w) * Mathf.Rad2Deg;
                return Mathf.DeltaAngle(0f, deg);
            }
        }
    }

    public class FixedJoint : Joint { }

    public class SpringJoint : Joint
    {
        public float spring = 2f;
        public float damper = 0.2f;
        public float minDistance;
        public float maxDistance;
    }

    public class CharacterJoint : Joint { }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion = ConfigurableJointMotion.Free;
        public SoftJointLimit linearLimit;
        public SoftJointLimit lowAngularXLimit;
        public SoftJointLimit highAngularXLimit;
        public SoftJointLimit angularYLimit;
        public SoftJointLimit angularZLimit;
    }
}
