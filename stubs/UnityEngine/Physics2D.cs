// Stand-in for the Unity engine: 2D physics without a solver (bodies move by their velocity; overlaps send trigger and collision messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's 2D physics: Physics2D.Simulate moves each body by its velocity times the
    /// step, refreshes the world shape of every enabled collider, and tests the colliders in pairs
    /// to send trigger and collision messages. No gravity or drag is applied, so velocity stays as
    /// scripts set it, unlike a dynamic Unity body, which falls under its gravity scale.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // World shape of the last physics step: a circle (centre, radius) or axis-aligned bounds (min, max).
        internal bool circle;
        internal Vector2 min, max, centre;
        internal float radius2D;

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual void UpdateShape() { }

        // World placement of this collider's local points, origin + x * ax + y * ay, from the transform chain
        // (for points in the z = 0 plane and turns about z, as in a 2D scene).
        Vector2 origin, ax, ay;

        internal void Place()
        {
            origin = Vector2.zero; ax = new Vector2(1f, 0f); ay = new Vector2(0f, 1f);
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                Vector2 lx = t.localRotation * new Vector3(s.x, 0f, 0f), ly = t.localRotation * new Vector3(0f, s.y, 0f);
                origin = (Vector2)t.localPosition + lx * origin.x + ly * origin.y;
                ax = lx * ax.x + ly * ax.y;
                ay = lx * ay.x + ly * ay.y;
            }
        }

        internal Vector2 World(Vector2 p)
        {
            p += offset;
            return origin + ax * p.x + ay * p.y;
        }

        internal void SetCircle(float r)
        {
            circle = true;
            centre = World(Vector2.zero);
            radius2D = r * Math.Max(ax.magnitude, ay.magnitude);
        }

        internal void SetBox(Vector2 half)
        {
            circle = false;
            // A turned box is stored as the axis-aligned rectangle around it, so Overlaps and
            // OverlapPoint can report hits beside its edges that Unity, which tests the turned box
            // itself, would not.
            Vector2 c = World(Vector2.zero), e = new Vector2(Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y, Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y);
            min = c - e;
            max = c + e;
        }

        internal void SetBounds(Vector2[] points)
        {
            circle = false;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                Vector2 w = World(p);
                min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
        }

        internal bool Overlaps(Collider2D other)
        {
            if (circle && other.circle) return (centre - other.centre).sqrMagnitude < (radius2D + other.radius2D) * (radius2D + other.radius2D);
            if (circle) return other.CircleInBounds(centre, radius2D);
            if (other.circle) return CircleInBounds(other.centre, other.radius2D);
            return min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y;
        }

        bool CircleInBounds(Vector2 c, float r)
        {
            Vector2 near = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return (near - c).sqrMagnitude < r * r;
        }

        public bool OverlapPoint(Vector2 point)
        {
            UpdateShape();
            if (circle) return (point - centre).sqrMagnitude <= radius2D * radius2D;
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        // Touching as of the last physics step.
        public bool IsTouchingLayers(int layerMask = -1)
        {
            foreach (Physics2D.Pair p in Physics2D.contacts.Keys)
            {
                Collider2D other = (object)p.a == this ? p.b : ((object)p.b == this ? p.a : null);
                if (other != null && (layerMask & (1 << other.gameObject.layer)) != 0) return true;
            }
            return false;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void UpdateShape()
        {
            Place();
            SetBox(size / 2f);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void UpdateShape()
        {
            Place();
            SetCircle(radius);
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        // Unity makes the shape from the sprite; here the default is the square of a one-unit tile.
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override void UpdateShape()
        {
            Place();
            // Only the axis-aligned bounds of the points are kept, so a triangle or a turned
            // square reaches further here than under Unity's exact polygon test.
            SetBounds(points);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct LayerMask
    {
        // The project's layer table.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Wall", 8 }, { "SecretWall", 9 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public static class Physics2D
    {
        internal struct Pair
        {
            public Collider2D a, b;
            public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
        }

        // A pair is the same whichever way round, and colliders are told apart by reference (even once destroyed).
        sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return ((object)x.a == y.a && (object)x.b == y.b) || ((object)x.a == y.b && (object)x.b == y.a);
            }

            public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b); }
        }

        // The overlapping pairs of the last step; the value tells whether the pair is a trigger contact.
        internal static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>(new PairComparer());

        internal static void Reset() { contacts.Clear(); }

        // One fixed step: move the bodies, find the overlaps, send exit, enter and stay messages.
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            Dictionary<GameObject, Rigidbody2D> owners = new Dictionary<GameObject, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (Component c in Host.Live<Component>())
            {
                if (c is Collider2D) colliders.Add((Collider2D)c);
                else if (c is Rigidbody2D && !owners.ContainsKey(c.gameObject)) owners.Add(c.gameObject, (Rigidbody2D)c);
            }
            foreach (Rigidbody2D body in owners.Values)
                if (body.gameObject.activeInHierarchy) body.transform.position += (Vector3)(body.velocity * dt);

            colliders.RemoveAll(c => !c.enabled || !c.gameObject.activeInHierarchy);
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in colliders)
            {
                c.UpdateShape();
                Rigidbody2D body = null;
                for (Transform t = c.transform; t != null && body == null; t = t.parent) owners.TryGetValue(t.gameObject, out body);
                bodies.Add(body);
            }

            Dictionary<Pair, bool> now = new Dictionary<Pair, bool>(new PairComparer());
            for (int i = 0; i < colliders.Count; i++)
            {
                if ((object)bodies[i] == null) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (j == i || ((object)bodies[j] != null && (j < i || (object)bodies[j] == bodies[i]))) continue;
                    if (colliders[i].Overlaps(colliders[j]))
                        now[new Pair(colliders[i], colliders[j])] = colliders[i].isTrigger || colliders[j].isTrigger;
                }
            }

            Dictionary<Pair, bool> before = contacts;
            contacts = now;
            foreach (KeyValuePair<Pair, bool> p in before)
                if (!now.ContainsKey(p.Key)) Send(p.Key, p.Value, "Exit");
            foreach (KeyValuePair<Pair, bool> p in now)
            {
                bool was;
                if (!before.TryGetValue(p.Key, out was)) Send(p.Key, p.Value, "Enter");
                else if (p.Value) Send(p.Key, true, "Stay");
            }
        }

        static void Send(Pair p, bool trigger, string phase)
        {
            Tell(p.a, p.b, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", trigger);
            Tell(p.b, p.a, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", trigger);
        }

        // Sends to the collider's object and to its body's object when that is another one, as Unity does.
        static void Tell(Collider2D self, Collider2D other, string method, bool trigger)
        {
            if (self == null) return;
            object arg = other;
            if (!trigger) arg = new Collision2D { collider = other, rigidbody = other != null ? other.attachedRigidbody : null };
            Host.SendMessage(self.gameObject, method, arg);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Host.SendMessage(body.gameObject, method, arg);
        }
    }
}
