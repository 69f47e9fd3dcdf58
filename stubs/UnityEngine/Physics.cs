// Stand-in for the Unity engine's transforms and physics: bodies move by their velocity, axis-aligned
// boxes send OnTriggerEnter or OnCollisionEnter when they begin to overlap, and rays hit boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rotations are Euler angles, turned about Z, then X, then Y as in Unity. A child's angles add to
    /// its parent's, which is exact while the parent turns about one axis.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// Keeps the world position and rotation, as Unity does.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        Vector3 ParentAngles => parent ? parent.rotation.eulerAngles : Vector3.zero;

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? Rotate(value - parent.position, parent.rotation.eulerAngles, true) : value;
        }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = ParentAngles + localEulerAngles };
            set => localEulerAngles = value.eulerAngles - ParentAngles;
        }

        public Vector3 forward => Rotate(Vector3.forward, rotation.eulerAngles);
        public Vector3 right => Rotate(new Vector3(1, 0, 0), rotation.eulerAngles);

        public Vector3 TransformPoint(Vector3 point) => position + Rotate(point, rotation.eulerAngles);

        /// <summary>
        /// Turns the transform so that its forward points at the target, with no roll.
        /// </summary>
        public void LookAt(Transform target)
        {
            Vector3 way = target.position - position;
            double toDegrees = 180 / Math.PI;
            rotation = Quaternion.Euler((float)(-Math.Atan2(way.y, Math.Sqrt(way.x * way.x + way.z * way.z)) * toDegrees), (float)(Math.Atan2(way.x, way.z) * toDegrees), 0);
        }

        internal static Vector3 Rotate(Vector3 v, Vector3 angles, bool inverse = false)
        {
            if (inverse)
            {
                Spin(ref v.z, ref v.x, -angles.y);
                Spin(ref v.y, ref v.z, -angles.x);
                Spin(ref v.x, ref v.y, -angles.z);
            }
            else
            {
                Spin(ref v.x, ref v.y, angles.z);
                Spin(ref v.y, ref v.z, angles.x);
                Spin(ref v.z, ref v.x, angles.y);
            }
            return v;
        }

        static void Spin(ref float a, ref float b, float degrees)
        {
            double radians = degrees * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            float oldA = a;
            a = (float)(oldA * cos - b * sin);
            b = (float)(oldA * sin + b * cos);
        }
    }

    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;

        /// <summary>
        /// A force in the body's own axes; VelocityChange, the one mode used, adds it to the velocity.
        /// </summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode) => velocity += Transform.Rotate(force, transform.rotation.eulerAngles);
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// Neither overlaps nor is hit by rays.
    /// </summary>
    public class WheelCollider : Collider
    {
        public float radius, suspensionDistance;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.TransformPoint(center) - size / 2;
        internal Vector3 max => transform.TransformPoint(center) + size / 2;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        internal Collider other;
        public Transform transform => other.transform;
        public GameObject gameObject => other.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// The nearest box the ray enters within maxDistance; a box that holds the origin is left out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 way = direction.normalized;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 min = box.min, max = box.max;
                float near = 0f, far = maxDistance;
                bool holdsOrigin = origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z;
                if (!holdsOrigin && Slab(origin.x, way.x, min.x, max.x, ref near, ref far) && Slab(origin.y, way.y, min.y, max.y, ref near, ref far) && Slab(origin.z, way.z, min.z, max.z, ref near, ref far))
                {
                    hitInfo = new RaycastHit { point = origin + way * near, collider = box };
                    maxDistance = near;
                }
            }
            return hitInfo.collider;
        }

        // Narrows [near, far] to where the ray is between the box's two faces on one axis.
        static bool Slab(float origin, float way, float min, float max, ref float near, ref float far)
        {
            if (way == 0f)
                return origin >= min && origin <= max;
            float a = (min - origin) / way, b = (max - origin) / way;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        /// <summary>
        /// Moves each body by its velocity, then tells both objects of each box pair that began to
        /// overlap a body's box.
        /// </summary>
        internal static void Step()
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies)
                body.transform.position += body.velocity * Time.deltaTime;
            BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (Rigidbody body in bodies)
            {
                BoxCollider box = body.GetComponent<BoxCollider>();
                if (box == null)
                    continue;
                foreach (BoxCollider other in boxes)
                {
                    if (other.gameObject == body.gameObject || !Overlap(box, other))
                        continue;
                    var pair = box.GetInstanceID() < other.GetInstanceID() ? (box, other) : (other, box);
                    if (now.Add(pair) && !touching.Contains(pair))
                        Enter(box, other);
                }
            }
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        static void Enter(BoxCollider a, BoxCollider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                return;
            }
            var contacts = new[] { new ContactPoint { point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) / 2 } };
            Vector3 relative = Velocity(a) - Velocity(b);
            a.SendMessage("OnCollisionEnter", new Collision { other = b, relativeVelocity = relative, contacts = contacts }, SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnCollisionEnter", new Collision { other = a, relativeVelocity = -relative, contacts = contacts }, SendMessageOptions.DontRequireReceiver);
        }

        static Vector3 Velocity(Collider collider)
        {
            Rigidbody body = collider.GetComponent<Rigidbody>();
            return body ? body.velocity : Vector3.zero;
        }
    }
}
