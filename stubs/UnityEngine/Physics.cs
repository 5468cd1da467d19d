// Unity engine stand-in (Unity can't be had here): plain physics with no gravity and no ground.
// Bodies move by their velocity, wheels drive and steer their body, axis-aligned boxes report
// collisions and answer raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step applies no gravity and never reads constraints, angularVelocity, centerOfMass or
    /// interpolation, whereas Unity has gravity on by default and honours these.
    /// </summary>
    public enum CollisionDetectionMode { Discrete, Continuous }
    public enum RigidbodyInterpolation { None, Interpolate }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        /// <summary>
        /// Velocity changes at once here, whereas Unity applies the force at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
        /// <summary>
        /// Min and Max ignore rotation and scale, unlike Unity, whose box collider turns and scales
        /// with its transform.
        /// </summary>
        internal Vector3 Min => transform.TransformPoint(center) - size / 2;
        internal Vector3 Max => transform.TransformPoint(center) + size / 2;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, radius = 0.5f;
        public float rpm { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Collider otherCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        // Heading change in degrees a second, per degree of steering and unit of speed.
        const float TurnRate = 0.05f;
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static List<T> Live<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy && g.inScene).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>
        /// Overlapping boxes pass through each other and only OnCollisionEnter is sent, once per
        /// new overlapping pair, whereas Unity also pushes bodies apart and sends stay and exit
        /// messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                Drive(body, dt);
                body.velocity = body.velocity * Mathf.Clamp01(1 - body.drag * dt);
                body.transform.position += body.velocity * dt;
            }
            List<BoxCollider> boxes = Live<BoxCollider>();
            List<Rigidbody> bodies = boxes.Select(BodyOf).ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (bodies[i] == bodies[j] || !Overlap(boxes[i], boxes[j])) continue;
                    now.Add((boxes[i], boxes[j]));
                    if (touching.Contains((boxes[i], boxes[j]))) continue;
                    if (bodies[i] != null) Report(bodies[i], boxes[j]);
                    if (bodies[j] != null) Report(bodies[j], boxes[i]);
                }
            touching = now;
        }

        static void Drive(Rigidbody body, float dt)
        {
            List<WheelCollider> wheels = body.gameObject.GetComponentsInChildren(typeof(WheelCollider))
                .Cast<WheelCollider>().Where(w => w.gameObject.activeInHierarchy).ToList();
            if (wheels.Count == 0) return;
            Vector3 heading = body.transform.forward;
            heading.y = 0;
            heading = heading.normalized;
            float speed = Vector3.Dot(body.velocity, heading), turn = 0;
            foreach (WheelCollider w in wheels)
            {
                float perTorque = dt / (body.mass * w.radius);
                speed += w.motorTorque * perTorque;
                float brake = w.brakeTorque * perTorque;
                speed = speed > 0 ? Math.Max(0, speed - brake) : Math.Min(0, speed + brake);
                turn += w.steerAngle * speed * TurnRate * dt;
            }
            Quaternion yaw = Quaternion.AngleAxis(turn, Vector3.up);
            body.transform.rotation = yaw * body.transform.rotation;
            body.velocity = yaw * heading * speed + new Vector3(0, body.velocity.y, 0);
            foreach (WheelCollider w in wheels)
                w.rpm = speed / (2 * (float)Math.PI * w.radius) * 60;
        }

        static Rigidbody BodyOf(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.rigidbody != null) return t.rigidbody;
            return null;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static void Report(Rigidbody body, BoxCollider other)
        {
            var collision = new Collision { contacts = new[] { new ContactPoint { otherCollider = other } } };
            Engine.Message(body.gameObject, "OnCollisionEnter", collision);
        }

        /// <summary>
        /// Only box colliders can be hit, and a box holding the origin is hit at the origin,
        /// whereas Unity's raycast misses colliders it starts inside.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            foreach (BoxCollider box in Live<BoxCollider>())
            {
                float enter = 0, exit = maxDistance;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    float o = Axis(origin, axis), dir = Axis(d, axis), lo = Axis(box.Min, axis), hi = Axis(box.Max, axis);
                    if (Math.Abs(dir) < 1e-6f)
                    {
                        if (o < lo || o > hi) enter = float.MaxValue;
                        continue;
                    }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > exit) continue;
                hit = new RaycastHit { point = origin + d * enter, collider = box };
                maxDistance = enter;
            }
            return hit.collider != null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }
}
