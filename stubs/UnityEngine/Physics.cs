// Stand-in for Unity's physics (UnityEngine): Physics queries, colliders as world axis-aligned boxes or
// spheres (a raycast meets a box as its rotated shape), Rigidbody integration (a body stops at solid
// surfaces, no other collision response), trigger messages, and a NavMesh sampled over the "Floor"
// colliders. Written for this project from Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

[Flags]
public enum RigidbodyConstraints
{
    None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
    FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
}

public struct Bounds
{
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
    public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
    public bool Contains(Vector3 p) => Intersects(new Bounds(p, Vector3.zero));
    public bool Intersects(Bounds b)
    {
        Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
        return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
    }
}

public class Collider : Component
{
    public bool enabled = true, isTrigger;
    public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
    internal virtual Bounds Local => new Bounds(Vector3.zero, Vector3.one);
    // The local box through the transform's rotation and scale, then its axis-aligned bounds.
    public virtual Bounds bounds
    {
        get
        {
            Transform t = transform; Quaternion q = t.rotation; Vector3 s = t.lossyScale, e = Local.extents;
            Vector3 a = Abs(q * new Vector3(s.x * e.x, 0, 0)) + Abs(q * new Vector3(0, s.y * e.y, 0)) + Abs(q * new Vector3(0, 0, s.z * e.z));
            return new Bounds(t.TransformPoint(Local.center), a * 2f);
        }
    }
    internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
}

public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;
    internal override Bounds Local => new Bounds(center, size);
}

public class SphereCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;
    public override Bounds bounds
    {
        get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
    }
}

// Taken as its bounding box; its bounds are round about its axis, so turning about that axis leaves them as they are.
public class CapsuleCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f, height = 2f;
    public int direction = 1;
    internal override Bounds Local
    {
        get { float d = Math.Max(height, 2f * radius), w = 2f * radius; return new Bounds(center, new Vector3(direction == 0 ? d : w, direction == 1 ? d : w, direction == 2 ? d : w)); }
    }
    public override Bounds bounds
    {
        get
        {
            Vector3 s = Abs(transform.lossyScale), axis = new Vector3(direction == 0 ? 1 : 0, direction == 1 ? 1 : 0, direction == 2 ? 1 : 0), across = Vector3.Scale(s, Vector3.one - axis);
            float r = radius * Mathf.Max(across.x, across.y, across.z), half = Math.Max(0f, height * Vector3.Dot(s, axis) / 2f - r);
            return new Bounds(transform.TransformPoint(center), Abs(transform.rotation * axis) * 2f * half + Vector3.one * 2f * r);
        }
    }
}

// Taken as a unit box scaled by the transform.
public class MeshCollider : Collider
{
    public Mesh sharedMesh;
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;
}

public class Rigidbody : Component
{
    [NonSerialized] public Vector3 velocity, angularVelocity;
    [NonSerialized] Vector3 m_Dv, m_Dw;   // velocity changes waiting for the next step
    public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
    public bool useGravity = true, isKinematic;
    public RigidbodyConstraints constraints;

    public Vector3 position { get => transform.position; set => transform.position = value; }
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { m_Dv += Change(force, mode); }
    public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
    // Torque turns by torque / mass (the stand-in's inertia).
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { m_Dw += Change(torque, mode); }
    public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
    {
        Vector3 d = position - explosionPosition;
        float dist = d.magnitude;
        if (explosionRadius > 0 && dist > explosionRadius) return;
        d.y += upwardsModifier;
        AddForce(d.normalized * explosionForce * (explosionRadius > 0 ? 1f - dist / explosionRadius : 1f), mode);
    }
    Vector3 Change(Vector3 f, ForceMode m) =>
        m == ForceMode.Force ? f * Time.fixedDeltaTime / mass : m == ForceMode.Acceleration ? f * Time.fixedDeltaTime : m == ForceMode.Impulse ? f / mass : f;

    internal void Step(float dt)
    {
        Vector3 dv = m_Dv, dw = m_Dw;
        m_Dv = m_Dw = Vector3.zero;
        if (isKinematic) return;
        int c = (int)constraints;
        velocity = Free((velocity + dv + (useGravity ? Physics.gravity * dt : Vector3.zero)) * Math.Max(0f, 1f - drag * dt), c >> 1);
        angularVelocity = Free(Vector3.ClampMagnitude((angularVelocity + dw) * Math.Max(0f, 1f - angularDrag * dt), maxAngularVelocity), c >> 4);
        Vector3 d = velocity * dt, m = Physics.Stop(this, d);
        velocity = new Vector3(m.x == d.x ? velocity.x : 0, m.y == d.y ? velocity.y : 0, m.z == d.z ? velocity.z : 0);
        transform.position += m;
        float w = angularVelocity.magnitude;
        if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
    }
    static Vector3 Free(Vector3 v, int frozen) => new Vector3((frozen & 1) != 0 ? 0 : v.x, (frozen & 2) != 0 ? 0 : v.y, (frozen & 4) != 0 ? 0 : v.z);
}

