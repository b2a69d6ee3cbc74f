// Stand-in for Unity's physics (Rigidbody, BoxCollider, Physics): bodies move by their velocity,
// boxes stay axis-aligned, and overlaps send the trigger and collision messages. Nothing pushes
// bodies apart and there is no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        // Slows the body each step, as ground friction would.
        public float drag;
        /// <summary>
        /// Kept but never read: Step adds no gravity, whereas Unity pulls a body whose useGravity
        /// is true downward on every physics step.
        /// </summary>
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode switch
            {
                ForceMode.Force => force / mass * Time.deltaTime,
                ForceMode.Acceleration => force * Time.deltaTime,
                ForceMode.Impulse => force / mass,
                _ => force
            };
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual Bounds worldBounds => new Bounds(transform.position, Vector3.zero);

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody>() is Rigidbody body)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// This box ignores the transform's rotation and adds center in world units without scaling
        /// it, whereas Unity's box turns with its transform and scales and rotates center with it.
        /// </summary>
        internal override Bounds worldBounds => new Bounds(transform.position + center, Vector3.Scale(size, Vector3.Abs(transform.lossyScale)));
    }

    public class Collision
    {
        public Collision(GameObject gameObject) => this.gameObject = gameObject;
        public GameObject gameObject { get; }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).ToList();

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c =>
        {
            Bounds b = c.worldBounds;
            var closest = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
            return Vector3.Distance(closest, position) <= radius;
        }).ToArray();

        static bool Overlap(Bounds a, Bounds b) => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y
            && a.min.z < b.max.z && b.min.z < a.max.z;

        internal static void Step()
        {
            foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(b => b))
            {
                body.velocity *= Math.Clamp(1 - body.drag * Time.deltaTime, 0, 1);
                body.transform.position += body.velocity * Time.deltaTime;
            }

            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    // Unity sends nothing between two static colliders or two parts of one body.
                    if ((bodyA || bodyB) && bodyA != bodyB && Overlap(a.worldBounds, b.worldBounds))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                        {
                            Touch(a, b, "Enter");
                        }
                    }
                }
            }
            foreach (var (a, b) in touching)
            {
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Touch(a, b, "Exit");
                }
            }
            touching = now;
        }

        static void Touch(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Engine.Send(a.gameObject, "OnTrigger" + phase, b);
                Engine.Send(b.gameObject, "OnTrigger" + phase, a);
            }
            else if (phase == "Enter")
            {
                // Collisions get only this Enter message, and neither kind gets a Stay message,
                // whereas Unity also sends OnCollisionStay, OnCollisionExit and OnTriggerStay.
                Engine.Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                Engine.Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
            }
        }
    }
}
