// Stand-in for the Unity engine's physics (not the engine itself): a plain model in the x-z plane.
// Bodies move by their velocity, wheels push, brake and steer them, boxes (world axes, rotation
// ignored) report contacts and triggers, and rays find the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        /// <summary>
        /// No gravity acts on the body and centerOfMass is never read in this model, while Unity's
        /// Rigidbody uses both.
        /// </summary>
        public Vector3 centerOfMass;
        public bool freezeRotation;

        internal override void OnAdded() { Physics.bodies.Add(this); }

        internal override void OnRemoved() { Physics.bodies.Remove(this); }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal override void OnAdded() { Physics.colliders.Add(this); }

        internal override void OnRemoved() { Physics.colliders.Remove(this); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Min { get { return transform.TransformPoint(center) - Vector3.Scale(transform.lossyScale, size) / 2f; } }

        internal Vector3 Max { get { return transform.TransformPoint(center) + Vector3.Scale(transform.lossyScale, size) / 2f; } }
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        /// <summary>
        /// Stored only: the motion below never reads it, so grip plays no part here, unlike Unity's
        /// wheels.
        /// </summary>
        public WheelFrictionCurve sidewaysFriction;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            // Only the steering turn is added: no suspension travel and no rolling spin, both of
            // which Unity's pose includes.
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }
    }

    public class Collision
    {
        internal Collision(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        const float RollingDrag = 0.3f;
        const float WheelBase = 2.5f;

        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in bodies.ToArray()) {
                if (body.gameObject.activeInHierarchy) Move(body, dt);
            }
            Contacts();
        }

        // The body's wheels drive it along its heading: motor torque pushes, brake torque slows
        // towards 0 without reversing, and the steering wheels turn the heading.
        static void Move(Rigidbody body, float dt)
        {
            WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>()
                .Where(w => w.enabled && w.gameObject.activeInHierarchy && w.attachedRigidbody == body).ToArray();
            if (wheels.Length > 0) {
                Vector3 fwd = Heading(body);
                float s = Vector3.Dot(body.velocity, fwd);
                // Speed along the heading grows each second by the summed motorTorque / radius
                // over mass, in place of Unity's tyre model; e.g. one wheel with 500 torque and
                // radius 0.5 on a body of mass 1000 adds 1 per second, against 0.3 per second of
                // rolling drag.
                s += wheels.Sum(w => w.motorTorque / w.radius) / body.mass * dt;
                float slow = (wheels.Sum(w => w.brakeTorque / w.radius) / body.mass + RollingDrag) * dt;
                s = Math.Abs(s) <= slow ? 0f : s - Math.Sign(s) * slow;
                float steer = wheels.Select(w => w.steerAngle).OrderByDescending(Math.Abs).First();
                if (!body.freezeRotation && steer != 0f) {
                    float turn = (float)(s * Math.Tan(steer * Math.PI / 180.0) / WheelBase * 180.0 / Math.PI) * dt;
                    body.transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * body.transform.rotation;
                    fwd = Heading(body);
                }
                body.velocity = fwd * s;
            }
            // Bodies pass through each other's boxes: contacts are only reported, never resolved,
            // unlike Unity.
            body.transform.position += body.velocity * dt;
        }

        // The body's forward direction in the x-z plane.
        static Vector3 Heading(Rigidbody body)
        {
            Vector3 fwd = body.transform.forward;
            return new Vector3(fwd.x, 0, fwd.z).normalized;
        }

        static bool Live(Collider c) { return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy; }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        // Boxes of different bodies, at least one of them moving, that begin or stop to overlap.
        static void Contacts()
        {
            BoxCollider[] boxes = colliders.OfType<BoxCollider>().Where(Live).ToArray();
            Rigidbody[] owner = boxes.Select(b => b.attachedRigidbody).ToArray();
            Vector3[] min = boxes.Select(b => b.Min).ToArray(), max = boxes.Select(b => b.Max).ToArray();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++) {
                if (owner[i] == null) continue;
                for (int j = 0; j < boxes.Length; j++) {
                    if (owner[j] == owner[i] || (owner[j] != null && j < i)) continue;
                    if (Overlap(min[i], max[i], min[j], max[j])) now.Add((boxes[i], boxes[j]));
                }
            }
            foreach (var pair in now) if (!contacts.Contains(pair)) Report(pair.Item1, pair.Item2, true);
            foreach (var pair in contacts) {
                if (!now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)) Report(pair.Item1, pair.Item2, false);
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Report(BoxCollider a, BoxCollider b, bool enter)
        {
            if (a.isTrigger || b.isTrigger) {
                // Leaving a trigger sends nothing here, while Unity sends OnTriggerExit.
                if (!enter) return;
                Send(a, "OnTriggerEnter", b);
                Send(b, "OnTriggerEnter", a);
                return;
            }
            string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
            Send(a, message, new Collision(Owner(b)));
            Send(b, message, new Collision(Owner(a)));
        }

        static GameObject Owner(Collider c)
        {
            Rigidbody r = c.attachedRigidbody;
            return r ? r.gameObject : c.gameObject;
        }

        // To the collider's object and to its body's object.
        static void Send(Collider c, string message, object arg)
        {
            GameObject[] targets = new[] { c.gameObject, Owner(c) }.Distinct().ToArray();
            foreach (GameObject go in targets) {
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
                    if (b.awoken) Engine.Invoke(b, message, arg);
                }
            }
        }

        /// <summary>The nearest box along the ray within maxDistance, wheels aside, skipping the
        /// boxes that hold the ray's start.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (BoxCollider box in colliders.OfType<BoxCollider>().Where(Live)) {
                float t = Enter(ray, box.Min, box.Max);
                if (t > 0f && t <= maxDistance && t < best) {
                    best = t;
                    hitInfo = new RaycastHit { collider = box, rigidbody = box.attachedRigidbody, distance = t };
                }
            }
            return best != float.MaxValue;
        }

        // Where the ray enters the box, or -1 when it misses or starts inside.
        static float Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float near = float.MinValue, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(d[i]) < 1e-6f) {
                    if (o[i] <= lo[i] || o[i] >= hi[i]) return -1f;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near > 0f ? near : -1f;
        }
    }
}
