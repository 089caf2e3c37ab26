// Stand-in for Unity's physics (UnityEngine): Rigidbody, ConstantForce, Collider, SphereCollider,
// BoxCollider, Physics queries, Collision, ContactPoint and RaycastHit; only what the game's scripts
// call. Plain: one integration step per frame, no gravity, no bounce; overlapping colliders give
// the Enter/Stay/Exit collision and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>
    /// Only the Y position freeze is declared here; Unity also has FreezePositionX,
    /// FreezePositionZ, FreezePosition, FreezeAll and None.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool useGravity = true;      // kept, never applied
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;     // radians per second, world axes

        // What AddForce/AddTorque gathered since the last step.
        private Vector3 _acceleration, _velocityChange, _angularAcceleration, _angularVelocityChange;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) constraints |= RigidbodyConstraints.FreezeRotation;
                else constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        /// <summary>
        /// Always the object's own position in this stub, while Unity's value includes the body's
        /// centre-of-mass offset.
        /// </summary>
        public Vector3 worldCenterOfMass { get { return transform.position; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _acceleration += force / Mass; break;
                case ForceMode.Acceleration: _acceleration += force; break;
                case ForceMode.Impulse: _velocityChange += force / Mass; break;
                default: _velocityChange += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }

        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddRelativeForce(new Vector3(x, y, z), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _angularAcceleration += torque / Inertia(); break;
                case ForceMode.Acceleration: _angularAcceleration += torque; break;
                case ForceMode.Impulse: _angularVelocityChange += torque / Inertia(); break;
                default: _angularVelocityChange += torque; break;
            }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }

        // As Unity documents it: along the line from the explosion (moved down by upwardsModifier)
        // to the centre of mass, falling off linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
                                      float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 centre = worldCenterOfMass;
            float distance = (centre - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 direction = (centre - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            if (direction.sqrMagnitude == 0f) direction = Vector3.up;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction * (explosionForce * scale), mode);
        }

        private float Mass { get { return mass > 1e-6f ? mass : 1e-6f; } }

        // One scalar moment of inertia: a solid sphere of the collider's size, else one per unit mass.
        private float Inertia()
        {
            float i = Mass;
            SphereCollider s = GetComponent<SphereCollider>();
            BoxCollider b = GetComponent<BoxCollider>();
            if ((object)s != null) { float r = s.WorldRadius; i = 0.4f * Mass * r * r; }
            else if ((object)b != null) { Vector3 h = b.HalfSize; i = Mass * (h.x * h.x + h.y * h.y + h.z * h.z) * 4f / 18f; }
            return i > 1e-6f ? i : 1e-6f;
        }

        // Forces to velocities, drag, the angular limit, constraints, then the move.
        internal void Integrate(float dt)
        {
            Vector3 a = _acceleration, dv = _velocityChange, aa = _angularAcceleration, dw = _angularVelocityChange;
            _acceleration = _velocityChange = _angularAcceleration = _angularVelocityChange = Vector3.zero;
            if (isKinematic) return;
            velocity += a * dt + dv;
            angularVelocity += aa * dt + dw;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;

            Transform t = transform;
            if (velocity.sqrMagnitude > 0f) t.position = t.position + velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * t.rotation;
        }

        // Velocities are simulation state, not kept by Instantiate.
        internal override void AfterClone()
        {
            velocity = angularVelocity = Vector3.zero;
            _acceleration = _velocityChange = _angularAcceleration = _angularVelocityChange = Vector3.zero;
        }
    }

    [RequireComponent(typeof(Rigidbody))]
    public class ConstantForce : Behaviour
    {
        public Vector3 force, relativeForce, torque, relativeTorque;

        internal void Apply()
        {
            Rigidbody r = GetComponent<Rigidbody>();
            if ((object)r == null) return;
            Quaternion q = transform.rotation;
            r.AddForce(force + q * relativeForce);
            r.AddTorque(torque + q * relativeTorque);
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The first Rigidbody on this object or up its parents.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t._parent)
                {
                    Rigidbody r = t._gameObject.GetComponent<Rigidbody>();
                    if ((object)r != null) return r;
                }
                return null;
            }
        }

        public abstract Bounds bounds { get; }

        // The nearest point of the shape to p (p itself when inside).
        internal abstract Vector3 ClosestPoint(Vector3 p);
        // Entry distance of a ray from outside; false when it misses or starts inside.
        internal abstract bool RayEntry(Ray ray, out float distance);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!RayEntry(ray, out d) || d > maxDistance) return false;
            hitInfo = new RaycastHit(ray.GetPoint(d), d);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get { float d = 2f * WorldRadius; return new Bounds(WorldCenter, new Vector3(d, d, d)); }
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = WorldCenter, d = p - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        internal override bool RayEntry(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 c = WorldCenter, o = ray.origin - c;
            float r = WorldRadius;
            if (o.sqrMagnitude < r * r) return false;
            float b = Vector3.Dot(o, ray.direction);
            float disc = b * b - (o.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal Vector3 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            }
        }

        public override Bounds bounds
        {
            get
            {
                Quaternion q = transform.rotation;
                Vector3 h = HalfSize, ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
                Vector3 e = new Vector3(
                    Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                    Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                    Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
                return new Bounds(transform.TransformPoint(center), e * 2f);
            }
        }

        // Into the box's own axes, unscaled, centred.
        private Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center)); }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 l = ToLocal(p), h = HalfSize;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(center) + transform.rotation * l;
        }

        internal bool Contains(Vector3 p)
        {
            Vector3 l = ToLocal(p), h = HalfSize;
            return Math.Abs(l.x) < h.x && Math.Abs(l.y) < h.y && Math.Abs(l.z) < h.z;
        }

        internal override bool RayEntry(Ray ray, out float distance)
        {
            distance = 0f;
            if (Contains(ray.origin)) return false;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = ToLocal(ray.origin), d = inv * ray.direction, h = HalfSize;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            float tmin = 0f, tmax = float.MaxValue;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0) return false;
            distance = tmin;
            return true;
        }
    }

    /// <summary>
    /// Holds only the point and the distance; Unity's RaycastHit also gives the normal, collider,
    /// transform and rigidbody.
    /// </summary>
    public struct RaycastHit
    {
        private Vector3 _point;
        private float _distance;

        internal RaycastHit(Vector3 point, float distance)
        {
            _point = point;
            _distance = distance;
        }

        public Vector3 point { get { return _point; } }
        public float distance { get { return _distance; } }
    }

    public struct ContactPoint
    {
        private Vector3 _point, _normal;
        private Collider _this;

        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider)
        {
            _point = point;
            _normal = normal;
            _this = thisCollider;
        }

        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }       // from the other collider towards this one
        public Collider thisCollider { get { return _this; } }
    }

    // What one side of a collision gets: everything describes the other side.
    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        private struct Key : IEquatable<Key>
        {
            public Collider a, b;
            public bool Equals(Key o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
            public override bool Equals(object o) { return o is Key k && Equals(k); }
            public override int GetHashCode() { return a.GetHashCode() * 31 + b.GetHashCode(); }
        }

        private static Dictionary<Key, bool> _touching = new Dictionary<Key, bool>();  // value: trigger pair

        // The project's layer collision matrix: pairs of layers whose colliders never touch.
        private static readonly bool[,] _ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            _ignoredLayers[layer1, layer2] = ignore;
            _ignoredLayers[layer2, layer1] = ignore;
        }

        public static bool CheckSphere(Vector3 position, float radius)
        {
            foreach (Collider c in Active())
                if ((c.ClosestPoint(position) - position).sqrMagnitude < radius * radius) return true;
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Active())
                if ((c.ClosestPoint(position) - position).sqrMagnitude < radius * radius) found.Add(c);
            return found.ToArray();
        }

        // The nearest collider the ray enters within distance (rays starting inside one miss it).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            // Takes no layer mask and tests every active collider, including those on the Ignore
            // Raycast layer, which Unity's default mask leaves out.
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in Active())
            {
                RaycastHit h;
                if (c.Raycast(ray, out h, distance) && (!hit || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    hit = true;
                }
            }
            return hit;
        }

        // Enabled colliders on active scene objects.
        private static List<Collider> Active()
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.components)
            {
                Collider col = c as Collider;
                if ((object)col != null && col.enabled && !col.destroyed && col._gameObject.activeInHierarchy) list.Add(col);
            }
            return list;
        }

        internal static void ResetContacts() { _touching.Clear(); }

        // Constant forces, then every rigidbody of an active scene object moves.
        internal static void Simulate(float dt)
        {
            Component[] all = Engine.components.ToArray();
            foreach (Component c in all)
            {
                ConstantForce f = c as ConstantForce;
                if ((object)f != null && f._enabled && !f.destroyed && f._gameObject.activeInHierarchy) f.Apply();
            }
            foreach (Component c in all)
            {
                Rigidbody r = c as Rigidbody;
                if ((object)r != null && !r.destroyed && r._gameObject.activeInHierarchy) r.Integrate(dt);
            }
        }

        // Overlapping pairs with a rigidbody on at least one side: Enter, Stay and Exit messages to
        // both sides (and to a parent holding the rigidbody). A trigger on either side makes it a
        // trigger pair. A pair whose side was destroyed just ends; Exit needs both sides alive.
        internal static void Contacts()
        {
            List<Collider> cols = Active();
            int n = cols.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Bounds[] boxes = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = cols[i].attachedRigidbody;
                boxes[i] = cols[i].bounds;
            }
            Dictionary<Key, bool> now = new Dictionary<Key, bool>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((object)ra == null && (object)rb == null) continue;
                    if ((object)ra != null && ReferenceEquals(ra, rb)) continue;
                    Collider a = cols[i], b = cols[j];
                    if (_ignoredLayers[a._gameObject.layer, b._gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!BoxesOverlap(boxes[i], boxes[j])) continue;
                    Vector3 point, normal;
                    if (!Touch(a, b, out point, out normal)) continue;
                    Key key = new Key { a = a, b = b };
                    now[key] = trigger;
                    string phase = _touching.ContainsKey(key) ? "Stay" : "Enter";
                    // A touching pair only produces messages here: neither body is pushed back or
                    // slowed, whereas Unity keeps solid colliders from passing through each other.
                    messages.Add(() => Deliver(a, b, trigger, phase, point, normal));
                }
            }
            foreach (KeyValuePair<Key, bool> old in _touching)
            {
                if (now.ContainsKey(old.Key)) continue;
                Collider a = old.Key.a, b = old.Key.b;
                bool trigger = old.Value;
                if (a.destroyed || b.destroyed || a._gameObject.destroyed || b._gameObject.destroyed) continue;
                messages.Add(() => Deliver(a, b, trigger, "Exit", Vector3.zero, Vector3.zero));
            }
            _touching = now;
            foreach (Action m in messages) m();
        }

        private static bool Dynamic(Rigidbody r) { return (object)r != null && !r.isKinematic; }

        private static bool BoxesOverlap(Bounds p, Bounds q)
        {
            Vector3 d = p.center - q.center, e = p.extents + q.extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        // Whether a and b overlap; point on the contact, normal from b towards a.
        private static bool Touch(Collider a, Collider b, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if ((object)sa != null && (object)sb != null)
            {
                Vector3 ca = sa.WorldCenter, cb = sb.WorldCenter, d = ca - cb;
                float ra = sa.WorldRadius, rb = sb.WorldRadius, dist = d.magnitude;
                if (dist >= ra + rb) return false;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                point = ((cb + normal * rb) + (ca - normal * ra)) * 0.5f;
                return true;
            }
            if ((object)sa != null || (object)sb != null)
            {
                SphereCollider s = (object)sa != null ? sa : sb;
                Collider box = (object)sa != null ? b : a;
                Vector3 c = s.WorldCenter, p = box.ClosestPoint(c), d = c - p;
                float r = s.WorldRadius;
                if (d.sqrMagnitude >= r * r) return false;
                Vector3 outward = d.sqrMagnitude > 1e-12f ? d.normalized : (c - box.bounds.center).normalized;
                if (outward.sqrMagnitude == 0f) outward = Vector3.up;
                point = p;
                normal = (object)sa != null ? outward : -outward;   // from b towards a
                return true;
            }
            // Two boxes: their world bounds stand in for them.
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 gap = ba.center - bb.center, e = ba.extents + bb.extents;
            Vector3 depth = new Vector3(e.x - Math.Abs(gap.x), e.y - Math.Abs(gap.y), e.z - Math.Abs(gap.z));
            if (depth.x <= 0f || depth.y <= 0f || depth.z <= 0f) return false;
            if (depth.x <= depth.y && depth.x <= depth.z) normal = new Vector3(gap.x < 0f ? -1f : 1f, 0f, 0f);
            else if (depth.y <= depth.z) normal = new Vector3(0f, gap.y < 0f ? -1f : 1f, 0f);
            else normal = new Vector3(0f, 0f, gap.z < 0f ? -1f : 1f);
            Vector3 lo = new Vector3(Math.Max(ba.min.x, bb.min.x), Math.Max(ba.min.y, bb.min.y), Math.Max(ba.min.z, bb.min.z));
            Vector3 hi = new Vector3(Math.Min(ba.max.x, bb.max.x), Math.Min(ba.max.y, bb.max.y), Math.Min(ba.max.z, bb.max.z));
            point = (lo + hi) * 0.5f;
            return true;
        }

        private static void Deliver(Collider a, Collider b, bool trigger, string phase, Vector3 point, Vector3 normal)
        {
            Send(a, b, trigger, phase, point, normal);
            Send(b, a, trigger, phase, point, -normal);
        }

        // To self's object, and to the object holding its rigidbody if that is a parent.
        private static void Send(Collider self, Collider other, bool trigger, string phase, Vector3 point, Vector3 normal)
        {
            object arg;
            if (trigger) arg = other;
            else
            {
                Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
                Vector3 v = (object)mine != null ? mine.velocity : Vector3.zero;
                Vector3 w = (object)theirs != null ? theirs.velocity : Vector3.zero;
                arg = new Collision
                {
                    relativeVelocity = w - v,
                    collider = other,
                    gameObject = other._gameObject,
                    contacts = phase == "Exit" ? new ContactPoint[0] : new[] { new ContactPoint(point, normal, self) }
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Engine.SendToScripts(self._gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if ((object)body != null && !ReferenceEquals(body._gameObject, self._gameObject))
                Engine.SendToScripts(body._gameObject, message, arg);
        }
    }
}
