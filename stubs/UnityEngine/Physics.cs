// Stand-in for Unity's physics components; Physics2D queries are computed over the live 2D colliders' shapes (no simulation runs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    // ---------- 3D ----------
    public sealed class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } = 0.6f; public float staticFriction { get; set; } = 0.6f; }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        protected virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds; Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(lb.center), new Vector3(Math.Abs(lb.size.x * s.x), Math.Abs(lb.size.y * s.y), Math.Abs(lb.size.z * s.z)));
            }
        }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }
    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        protected override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }
    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        protected override Bounds LocalBounds { get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return new Bounds(center, s); } }
    }
    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        protected override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; } }
    }
    public sealed class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float mass { get; set; } = 20f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public bool isGrounded { get { return false; } }
        public float rpm { get { return 0f; } }
    }
    public sealed class TerrainCollider : Collider { }
    public sealed class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        protected override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
        // Moves without collision checks (nothing here to collide with).
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }
        public bool SimpleMove(Vector3 speed) { Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime); return isGrounded; }
    }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += f / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }
        public void AddTorque(Vector3 t) { if (!isKinematic) angularVelocity += t / mass * Time.fixedDeltaTime; }
        bool sleeping;
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
    }
    public sealed class HingeJoint : Joint { public bool useMotor { get; set; } public bool useLimits { get; set; } public float angle { get { return 0f; } } }
    public sealed class SpringJoint : Joint { public float spring { get; set; } = 10f; public float damper { get; set; } = 0.2f; }
    public sealed class FixedJoint : Joint { }
    public sealed class CharacterJoint : Joint { }
    public sealed class ConfigurableJoint : Joint { }
    public sealed class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
        public Vector3 relativeForce { get; set; }
        public Vector3 torque { get; set; }
        public Vector3 relativeTorque { get; set; }
    }
    // Cloth simulation parts (none runs here).
    public class Cloth : Component { public bool enabled { get; set; } = true; }
    public sealed class InteractiveCloth : Cloth { }
    public sealed class SkinnedCloth : Cloth { }
    public sealed class ClothRenderer : Renderer { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; internal set; }
    }

    // ---------- 2D ----------
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        // The shape in world space as one or more closed outlines (null for a circle).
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
        public bool OverlapPoint(Vector3 point) { return OverlapPoint((Vector2)point); }
        public Bounds bounds
        {
            get
            {
                var pts = WorldPaths().SelectMany(p => p).ToList();
                if (pts.Count == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(new Vector3(pts[0].x, pts[0].y, transform.position.z), Vector3.zero);
                foreach (var p in pts) b.Encapsulate(new Vector3(p.x, p.y, transform.position.z));
                return b;
            }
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
        public float edgeRadius { get; set; }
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
        internal override List<Vector2[]> WorldPaths()
        {
            Vector2 c = W(Vector2.zero); float r = WorldRadius;
            return new List<Vector2[]> { Enumerable.Range(0, 32).Select(i => c + new Vector2((float)Math.Cos(i * Math.PI / 16), (float)Math.Sin(i * Math.PI / 16)) * r).ToArray() };
        }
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
        List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public int pathCount { get { return paths.Count; } set { while (paths.Count < value) paths.Add(new Vector2[0]); if (paths.Count > value) paths.RemoveRange(value, paths.Count - value); } }
        public Vector2[] points { get { return (Vector2[])paths[0].Clone(); } set { paths[0] = (Vector2[])value.Clone(); } }
        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
        public void SetPath(int index, Vector2[] points) { paths[index] = (Vector2[])points.Clone(); }
        public int GetTotalPointCount() { return paths.Sum(p => p.Length); }
        internal override List<Vector2[]> WorldPaths() { return paths.Select(p => p.Select(W).ToArray()).ToList(); }
    }
    public sealed class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public Vector2[] points { get { return (Vector2[])pts.Clone(); } set { pts = (Vector2[])value.Clone(); } }
        public int pointCount { get { return pts.Length; } }
        internal override List<Vector2[]> WorldPaths() { return new List<Vector2[]> { pts.Select(W).ToArray() }; }
        internal override bool OverlapPoint(Vector2 p) { return false; }
    }
    public sealed class PhysicsMaterial2D : Object { public float bounciness { get; set; } public float friction { get; set; } = 0.4f; }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public bool simulated { get; set; } = true;
        public bool fixedAngle { get; set; }
        public bool freezeRotation { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
        public void MovePosition(Vector2 p) { position = p; }
        public void MoveRotation(float angle) { rotation = angle; }
        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode) { if (bodyType == RigidbodyType2D.Dynamic) velocity += mode == ForceMode2D.Impulse ? f / mass : f / mass * Time.fixedDeltaTime; }
        public void AddTorque(float t) { if (bodyType == RigidbodyType2D.Dynamic) angularVelocity += t / mass * Time.fixedDeltaTime; }
        bool sleeping;
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        public bool IsAwake() { return !sleeping; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public bool enableCollision { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
    }
    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }
    public sealed class SpringJoint2D : AnchoredJoint2D { public float distance { get; set; } = 1f; public float frequency { get; set; } = 1f; public float dampingRatio { get; set; } }
    public sealed class DistanceJoint2D : AnchoredJoint2D { public float distance { get; set; } = 1f; public bool maxDistanceOnly { get; set; } }
    public sealed class HingeJoint2D : AnchoredJoint2D { public bool useMotor { get; set; } public bool useLimits { get; set; } }
    public sealed class SliderJoint2D : AnchoredJoint2D { public float angle { get; set; } public bool useMotor { get; set; } public bool useLimits { get; set; } }
    public sealed class WheelJoint2D : AnchoredJoint2D { public bool useMotor { get; set; } }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
        public Vector2 relativeVelocity { get; internal set; }
        public bool enabled { get; internal set; } = true;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        static IEnumerable<Collider2D> Live(int layerMask, float minDepth, float maxDepth)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && (queriesHitTriggers || !c.isTrigger)
                && (layerMask & (1 << c.gameObject.layer)) != 0 && c.transform.position.z >= minDepth && c.transform.position.z <= maxDepth);
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return OverlapPoint(point, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth) { return OverlapPoint(point, layerMask, minDepth, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth, float maxDepth)
        {
            return Live(layerMask, minDepth, maxDepth).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Raycast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth) { return Raycast(origin, direction, distance, layerMask, minDepth, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (var c in Live(layerMask, minDepth, maxDepth))
            {
                if (!queriesStartInColliders && c.OverlapPoint(origin)) continue;
                float t = c.RayDistance(origin, d);
                if (t < 0f || t > distance || t >= best) continue;
                best = t;
                hit = new RaycastHit2D { collider = c, point = origin + d * t, distance = t, centroid = origin + d * t, normal = -d,
                    fraction = float.IsInfinity(distance) ? 0f : t / distance };
            }
            return hit;
        }
    }
}