public static partial class Physics
{
    public const int AllLayers = -1, DefaultRaycastLayers = ~(1 << 2);
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    static HashSet<(Collider, Collider)> s_Pairs = new HashSet<(Collider, Collider)>();
    static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        List<RaycastHit> hits = Hits(origin, direction, maxDistance, layerMask);
        hitInfo = hits.FirstOrDefault();
        return hits.Count > 0;
    }
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
        All<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Touches(c, c.bounds, position, radius)).ToArray();

    // An ignored pair gets no trigger messages (raycasts are not affected).
    public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
    {
        var k = Key(collider1, collider2);
        if (ignore) { s_Ignored.Add(k); s_Pairs.Remove(k); } else s_Ignored.Remove(k);
    }

    // Enabled components on active live objects (for colliders: enabled ones only).
    internal static List<T> All<T>() where T : Component
    {
        var list = new List<T>();
        foreach (GameObject go in Engine.Live())
            if (go.activeInHierarchy)
                foreach (Component c in go.m_Components) if (c is T t && !c.m_Destroyed && !(c is Collider k && !k.enabled)) list.Add(t);
        return list;
    }

    // Every collider the ray enters within maxDistance, nearest first; colliders holding the origin are skipped.
    static List<RaycastHit> Hits(Vector3 o, Vector3 d, float max, int mask)
    {
        var hits = new List<RaycastHit>();
        d = d.normalized;
        if (d == Vector3.zero) return hits;
        foreach (Collider c in All<Collider>())
            if ((mask & 1 << c.gameObject.layer) != 0 && Cast(c, o, d, out float t, out Vector3 n) && t <= max)
                hits.Add(new RaycastHit { point = o + d * t, normal = n, distance = t, collider = c });
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        return hits;
    }
    // A box is met as its rotated shape: the ray is turned into the box's own axes, and the normal back.
    static bool Cast(Collider c, Vector3 o, Vector3 d, out float t, out Vector3 n)
    {
        if (c is SphereCollider) return Cast(c, c.bounds, o, d, out t, out n);
        Transform tr = c.transform;
        Quaternion q = tr.rotation, back = Quaternion.Inverse(q);
        Bounds box = new Bounds(back * tr.TransformPoint(c.Local.center), Collider.Abs(Vector3.Scale(tr.lossyScale, c.Local.size)));
        bool hit = Cast(c, box, back * o, back * d, out t, out n);
        n = q * n;
        return hit;
    }
    static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    static bool Cast(Collider c, Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 n)
    {
        t = 0; n = Vector3.zero;
        if (c is SphereCollider)
        {
            Vector3 m = o - b.center;
            float r = b.extents.x, p = Vector3.Dot(m, d), q = Vector3.Dot(m, m) - r * r, disc = p * p - q;
            if (q <= 0 || p > 0 || disc < 0) return false;
            t = -p - MathF.Sqrt(disc);
            n = (m + d * t) / r;
            return true;
        }
        if (b.Contains(o)) return false;
        float near = float.NegativeInfinity, far = float.PositiveInfinity;
        int axis = 0;
        for (int i = 0; i < 3; i++)
        {
            float oi = At(o, i), di = At(d, i), lo = At(b.min, i), hi = At(b.max, i);
            if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
            float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > near) { near = t1; axis = i; }
            far = Math.Min(far, t2);
        }
        if (near > far || near < 0) return false;
        t = near;
        float s = -Math.Sign(At(d, axis));
        n = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0);
        return true;
    }
    static bool Touches(Collider c, Bounds b, Vector3 p, float r) =>
        c is SphereCollider ? (b.center - p).magnitude <= b.extents.x + r : (b.ClosestPoint(p) - p).magnitude <= r;
    static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb) =>
        a is SphereCollider ? Touches(b, bb, ba.center, ba.extents.x) : b is SphereCollider ? Touches(a, ba, bb.center, bb.extents.x) : ba.Intersects(bb);
    // A solid: a non-trigger collider that physics does not move (no body, or a kinematic one), taken once a step.
    static List<(Collider c, Rigidbody rb, Bounds b)> s_Solids;
    static bool Sunk(Bounds a, Bounds b)
    {
        for (int i = 0; i < 3; i++) if (At(a.min, i) >= At(b.max, i) - 1e-3f || At(a.max, i) <= At(b.min, i) + 1e-3f) return false;
        return true;
    }
    // The motion d of a body along x, then y, then z, each cut at the surface of a solid outside the body that its
    // own non-trigger colliders move into (one they are already sunk in does not stop them).
    internal static Vector3 Stop(Rigidbody rb, Vector3 d)
    {
        if (d == Vector3.zero) return d;
        s_Solids ??= All<Collider>().Where(c => !c.isTrigger).Select(c => (c, c.attachedRigidbody, c.bounds)).ToList();
        var own = s_Solids.Where(s => s.rb == rb).Select(s => s.b).ToList();
        if (own.Count == 0) return d;
        var solid = s_Solids.Where(s => (!s.rb || s.rb.isKinematic) && !s.c.transform.IsChildOf(rb.transform)).Select(s => s.b).ToList();
        Vector3 done = Vector3.zero;
        for (int i = 0; i < 3; i++)
        {
            Vector3 axis = new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);
            float s = At(d, i);
            foreach (Bounds a in own)
                foreach (Bounds b in solid)
                {
                    Bounds from = new Bounds(a.center + done, a.size);
                    if (!Sunk(from, b) && Sunk(new Bounds(from.center + axis * s, a.size), b))
                        s = s > 0 ? Math.Max(0, At(b.min, i) - At(from.max, i)) : Math.Min(0, At(b.max, i) - At(from.min, i));
                }
            done += axis * s;
        }
        return done;
    }
    static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

    /// <summary>
    /// In this stub, only trigger pairs are tracked and sent messages. Colliders that stop or touch
    /// one another send no OnCollisionEnter, OnCollisionStay or OnCollisionExit, which Unity sends
    /// when a non-kinematic Rigidbody is involved.
    /// </summary>
    internal static void Simulate(float dt)
    {
        s_Solids = null;
        foreach (Rigidbody rb in All<Rigidbody>()) rb.Step(dt);
        List<Collider> cs = All<Collider>();
        Rigidbody[] rbs = cs.Select(c => c.attachedRigidbody).ToArray();
        Bounds[] bs = cs.Select(c => c.bounds).ToArray();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < cs.Count; i++)
        {
            if (!cs[i].isTrigger) continue;
            for (int j = 0; j < cs.Count; j++)
                // a trigger pair is met once; rbs differ: at least one has a body, and colliders of one body never meet each other
                if (j != i && !(cs[j].isTrigger && j < i) && rbs[i] != rbs[j] && Overlap(cs[i], bs[i], cs[j], bs[j]) && !s_Ignored.Contains(Key(cs[i], cs[j])))
                    now.Add(Key(cs[i], cs[j]));
        }
        var old = s_Pairs;
        s_Pairs = now;
        // As in Unity, a pair ended by disabling, deactivating or destroying a side gets no exit.
        foreach (var p in old) if (!now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)) Send(p, "OnTriggerExit");
        foreach (var p in now.ToList()) Send(p, old.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        s_Ignored.RemoveWhere(p => !p.Item1 || !p.Item2);
    }
    static bool Alive(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }
    static void Send((Collider a, Collider b) p, string message) { Deliver(p.a, p.b, message); Deliver(p.b, p.a, message); }
    static void Deliver(Collider self, Collider other, string message)
    {
        if (!self) return;
        self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        Rigidbody rb = self.attachedRigidbody;
        if (rb && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
    }

    internal static void Reset() { s_Pairs.Clear(); s_Ignored.Clear(); gravity = new Vector3(0, -9.81f, 0); }
}

public struct NavMeshHit
{
    public Vector3 position, normal;
    public float distance;
    public bool hit;
}

// The walkable surface is the top of every enabled collider tagged "Floor" on an active object.
public static class NavMesh
{
    /// <summary>
    /// In this stub, areaMask is never read, so the top of every "Floor" collider can be sampled
    /// whatever its area. Unity only samples NavMesh areas whose bit is set in the mask.
    /// </summary>
    public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
    {
        hit = default;
        foreach (Collider c in Physics.All<Collider>())
        {
            if (c.gameObject.tag != "Floor") continue;
            Bounds b = c.bounds;
            Vector3 p = b.ClosestPoint(sourcePosition);
            p.y = b.max.y;
            float d = Vector3.Distance(p, sourcePosition);
            if (d <= maxDistance && (!hit.hit || d < hit.distance)) hit = new NavMeshHit { position = p, normal = Vector3.up, distance = d, hit = true };
        }
        return hit.hit;
    }
}
