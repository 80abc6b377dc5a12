// Stand-in for the Unity engine (not rebuilt): plain 2D box physics with no rotation: gravity, solid
// colliders that push bodies back out, trigger enters, touching and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 Extents => Vector2.zero;

        /// <summary>
        /// Bounds sit at the transform position with the collider's own size, and the transform's
        /// scale is ignored. In Unity a BoxCollider2D's bounds also grow with the transform's scale
        /// and shift by its offset.
        /// </summary>
        public Bounds bounds => new Bounds { center = transform.position, extents = Extents };

        /// <summary>
        /// True while another collider on those layers overlaps or touches this one.
        /// </summary>
        public bool IsTouchingLayers(int layerMask) => Physics2D.Colliders()
            .Any(other => other != this && (layerMask & 1 << other.gameObject.layer) != 0 && Physics2D.Overlap(this, other, Physics2D.Touch));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Extents => new Vector2(size.x / 2f, size.y / 2f);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal const float Touch = 0.001f;
        const float Slack = -0.0001f;
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        /// <summary>
        /// Whether the two boxes overlap, or lie within gap of each other where gap is positive.
        /// </summary>
        internal static bool Overlap(Collider2D a, Collider2D b, float gap)
        {
            Bounds p = a.bounds;
            Bounds q = b.bounds;
            return Math.Abs(p.center.x - q.center.x) < p.extents.x + q.extents.x + gap
                && Math.Abs(p.center.y - q.center.y) < p.extents.y + q.extents.y + gap;
        }

        /// <summary>
        /// The nearest collider on the mask that the segment from origin meets, one holding the origin
        /// first.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Bounds b = c.bounds;
                float enter = 0f;
                // The direction is used as given, so distance counts lengths of the direction
                // vector; Unity normalizes the direction and measures distance in world units.
                float leave = distance;
                float[] from = { origin.x, origin.y };
                float[] step = { direction.x, direction.y };
                float[] low = { b.center.x - b.extents.x, b.center.y - b.extents.y };
                float[] high = { b.center.x + b.extents.x, b.center.y + b.extents.y };
                for (int axis = 0; axis < 2; axis++)
                {
                    if (step[axis] == 0f)
                    {
                        if (from[axis] < low[axis] || from[axis] > high[axis])
                        {
                            leave = -1f;
                        }
                        continue;
                    }
                    float t1 = (low[axis] - from[axis]) / step[axis];
                    float t2 = (high[axis] - from[axis]) / step[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    leave = Math.Min(leave, Math.Max(t1, t2));
                }
                if (enter <= leave && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = c;
                }
            }
            return hit;
        }

        /// <summary>
        /// One fixed step: gravity and motion of each body, axis by axis, pushed back out of solid
        /// colliders; then OnTriggerEnter2D for each trigger pair that starts to overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders().ToList();
            // Only colliders without a Rigidbody2D push bodies out here, so two bodies pass
            // through each other, unlike Unity, where two dynamic bodies with solid colliders
            // collide.
            List<Collider2D> solids = all.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity.y -= 9.81f * body.gravityScale * dt;
                Collider2D own = body.GetComponent<Collider2D>();
                Move(body, own, solids, 0, dt);
                Move(body, own, solids, 1, dt);
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i];
                    Collider2D b = all[j];
                    bool pair = (a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null);
                    if (pair && Overlap(a, b, Slack) && now.Add((a, b)) && !overlaps.Contains((a, b)))
                    {
                        // Only the enter message is sent here. Unity also sends OnTriggerStay2D,
                        // OnTriggerExit2D and collision messages, which this step does not.
                        Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            overlaps = now;
        }

        static void Move(Rigidbody2D body, Collider2D own, List<Collider2D> solids, int axis, float dt)
        {
            Transform t = body.transform;
            float speed = axis == 0 ? body.velocity.x : body.velocity.y;
            if (axis == 0)
            {
                t.position.x += speed * dt;
            }
            else
            {
                t.position.y += speed * dt;
            }
            if (own == null || own.isTrigger || !own.enabled)
            {
                return;
            }
            foreach (Collider2D solid in solids.Where(s => s != own && Overlap(own, s, Slack)))
            {
                Bounds a = own.bounds;
                Bounds b = solid.bounds;
                float ownCenter = axis == 0 ? a.center.x : a.center.y;
                float otherCenter = axis == 0 ? b.center.x : b.center.y;
                float reach = axis == 0 ? a.extents.x + b.extents.x : a.extents.y + b.extents.y;
                float pushed = speed > 0f || speed == 0f && ownCenter < otherCenter ? otherCenter - reach : otherCenter + reach;
                if (axis == 0)
                {
                    t.position.x = pushed;
                    body.velocity.x = 0f;
                }
                else
                {
                    t.position.y = pushed;
                    body.velocity.y = 0f;
                }
            }
        }

        internal static void Clear() => overlaps.Clear();
    }
}
