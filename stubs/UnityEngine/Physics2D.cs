// Stand-in for Unity's 2D physics: each fixed step moves the non-kinematic Rigidbody2Ds (gravity,
// forces, impulses, drag, torque) and sends OnCollisionEnter2D/Stay2D/Exit2D where an
// EdgeCollider2D's segments touch another solid collider, taken by its bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
        public void AddTorque(float t) { torque += t; }

        // Box2D's integration: forces, then damping v *= 1 / (1 + dt * drag), then position.
        internal void Step(float dt)
        {
            // A kinematic body does not move at all here, where Unity still moves a kinematic body
            // by its velocity and only ignores forces and gravity for it.
            if (isKinematic) { force = Vector2.zero; torque = 0; return; }
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            velocity *= 1f / (1f + dt * drag);
            // Divides torque by mass, not by the rotational inertia Box2D uses, so a given torque
            // spins a body at a different rate than in Unity.
            angularVelocity += torque / mass * dt * Mathf.Rad2Deg;
            angularVelocity *= 1f / (1f + dt * angularDrag);
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + angularVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        // World-space bounds as (min, max).
        internal virtual void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 c = transform.TransformPoint(offset);
            min = max = c;
        }
        internal void BoundsOf(Vector2 center, Vector2 half, out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            // The half-extents ignore the object's rotation, so a rotated box keeps its unrotated
            // width and height, while Unity rotates the collider shape.
            var h = new Vector2(Mathf.Abs(half.x * s.x), Mathf.Abs(half.y * s.y));
            min = (Vector2)c - h;
            max = (Vector2)c + h;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override void Bounds(out Vector2 min, out Vector2 max) { BoundsOf(offset, size * 0.5f, out min, out max); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Scales the radius on each axis separately, so a non-uniformly scaled circle is treated
        /// as a stretched box; Unity keeps the circle round.
        /// </summary>
        internal override void Bounds(out Vector2 min, out Vector2 max) { BoundsOf(offset, new Vector2(radius, radius), out min, out max); }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector2 lo = points[0], hi = points[0];
            foreach (Vector2 p in points)
            {
                lo = new Vector2(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y));
                hi = new Vector2(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y));
            }
            BoundsOf(offset + (lo + hi) * 0.5f, (hi - lo) * 0.5f, out min, out max);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
    }

    /// <summary>
    /// Only holds settings: nothing here reads them, so this joint neither links bodies nor breaks,
    /// unlike Unity's hinge.
    /// </summary>
    public class HingeJoint2D : Behaviour
    {
        public float breakForce = float.PositiveInfinity;
        public Rigidbody2D connectedBody;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(Collider2D, Collider2D), Vector2> touching = new Dictionary<(Collider2D, Collider2D), Vector2>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }
        static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            ignored.Clear();
            touching.Clear();
        }

        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody2D>();
            var edges = new List<EdgeCollider2D>();
            var solids = new List<Collider2D>();
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D rb) bodies.Add(rb);
                    else if (c is EdgeCollider2D e) { if (e.enabled && !e.isTrigger) edges.Add(e); }
                    else if (c is Collider2D col && col.enabled && !col.isTrigger) solids.Add(col);
                }
            }
            foreach (Rigidbody2D rb in bodies) rb.Step(dt);

            var now = new Dictionary<(Collider2D, Collider2D), Vector2>();
            foreach (EdgeCollider2D edge in edges)
                foreach (Collider2D other in solids)
                {
                    if (other.gameObject == edge.gameObject || GetIgnoreLayerCollision(edge.gameObject.layer, other.gameObject.layer)) continue;
                    if (Touches(edge, other, out Vector2 point)) now[(edge, other)] = point;
                }
            foreach (KeyValuePair<(Collider2D, Collider2D), Vector2> pair in now)
            {
                string message = touching.ContainsKey(pair.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, message);
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), Vector2> pair in touching)
                if (!now.ContainsKey(pair.Key) && pair.Key.Item1 && pair.Key.Item2)
                    Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "OnCollisionExit2D");
            touching = now;
        }

        static void Notify(Collider2D a, Collider2D b, Vector2 point, string message)
        {
            var collision = new Collision2D { contacts = new[] { new ContactPoint2D { point = point } } };
            Host.Send(a.gameObject, message, collision);
            Host.Send(b.gameObject, message, collision);
        }

        // Does any segment of the edge cross the other collider's bounds? The first point of
        // contact along the edge is returned.
        static bool Touches(EdgeCollider2D edge, Collider2D other, out Vector2 point)
        {
            other.Bounds(out Vector2 min, out Vector2 max);
            Vector2[] pts = edge.points;
            for (int i = 0; i + 1 < pts.Length; i++)
            {
                Vector2 a = edge.transform.TransformPoint(pts[i]);
                Vector2 b = edge.transform.TransformPoint(pts[i + 1]);
                if (SegmentHitsBox(a, b, min, max, out point)) return true;
            }
            point = Vector2.zero;
            return false;
        }

        // Liang-Barsky clipping of the segment a-b against the box.
        static bool SegmentHitsBox(Vector2 a, Vector2 b, Vector2 min, Vector2 max, out Vector2 point)
        {
            float t0 = 0, t1 = 1;
            Vector2 d = b - a;
            point = a;
            if (!Clip(-d.x, a.x - min.x, ref t0, ref t1) || !Clip(d.x, max.x - a.x, ref t0, ref t1)
                || !Clip(-d.y, a.y - min.y, ref t0, ref t1) || !Clip(d.y, max.y - a.y, ref t0, ref t1)) return false;
            point = a + d * t0;
            return true;
        }

        static bool Clip(float p, float q, ref float t0, ref float t1)
        {
            if (p == 0) return q >= 0;
            float r = q / p;
            if (p < 0) { if (r > t1) return false; if (r > t0) t0 = r; }
            else { if (r < t0) return false; if (r < t1) t1 = r; }
            return true;
        }
    }
}
