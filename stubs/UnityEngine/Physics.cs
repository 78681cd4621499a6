// Stand-in for Unity's physics components; Physics2D queries are computed over the live 2D colliders' shapes, and each frame's step sends the trigger messages (no bodies move).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---------- 3D: named by the game's component cache and UniRx's triggers; nothing simulates here ----------
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public sealed class BoxCollider : Collider { }
    public sealed class SphereCollider : Collider { }
    public sealed class CapsuleCollider : Collider { }
    public sealed class MeshCollider : Collider { }
    public sealed class WheelCollider : Collider { }
    public sealed class TerrainCollider : Collider { }
    public sealed class CharacterController : Collider { }
    public sealed class Rigidbody : Component { }
    public class Joint : Component { }
    public sealed class HingeJoint : Joint { }
    public sealed class SpringJoint : Joint { }
    public sealed class FixedJoint : Joint { }
    public sealed class CharacterJoint : Joint { }
    public sealed class ConfigurableJoint : Joint { }
    public sealed class ConstantForce : Behaviour { }
    public class Cloth : Component { }
    public sealed class InteractiveCloth : Cloth { }
    public sealed class SkinnedCloth : Cloth { }
    public sealed class ClothRenderer : Renderer { }
    public class Collision { }
    public class Collision2D { }

    // ---------- 2D ----------
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        // The shape in world space as closed outlines (a circle answers the queries itself).
        internal virtual List<Vector2[]> WorldPaths() { return new List<Vector2[]>(); }
        internal Vector2 W(Vector2 local) { return transform.TransformPoint(local + offset); }
        internal virtual bool OverlapPoint(Vector2 p)
        {
            foreach (var path in WorldPaths())
            {
                bool inside = false;
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x) inside = !inside;
                if (inside) return true;
            }
            return false;
        }
        // Distance along a ray to the shape's outline (0 when the ray starts inside), or -1.
        internal virtual float RayDistance(Vector2 o, Vector2 d)
        {
            if (OverlapPoint(o)) return 0f;
            float best = -1f;
            foreach (var path in WorldPaths())
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 e = path[i] - path[j];
                    float den = d.x * e.y - d.y * e.x;
                    if (Math.Abs(den) < 1E-9f) continue;
                    Vector2 w = path[j] - o;
                    float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                    if (t >= 0f && u >= 0f && u <= 1f && (best < 0f || t < best)) best = t;
                }
            return best;
        }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        Vector2? sz;
        // Unset, the box fits the object's sprite or mesh as Unity fits it when the collider is added.
        public Vector2 size
        {
            get
            {
                if (sz.HasValue) return sz.Value;
                var sr = GetComponent<SpriteRenderer>();
                if (sr != null && sr.sprite != null) { sz = sr.sprite.bounds.size; offset = sr.sprite.bounds.center; }
                else
                {
                    var mf = GetComponent<MeshFilter>();
                    Bounds mb = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
                    sz = mb.size.x > 0f && mb.size.y > 0f ? (Vector2)mb.size : Vector2.one;
                }
                return sz.Value;
            }
            set { sz = value; }
        }
        internal override List<Vector2[]> WorldPaths()
        {
            Vector2 h = size * 0.5f;
            return new List<Vector2[]> { new[] { W(new Vector2(-h.x, -h.y)), W(new Vector2(h.x, -h.y)), W(new Vector2(h.x, h.y)), W(new Vector2(-h.x, h.y)) } };
        }
    }
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool OverlapPoint(Vector2 p) { return (p - W(Vector2.zero)).sqrMagnitude <= WorldRadius * WorldRadius; }
        internal override float RayDistance(Vector2 o, Vector2 d)
        {
            Vector2 m = o - W(Vector2.zero); float r = WorldRadius;
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - r * r;
            if (c <= 0f) return 0f;
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            return -b - (float)Math.Sqrt(disc);
        }
    }
    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get { return (Vector2[])pts.Clone(); } set { pts = (Vector2[])value.Clone(); } }
        internal override List<Vector2[]> WorldPaths() { return new List<Vector2[]> { pts.Select(W).ToArray() }; }
    }
    public sealed class EdgeCollider2D : Collider2D { }
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
    }

    public class Joint2D : Behaviour { }
    public class AnchoredJoint2D : Joint2D { }
    public sealed class SpringJoint2D : AnchoredJoint2D { }
    public sealed class DistanceJoint2D : AnchoredJoint2D { }
    public sealed class HingeJoint2D : AnchoredJoint2D { }
    public sealed class SliderJoint2D : AnchoredJoint2D { }
    public sealed class WheelJoint2D : AnchoredJoint2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        // two shapes overlap when an outline crosses the other or a corner lies inside it
        static bool Overlap(Collider2D a, Collider2D b)
        {
            var pa = a.WorldPaths(); var pb = b.WorldPaths();
            if (pa.Any(p => p.Any(b.OverlapPoint)) || pb.Any(p => p.Any(a.OverlapPoint))) return true;
            foreach (var p in pa) foreach (var q in pb)
                    for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                        for (int k = 0, l = q.Length - 1; k < q.Length; l = k++)
                            if (Cross(p[j], p[i], q[l]) * Cross(p[j], p[i], q[k]) < 0f && Cross(q[l], q[k], p[j]) * Cross(q[l], q[k], p[i]) < 0f) return true;
            return false;
        }
        static float Cross(Vector2 o, Vector2 a, Vector2 b) { return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x); }

        /// <summary>The physics step: overlapping pairs (one a trigger, one with a Rigidbody2D) hear OnTriggerEnter2D, then OnTriggerStay2D, and OnTriggerExit2D once apart.</summary>
        internal static void Simulate()
        {
            var live = Live(~0).ToArray();
            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null) || !Overlap(a, b)) continue;
                    var pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    now.Add(pair);
                    Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                }
            foreach (var gone in touching.Where(p => !now.Contains(p) && p.Key != null && p.Value != null)) Send(gone, "OnTriggerExit2D");
            touching = now;
        }
        static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            if (pair.Key != null && pair.Value != null) Engine.SendMessage(pair.Key.gameObject, message, pair.Value, SendMessageOptions.DontRequireReceiver);
            if (pair.Key != null && pair.Value != null) Engine.SendMessage(pair.Value.gameObject, message, pair.Key, SendMessageOptions.DontRequireReceiver);
        }

        static IEnumerable<Collider2D> Live(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return Live(layerMask).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (var c in Live(layerMask).OrderBy(c => c.transform.position.z))
            {
                float t = c.RayDistance(origin, d);
                if (t < 0f || t > distance || t >= best) continue;
                best = t;
                hit = new RaycastHit2D { collider = c, point = origin + d * t, distance = t, normal = -d };
            }
            return hit;
        }
    }
}
