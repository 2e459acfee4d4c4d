// A stand-in for the Unity engine: axis-aligned box colliders, plain bodies and the contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None, FreezeRotation, FreezeAll }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        internal Vector2 addedForce;
        public void AddForce(Vector2 force) => addedForce += force;
    }

    public class ConstantForce2D : Component
    {
        public Vector2 force;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public struct ColliderDistance2D
    {
        public float distance;
        public Vector2 normal, pointA, pointB;
    }

    public class Collider2D : Component
    {
        /// <summary>Boxes this close count as touching.</summary>
        internal const float Touching = 1e-4f;
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector2 centre = (Vector2)transform.position + offset;
                return new Bounds { min = centre - Size * 0.5f, max = centre + Size * 0.5f };
            }
        }

        /// <summary>Apart: the gap and its nearest points; touching: 0; overlapping: minus the overlap. The normal points from this box toward other.</summary>
        public ColliderDistance2D Distance(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            (float ax, float bx) = Nearest(a.min.x, a.max.x, b.min.x, b.max.x);
            (float ay, float by) = Nearest(a.min.y, a.max.y, b.min.y, b.max.y);
            ColliderDistance2D result = new ColliderDistance2D { pointA = new Vector2(ax, ay), pointB = new Vector2(bx, by) };
            float gapX = Math.Max(b.min.x - a.max.x, a.min.x - b.max.x);
            float gapY = Math.Max(b.min.y - a.max.y, a.min.y - b.max.y);
            if (gapX > 0 || gapY > 0)
            {
                result.distance = (result.pointB - result.pointA).magnitude;
                result.normal = (result.pointB - result.pointA).normalized;
            }
            else
            {
                Vector2 centres = (Vector2)(b.min + b.max) - (Vector2)(a.min + a.max);
                result.distance = Math.Max(gapX, gapY);
                result.normal = gapX > gapY ? new Vector2(Mathf.Sign(centres.x), 0) : new Vector2(0, Mathf.Sign(centres.y));
            }
            return result;
        }

        private static (float, float) Nearest(float aMin, float aMax, float bMin, float bMax)
        {
            if (bMin > aMax) return (aMax, bMin);
            if (bMax < aMin) return (aMin, bMax);
            float middle = (Math.Max(aMin, bMin) + Math.Min(aMax, bMax)) / 2;
            return (middle, middle);
        }

        public bool IsTouchingLayers(int layerMask) =>
            Engine.Active().Any(o => o != gameObject && (layerMask & 1 << o.layer) != 0
                && o.components.OfType<Collider2D>().Any(c => Distance(c).distance <= Touching));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    /// <summary>The physics of one step: bodies move, are kept out of solid static boxes, and contacts are told.</summary>
    internal static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            Collider2D[] colliders = Engine.Active().SelectMany(o => o.components.OfType<Collider2D>()).ToArray();
            // Only bodies are moved and pushed out, and only out of solid boxes that have no
            // Rigidbody2D. Two bodies pass through each other, where Unity's solver would separate
            // them.
            Collider2D[] walls = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToArray();
            foreach (Rigidbody2D body in Engine.Active().SelectMany(o => o.components.OfType<Rigidbody2D>()))
            {
                Vector2 force = body.addedForce;
                body.addedForce = Vector2.zero;
                if (body.constraints == RigidbodyConstraints2D.FreezeAll)
                {
                    continue;
                }
                ConstantForce2D constantForce = body.GetComponent<ConstantForce2D>();
                if (constantForce != null)
                {
                    force += constantForce.force;
                }
                // No world gravity is added. A Unity body with the default gravityScale of 1 would
                // also fall under Physics2D.gravity, while here only AddForce and ConstantForce2D
                // change the velocity, with mass taken as 1.
                body.velocity += force * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                {
                    foreach (Collider2D wall in walls)
                    {
                        ColliderDistance2D d = wall.Distance(own);
                        if (d.distance < 0)
                        {
                            body.transform.position += (Vector3)(d.normal * -d.distance);
                            float into = body.velocity.x * d.normal.x + body.velocity.y * d.normal.y;
                            if (into < 0)
                            {
                                body.velocity -= d.normal * into;
                            }
                        }
                    }
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null
                        || a.Distance(b).distance > Collider2D.Touching)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool began = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (began)
                        {
                            a.gameObject.Send("OnTriggerEnter2D", b);
                            b.gameObject.Send("OnTriggerEnter2D", a);
                        }
                    }
                    else
                    {
                        Collide(a, b, began);
                        Collide(b, a, began);
                    }
                }
            }
            // Pairs that stop touching are simply dropped. No OnCollisionExit2D, OnTriggerStay2D
            // or OnTriggerExit2D is sent, although Unity sends all three.
            contacts = now;
        }

        private static void Collide(Collider2D receiver, Collider2D other, bool began)
        {
            Collision2D collision = new Collision2D
            {
                collider = other,
                contacts = new[] { new ContactPoint2D { normal = other.Distance(receiver).normal } }
            };
            if (began)
            {
                receiver.gameObject.Send("OnCollisionEnter2D", collision);
            }
            receiver.gameObject.Send("OnCollisionStay2D", collision);
        }
    }
}
