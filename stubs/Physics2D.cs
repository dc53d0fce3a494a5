// Stand-in for Unity's 2D physics (Rigidbody2D, colliders, Physics2D queries, contact messages):
// written for this project. Bodies move by velocity and gravity; there is no contact resolution,
// so bodies pass through each other, but overlaps send the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps neither tag nor name helpers such as NameToLayer or GetMask, which Unity's LayerMask
    /// has; here it only holds and converts the raw bit value.
    /// </summary>
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        Vector2 currentVelocity;
        bool sleeping;
        public float gravityScale = 1, drag, mass = 1;

        public Vector2 velocity
        {
            get => currentVelocity;
            set { currentVelocity = value; sleeping = false; }
        }

        public void AddForce(Vector2 force) => velocity += force / mass * 0.02f;

        public void Sleep()
        {
            currentVelocity = Vector2.zero;
            sleeping = true;
        }

        internal void Step(float dt)
        {
            if (sleeping)
                return;
            currentVelocity += Physics2D.gravity * gravityScale * dt;
            currentVelocity *= 1 / (1 + drag * dt);
            transform.position += (Vector3)(currentVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Offset is scaled but not rotated, and HalfSize below ignores rotation too, so boxes stay
        /// axis-aligned in this stub, unlike Unity, where a collider turns with its object.
        /// </summary>
        internal Vector2 Center => transform.position + Vector3.Scale(transform.lossyScale, offset);

        // Distance from a point to the shape; 0 inside it.
        internal abstract float DistanceTo(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 HalfSize => new Vector2(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y)) / 2;

        internal override float DistanceTo(Vector2 point)
        {
            Vector2 center = Center, half = HalfSize;
            return new Vector2(Math.Max(0, Math.Abs(point.x - center.x) - half.x), Math.Max(0, Math.Abs(point.y - center.y) - half.y)).magnitude;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override float DistanceTo(Vector2 point) => Math.Max(0, (point - Center).magnitude - WorldRadius);
    }

    /// <summary>
    /// Has no members and joins nothing in this stub, unlike Unity's DistanceJoint2D, which keeps
    /// two bodies a set distance apart.
    /// </summary>
    public class DistanceJoint2D : Component
    {
    }

    /// <summary>
    /// Carries only the other object in this stub; Unity's Collision2D also reports contacts,
    /// colliders and relative velocity.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Fixed in this stub, while Unity lets scripts set Physics2D.gravity; the value matches
        /// Unity's default.
        /// </summary>
        internal static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly List<(Collider2D, Collider2D)> contacts = new List<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.DistanceTo(point) <= radius).ToArray();

        static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.enabled).ToList();

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D circle)
                return b.DistanceTo(circle.Center) <= circle.WorldRadius;
            if (b is CircleCollider2D)
                return Overlaps(b, a);
            BoxCollider2D boxA = (BoxCollider2D)a, boxB = (BoxCollider2D)b;
            Vector2 gap = boxA.Center - boxB.Center, reach = boxA.HalfSize + boxB.HalfSize;
            return Math.Abs(gap.x) <= reach.x && Math.Abs(gap.y) <= reach.y;
        }

        // One fixed step: bodies move, then each overlapping pair (one side with a body) gets
        // Enter, Stay or Exit messages on both objects.
        internal static void Step()
        {
            foreach (var body in Engine.Live<Rigidbody2D>())
                body.Step(Time.deltaTime);

            var colliders = Colliders();
            var touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlaps(a, b))
                        touching.Add((a, b));
                }

            foreach (var pair in contacts.ToList())
                if (!touching.Contains(pair))
                {
                    contacts.Remove(pair);
                    Send(pair, "Exit");
                }
            foreach (var pair in touching)
            {
                bool known = contacts.Contains(pair);
                if (!known)
                    contacts.Add(pair);
                Send(pair, known ? "Stay" : "Enter");
            }
        }

        static void Send((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Send(pair.a.gameObject, pair.b, trigger, phase);
            Send(pair.b.gameObject, pair.a, trigger, phase);
        }

        static void Send(GameObject receiver, Collider2D other, bool trigger, string phase)
        {
            if (receiver.destroyed)
                return;
            object argument = trigger ? other : new Collision2D { gameObject = other.gameObject };
            foreach (var behaviour in receiver.GetComponents<MonoBehaviour>())
                if (!behaviour.destroyed)
                    Engine.Call(behaviour, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", argument);
        }
    }
}
