// Stand-in for the Unity engine's 2D physics, boxes only: colliders, layer masks, Rigidbody2D and
// the trigger and collision messages. Written from the game's calls; not the engine's code.
using System;
using System.Collections.Generic;
using Lightbug.Kinematic2D.Core;
using StandIn;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        internal bool Has(int layer) { return (value & (1 << layer)) != 0; }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        public override Bounds bounds
        {
            get
            {
                // The box follows position and scale but not rotation, while Unity's bounds are
                // the world box around the rotated collider.
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
                return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public GameObject gameObject { get { return collider.gameObject; } }

        public ContactPoint2D GetContact(int index) { return contacts[index]; }
    }

    /// <summary>A dynamic body: forces over the physics step, gravity, and moves that stop on solids.</summary>
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        Vector2 force;

        public void AddForce(Vector2 f) { force += f; }

        /// <summary>
        /// The position is ignored, so no torque or spin comes of it as in Unity; this is the same
        /// as AddForce.
        /// </summary>
        public void AddForceAtPosition(Vector2 f, Vector2 position) { force += f; }

        internal void Step(float dt)
        {
            if (isKinematic) { force = Vector2.zero; return; }
            // Force is added to velocity with no mass or gravity scale, as if every body had mass
            // 1, while Unity divides force by mass and scales gravity per body.
            velocity += (force + Physics2D.gravity) * dt;
            force = Vector2.zero;
            Collider2D own = GetComponent<Collider2D>();
            if (own == null || own.isTrigger || !own.enabled) { transform.position += (Vector3)(velocity * dt); return; }
            List<Collider2D> solids = Physics2D.Solids(own, -1);
            float moved;
            if (Physics2D.Sweep(own.bounds, solids, 0, velocity.x * dt, false, out moved)) velocity.x = 0f;
            transform.position += new Vector3(moved, 0f, 0f);
            if (Physics2D.Sweep(own.bounds, solids, 1, velocity.y * dt, false, out moved)) velocity.y = 0f;
            transform.position += new Vector3(0f, moved, 0f);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>How near two solid boxes count as touching.</summary>
        internal const float contactDistance = 0.02f;

        static readonly bool[,] ignored = new bool[32, 32];
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        /// <summary>The layer collision matrix of the project's settings.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        internal static void ClearContacts() { contacts.Clear(); }

        internal static List<Collider2D> All()
        {
            var all = new List<Collider2D>();
            foreach (GameObject go in Host.Live())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled && !col.destroyed) all.Add(col);
            }
            return all;
        }

        /// <summary>Solid colliders other than own's object's, in mask (-1: any layer own collides with).</summary>
        internal static List<Collider2D> Solids(Collider2D own, int mask)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in All())
            {
                if (c.isTrigger || c.gameObject == own.gameObject) continue;
                if (mask == -1 ? ignored[own.gameObject.layer, c.gameObject.layer] : (mask & (1 << c.gameObject.layer)) == 0) continue;
                list.Add(c);
            }
            return list;
        }

        static bool Overlap(float aMin, float aMax, float bMin, float bMax) { return aMin < bMax - 1e-4f && bMin < aMax - 1e-4f; }

        /// <summary>
        /// Moves a box along one axis by delta against the solids it is not already inside; returns
        /// true when it was stopped. With fromAboveOnly, solids stop it only when it comes down onto
        /// their top (one-way platforms).
        /// </summary>
        internal static bool Sweep(Bounds box, List<Collider2D> solids, int axis, float delta, bool fromAboveOnly, out float moved)
        {
            moved = delta;
            bool hit = false;
            if (delta == 0f) return false;
            Vector3 min = box.min, max = box.max;
            foreach (Collider2D c in solids)
            {
                Bounds b = c.bounds;
                if (axis == 0)
                {
                    if (!Overlap(min.y, max.y, b.min.y, b.max.y)) continue;
                    if (delta > 0f && max.x <= b.min.x + 1e-3f && max.x + moved > b.min.x) { moved = b.min.x - max.x; hit = true; }
                    if (delta < 0f && min.x >= b.max.x - 1e-3f && min.x + moved < b.max.x) { moved = b.max.x - min.x; hit = true; }
                }
                else
                {
                    if (!Overlap(min.x, max.x, b.min.x, b.max.x)) continue;
                    if (delta > 0f && !fromAboveOnly && max.y <= b.min.y + 1e-3f && max.y + moved > b.min.y) { moved = b.min.y - max.y; hit = true; }
                    if (delta < 0f && min.y >= b.max.y - 1e-3f && min.y + moved < b.max.y) { moved = b.max.y - min.y; hit = true; }
                }
            }
            return hit;
        }

        static bool Touching(Bounds a, Bounds b, float margin)
        {
            return a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;
        }

        static bool Moves(GameObject go) { return go.GetComponent<Rigidbody2D>() != null || go.GetComponent<CharacterMotor>() != null; }

        /// <summary>
        /// The physics step: bodies and motors move, then Enter, Stay and Exit messages go to both
        /// sides of each trigger overlap and each solid contact.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (GameObject go in Host.Live())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Rigidbody2D rb) rb.Step(dt);
                    else if (c is CharacterMotor m && m.enabled) m.Step(dt);
                }
            }

            List<Collider2D> all = All();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A trigger overlap counts between any two colliders, while Unity sends
                    // trigger messages only when at least one side has a Rigidbody2D. Solid
                    // contacts here need a Rigidbody2D or CharacterMotor on one side, and count
                    // within contactDistance rather than only on true overlap.
                    if (trigger ? Touching(a.bounds, b.bounds, -1e-4f) : (Moves(a.gameObject) || Moves(b.gameObject)) && Touching(a.bounds, b.bounds, contactDistance))
                        now[(a, b)] = trigger;
                }
            }

            var events = new List<Action>();
            foreach (var pair in now)
            {
                string phase = contacts.ContainsKey(pair.Key) ? "Stay" : "Enter";
                events.Add(Message(pair.Key.Item1, pair.Key.Item2, pair.Value, phase));
            }
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key)) events.Add(Message(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit"));
            contacts = now;
            foreach (Action e in events) e();
        }

        static Action Message(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            return () =>
            {
                if (trigger)
                {
                    if (!a.destroyed) Host.Send(a.gameObject, "OnTrigger" + phase + "2D", b);
                    if (!b.destroyed) Host.Send(b.gameObject, "OnTrigger" + phase + "2D", a);
                }
                else
                {
                    Bounds x = a.bounds, y = b.bounds;
                    // One point at the middle of the two boxes' overlap stands for the whole
                    // contact, and it has no normal, while Unity reports each contact point with
                    // its normal.
                    var point = new Vector2((Math.Max(x.min.x, y.min.x) + Math.Min(x.max.x, y.max.x)) / 2f, (Math.Max(x.min.y, y.min.y) + Math.Min(x.max.y, y.max.y)) / 2f);
                    var contact = new[] { new ContactPoint2D { point = point } };
                    if (!a.destroyed) Host.Send(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = b, contacts = contact });
                    if (!b.destroyed) Host.Send(b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = a, contacts = contact });
                }
            };
        }
    }
}
